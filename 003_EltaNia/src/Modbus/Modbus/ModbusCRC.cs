namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// The standard CRC-16/MODBUS of count bytes from offset; callers put it on the wire low byte
    /// first.
    /// </summary>
    public static class ModbusCRC
    {
        public static ushort Get(byte[] data, int offset, int count)
        {
            return Melbeto.Communication.Modbus.Crc.Crc16.Standard(data, offset, count);
        }
    }
}
