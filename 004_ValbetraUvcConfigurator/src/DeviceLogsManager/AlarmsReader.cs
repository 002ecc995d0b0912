/*
 * Reads the alarm log by handing the LogReader base class a fixed device address window, 0x03EE00
 * to 0x03F000; all reading logic lives in the base.
 */
namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    using System.Windows;

    using Valbetra.Uvc.Rtdb;
    using Valbetra.Uvc.Rtdb.Logs;

    /// <summary>
    /// Выполняет чтение лога аварий.
    /// </summary>
    internal class AlarmsReader : LogReader
    {
        private const int StartAddress = 0x03EE00;
        private const int EndAddress = 0x03F000;
        public AlarmsReader()
            : base(StartAddress, EndAddress)
        {
        }
    }
}
