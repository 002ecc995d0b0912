namespace Melbeto.Communication.Modbus.Protocols
{
    /// <summary>
    /// Shared protocol instances.
    /// </summary>
    public static class ProtocolConservator
    {
        public static readonly ModbusRtuProtocol Rtu = new ModbusRtuProtocol();
    }
}
