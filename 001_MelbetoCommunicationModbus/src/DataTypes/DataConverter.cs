using System.Collections.Generic;

namespace Melbeto.Communication.Modbus.DataTypes
{
    /// <summary>
    /// Conversions between frame bytes, the int arrays the protocol works on and registers.
    /// Registers travel high byte first.
    /// </summary>
    public static class DataConverter
    {
        public static int[] ToInts(byte[] data)
        {
            var result = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = data[i];
            }

            return result;
        }

        public static Word ToWord(byte high, byte low)
        {
            return new Word(high << 8 | low);
        }

        public static PairData<byte, byte> ToBytes(Word word)
        {
            return new PairData<byte, byte>((byte) (word.Value >> 8), (byte) (word.Value & 0xFF));
        }

        /// <summary>
        /// Appends each register as its high byte, then its low byte.
        /// </summary>
        public static void AddWords(List<int> target, IEnumerable<Word> words)
        {
            foreach (Word w in words)
            {
                PairData<byte, byte> pair = ToBytes(w);
                target.Add(pair.High);
                target.Add(pair.Low);
            }
        }

        /// <summary>
        /// Keeps the low 8 bits of each value.
        /// </summary>
        public static byte[] ToBytesWithCut(int[] data)
        {
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = unchecked((byte) data[i]);
            }

            return result;
        }
    }
}
