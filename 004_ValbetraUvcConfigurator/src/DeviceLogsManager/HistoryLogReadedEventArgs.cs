using System;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    /// <summary>
    /// Hands the read history storage to event listeners. A null storage is passed on unchecked.
    /// </summary>
    public class HistoryLogReadedEventArgs : EventArgs
    {
        private readonly IHistoryStorage storage;

        public HistoryLogReadedEventArgs(IHistoryStorage storage)
        {
            this.storage = storage;
        }

        public IHistoryStorage Storage
        {
            get
            {
                return storage;
            }
        }
    }
}
