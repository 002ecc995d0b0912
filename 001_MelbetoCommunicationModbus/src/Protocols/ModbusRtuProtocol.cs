/*
 * Implements the RTU framing rules used by the message classes and the parser. A frame is its data
 * values followed by a 16-bit CRC from Crc16, stored as two values with the high byte first.
 * CreatePackage appends that pair, while IsValid, GetData and GetCrc read it back from the last
 * two positions, so building and checking agree on byte order.
 */
using System.Collections.Generic;
using Melbeto.Communication.Modbus.Crc;

namespace Melbeto.Communication.Modbus.Protocols
{
    public sealed class ModbusRtuProtocol : IProtocol
    {
        #region Члены IProtocol

        public int CalcCrc(int[] data)
        {
            return Crc16.Calculate(data);
        }

        public bool CheckAccessory(int[] package)
        {
            if (package.Length<3)
                return false;
            return true;
        }

        public bool CheckCrc(int[] data, int crc)
        {
            int calculatedCrc = CalcCrc(data);
            return crc == calculatedCrc;
        }

        public int[] CreatePackage(int[] data, int crc)
        {
            var package = new List<int>(data) {(crc >> 8) & 0xFF, crc & 0xFF};
            return package.ToArray();
        }

        public int[] CreatePackage(int[] data)
        {
            int crc = CalcCrc(data);
            return CreatePackage(data, crc);
        }

        public int[] GetData(int[] package)
        {
            var result = new int[package.Length - 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = package[i];
            }

            return result;
        }

        public bool IsValid(int[] package)
        {
            if (!CheckAccessory(package))
                return false;

            int[] data = GetData(package);
            // For an 8-value frame, the data is positions 0-5, and the CRC is position 6 shifted
            // left 8 bits, OR position 7.
            int crc = package[package.Length - 2] << 8 | package[package.Length - 1];

            return CheckCrc(data, crc);
        }

        public bool IsErrorPackage(int[] data)
        {
            if(data.Length < 3)
                return false;

            // Bit 0x80 in the function byte marks a Modbus exception response. Byte 2 then holds
            // the exception code, which GetErrorCode returns; it returns -1 for normal frames.
            if ((data[1] & 0x80) != 0)
                return true;

            return false;
        }

        public int GetErrorCode(int[] data)
        {
            if(IsErrorPackage(data))
            {
                return data[2];
            }

            return -1;
        }

        public int GetCrc(int[] package)
        {
            return package[package.Length - 2] << 8 | package[package.Length - 1];
        }

        #endregion
    }
}
