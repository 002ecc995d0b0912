/*
 * Alarms bar contract that lists its database dependencies through IRtdbDependent. It raises
 * AcknowledgeLastActiveAlarmRequest with a uint value.
 */
using System;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Models;
using GalaSoft.MvvmLight.Command;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IAlarmsBarViewModel : IRtdbDependent
    {
        string CurrentAlarms { get; }

        bool IsAlarmsVisible { get; }

        ICommand ActiveAcknowledgeCommand { get; }

        string LastAlarm { get; }

        event Action<uint> AcknowledgeLastActiveAlarmRequest;
    }
}
