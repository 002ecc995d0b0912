using System;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One row of the alarm log.
    /// </summary>
    public class AlarmEntryViewModel
    {
        public AlarmId ID { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsHide { get; set; }
    }
}
