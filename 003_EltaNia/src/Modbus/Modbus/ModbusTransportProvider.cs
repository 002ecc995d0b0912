/*
 * Declares a transport choice and an address-keyed byte send/receive contract; the provider class
 * is empty.
 */
namespace EltaNia.Modbus.Modbus
{
    public enum ModbusTransportType { SerialPowerNet, Ethernet }

    public interface ITransport
    {
        byte[] Send(string address, byte[] data);
        byte[] Receive(string address);
        void Close();
        void Flush(string address);
        int ReceiveTimeout { get; set; }
        int SendTimeout { get; set; }
    }

    public class ModbusTransportProvider
    {
    }
}
