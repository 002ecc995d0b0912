/*
 * Reads the log stored between fixed addresses 257024 and 257535 by passing both bounds to the
 * LogReader base.
 */
namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    class CalibrationReader : LogReader
    {
        const int StartAddress = 257024;
        const int EndAddress = 257535;
        public CalibrationReader() : base(StartAddress, EndAddress)
        {
        }
    }
}
