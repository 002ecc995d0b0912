using System;
using System.Linq;
using System.Text;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// Typed values to and from the 32 raw bits of a parameter: ints as two's complement, floats
    /// and doubles as IEEE singles. A text is held 4 bytes a parameter, first byte highest.
    /// </summary>
    public static class RtdbDataConverter
    {
        public static RawData ToRaw(uint value)
        {
            return new RawData(value);
        }

        public static RawData ToRaw(int value)
        {
            return new RawData(unchecked((uint) value));
        }

        public static RawData ToRaw(float value)
        {
            return new RawData(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0));
        }

        public static RawData ToRaw(double value)
        {
            return ToRaw((float) value);
        }

        public static int ToInt(RawData raw)
        {
            return unchecked((int) raw.RawValue);
        }

        public static float ToFloat(RawData raw)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(raw.RawValue), 0);
        }

        /// <summary>
        /// The text ends at the first zero byte.
        /// </summary>
        public static string ToUtf8String(uint[] data)
        {
            byte[] bytes = data.SelectMany(d => new[] {(byte) (d >> 24), (byte) (d >> 16), (byte) (d >> 8), (byte) d}).ToArray();
            int end = Array.IndexOf(bytes, (byte) 0);
            return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        public static string GetString(uint[] data)
        {
            return ToUtf8String(data);
        }

        /// <summary>
        /// The upper word is the major version, the lower one the minor: 0x00020044 is "2.68".
        /// </summary>
        public static string GetFirmwareVersion(uint version)
        {
            return string.Format("{0}.{1:00}", version >> 16, version & 0xFFFF);
        }
    }
}
