/*
 * Log reader for history records, bound to the fixed address range 0 to 257023.
 */
namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    class HistoryReader : LogReader
    {
        private const int StartAddress = 0;
        private const int EndAddress = 257023;

        public HistoryReader()
            : base(StartAddress, EndAddress)
        {
        }
    }
}
