/*
 * Event data that hands a calibration storage object to subscribers once a calibration log has
 * been read; the storage is fixed at construction.
 */
using System;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public class CalibrationLogReadedEventArgs : EventArgs
    {
        private readonly ICalibrationStorage storage;

        public CalibrationLogReadedEventArgs(ICalibrationStorage storage)
        {
            this.storage = storage;
        }

        public ICalibrationStorage Storage
        {
            get { return storage; }
        }
    }
}
