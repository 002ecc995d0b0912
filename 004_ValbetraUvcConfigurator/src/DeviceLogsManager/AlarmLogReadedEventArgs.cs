/*
 * Event data that hands an alarm log, as an IAlarmStorage, to its handlers; the constructor stores
 * the reference and Storage returns it unchanged, null included.
 */
using System;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public class AlarmLogReadedEventArgs : EventArgs
    {
        private readonly IAlarmStorage storage;

        public AlarmLogReadedEventArgs(IAlarmStorage storage)
        {
            this.storage = storage;
        }

        public IAlarmStorage Storage
        {
            get
            {
                return storage;
            }
        }
    }
}
