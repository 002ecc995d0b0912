/*
 * Alarm log view model contract. It combines log loading for an IAlarmStorage, observation and
 * access control with acknowledge and erase commands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IAlarmLogViewModel : ILogViewModel<IAlarmStorage>, IObserver, ICitizen
    {
        /// <summary>
        /// Команда нажатие на кнопку Acknowledge.
        /// </summary>
        ICommand AcknowledgeCommand { get; }

        IEnumerable<AlarmEntryViewModel> Entries { get; }

        ICommand EraseCommand { get; }

        /// <summary>
        /// Carries a DateTime rather than an alarm entry; EraseSelected carries nothing.
        /// </summary>
        event Action<DateTime> AcknowledgeSelected;

        event Action EraseSelected;

        bool IsEraseEnabled { get; }
    }
}
