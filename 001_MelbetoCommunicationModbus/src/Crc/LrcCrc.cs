/*
 * Computes a one-byte checksum. Each overload adds up its values and returns the negated sum
 * masked to 8 bits, so adding the result to the sum gives zero modulo 256. For example, bytes 0x01
 * and 0x03 sum to 4, which yields 0xFC.
 */
using System.Collections.Generic;
using System.Linq;

namespace Melbeto.Communication.Modbus.Crc
{
    public static class LrcCrc
    {
        public static byte Calculate(byte[] data)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }

            return (byte) ((-sum)&0xFF);
        }
        
        public static byte Calculate(int[] data)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }

            return (byte)((-sum) & 0xFF);
        }

        public static byte Calculate(IEnumerable<int> data)
        {
            int sum = data.Sum();
            return (byte)((-sum)&0xFF);
        }

        public static byte Calculate(IEnumerable<byte> data)
        {
            int sum = data.Sum(b => b);
            return (byte) ((-sum)&0xFF);
        }
    }
}
