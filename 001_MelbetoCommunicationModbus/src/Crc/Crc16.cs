namespace Melbeto.Communication.Modbus.Crc
{
    /// <summary>
    /// CRC-16/MODBUS: reflected polynomial 0xA001, initial value 0xFFFF. The standard value goes
    /// on the wire low byte first; "123456789" gives 0x4B37.
    /// </summary>
    public static class Crc16
    {
        /// <summary>
        /// Returns the CRC byte-swapped (0x374B for "123456789"), because ModbusRtuProtocol
        /// appends it high byte first: that puts the standard low-byte-first order on the wire.
        /// </summary>
        public static int Calculate(int[] data)
        {
            ushort crc = 0xFFFF;
            foreach (int b in data)
            {
                crc = Next(crc, b);
            }

            return (crc & 0xFF) << 8 | crc >> 8;
        }

        /// <summary>
        /// The standard CRC of count bytes from offset; a count below 1 gives the initial value.
        /// </summary>
        public static ushort Standard(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc = Next(crc, data[i]);
            }

            return crc;
        }

        private static ushort Next(ushort crc, int b)
        {
            crc ^= (ushort) (b & 0xFF);
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (ushort) (crc >> 1 ^ 0xA001) : (ushort) (crc >> 1);
            }

            return crc;
        }
    }
}
