using System.IO.Ports;

namespace Melbeto.Communication.Serial
{
    /// <summary>
    /// Static helpers for serial port discovery.
    /// </summary>
    public static class SerialPortHelper
    {
        /// <summary>
        /// Returns valid port names
        /// </summary>
        public static string[] GetPortNames()
        {
            // Lists port names currently known to the system. The list may be empty if no serial
            // ports exist.
            return SerialPort.GetPortNames();
        }
    }
}
