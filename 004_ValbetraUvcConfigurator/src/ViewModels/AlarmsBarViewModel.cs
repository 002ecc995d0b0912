/*
 * View model for an alarm bar that listens to two DataManager handlers: the monitoring-alarm bit
 * set and the last-active alarm id. When the bit set changes, it shows or hides the bar by whether
 * any bit is set and turns the set bits into a semicolon-separated list of AlarmId names.
 * SetDepending must run before LastAlarm or the acknowledge command is used, because the handlers
 * are null until then. The acknowledge command only raises an event carrying the current
 * last-active id, and subscribers act on it. Both change callbacks skip all work when the value
 * equals the one seen last time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class AlarmsBarViewModel : ViewModelBase,
        IAlarmsBarViewModel, IRtdbDependent
    {
        private readonly ICommand activeAcknowledgeCommand;
        /// <summary>
        /// Starts at a value other than 0, so a first reading of 0 still hides the bar and raises
        /// IsAlarmsVisible.
        /// </summary>
        private uint oldAlarmValue = 0x7FFFFFF4;

        /// <summary>
        /// Assigned in SetDepending, together with lastActiveAlarm.
        /// </summary>
        private MonitoringAlarmRtdbDataHandler monitoringAlarmHandler;

        /// <summary>
        /// Rebuilt only while some alarm bit is set; when the bits drop to 0 it keeps its previous
        /// text and only IsAlarmsVisible changes.
        /// </summary>
        private string currentAlarms;
        public string CurrentAlarms { get { return currentAlarms; } }

        private bool isAlarmsVisible;
        public bool IsAlarmsVisible { get { return isAlarmsVisible; } }
       
        private UIntRtdbDataHandler lastActiveAlarm;

        /// <summary>
        /// Starts at 0, so a first LastActiveAlarm reading of 0 raises no LastAlarm notification.
        /// </summary>
        private uint oldLastAlarmValue = 0;

        public AlarmsBarViewModel()
        {
            activeAcknowledgeCommand = new RelayCommand(DoAckCmd);
        }

        private void DoAckCmd()
        {
            RaiseAcknowledgeLastActiveAlarmRequest();
        }

        public ICommand ActiveAcknowledgeCommand { get { return activeAcknowledgeCommand; } }

        /// <summary>
        /// The raw number is cast to AlarmId; a number with no named member prints as digits.
        /// </summary>
        public string LastAlarm { get { return ((AlarmId)lastActiveAlarm.Value).ToString(); } }

        public event Action<uint> AcknowledgeLastActiveAlarmRequest;
        private void RaiseAcknowledgeLastActiveAlarmRequest()
        {
            var handle = AcknowledgeLastActiveAlarmRequest;
            // The id is read at the moment the command runs, so subscribers get the value current
            // then.
            if (handle != null) { handle(lastActiveAlarm.Value); }
        }

        public void SetDepending(DataManager dataManager)
        {
            monitoringAlarmHandler = dataManager.MonitoringAlarms;
            monitoringAlarmHandler.Changed += new Action(MonitoringAlarmHandlerChanged);
            lastActiveAlarm = dataManager.LastActiveAlarm;
            lastActiveAlarm.Changed += new Action(LastAlarmChanged);
        }

        private void LastAlarmChanged()
        {
            if (oldLastAlarmValue != lastActiveAlarm.Value)
            {
                oldLastAlarmValue = lastActiveAlarm.Value;
                RaisePropertyChanged("LastAlarm");
            }
        }

        private void MonitoringAlarmHandlerChanged()
        {
            // An unchanged bit set raises no notifications at all.
            if (oldAlarmValue == monitoringAlarmHandler.Value) { return; }
            oldAlarmValue = monitoringAlarmHandler.Value;

            // All bits clear hides the bar; CurrentAlarms is left as it was.
            if (monitoringAlarmHandler.Value == 0)
            {
                isAlarmsVisible = false;
                RaisePropertyChanged("IsAlarmsVisible");
            }
            else
            {
                isAlarmsVisible = true;

                StringBuilder sb = new StringBuilder();

                // Each named enum value is tested in the order Enum.GetValues returns them. For
                // example, with ExtractFanError and T1Error set in that order, the text is
                // "ExtractFanError; T1Error; ", and the trailing separator is kept.
                var alarms = (MonitoringAlarms[]) Enum.GetValues(typeof(MonitoringAlarms));

                foreach (var item in alarms)
                {
                    if (monitoringAlarmHandler.Check(item))
                    {
                        sb.AppendFormat("{0}; ", GetAlarmIdByMonitoringAlarm(item));
                    }
                }

                currentAlarms = sb.ToString();

                RaisePropertyChanged("IsAlarmsVisible");
                RaisePropertyChanged("CurrentAlarms");
            }
        }

        /// <summary>
        /// Maps each monitoring bit to the AlarmId shown to the user; any member without a case
        /// falls to NoError.
        /// </summary>
        private static AlarmId GetAlarmIdByMonitoringAlarm(MonitoringAlarms ma)
        {
            switch (ma)
            {
                case MonitoringAlarms.ExtractFanError:
                    return AlarmId.ExtractFanError;
                case MonitoringAlarms.SupplyFanError:
                    return AlarmId.SupplyFanError;
                case MonitoringAlarms.BypassDamperError:
                    return AlarmId.BypassDamperError;
                case MonitoringAlarms.T1Error:
                    return AlarmId.T1Error;
                case MonitoringAlarms.T2Error:
                    return AlarmId.T2Error;
                case MonitoringAlarms.T3Error:
                    return AlarmId.T3Error;
                case MonitoringAlarms.T4Error:
                    return AlarmId.T4Error;
                case MonitoringAlarms.T5Error:
                    return AlarmId.T5Error;
                case MonitoringAlarms.RHError:
                    return AlarmId.RhError;
                case MonitoringAlarms.T1TooSmall:
                    return AlarmId.T1TooSmall;
                case MonitoringAlarms.T2TooSmall:
                    return AlarmId.T2TooSmall;
                case MonitoringAlarms.T1_2_3_4Fire:
                    return AlarmId.FireT1T2T3T4;
                case MonitoringAlarms.T5Fire:
                    return AlarmId.FireT5;
                case MonitoringAlarms.VocAlarm:
                    return AlarmId.VocAlarm;
                default:
                    return AlarmId.NoError;
            }
        }

        /// <summary>
        /// Declares the RTDB parameters this view model reports it depends on.
        /// </summary>
        public IEnumerable<ParameterNames> GetDependencies()
        {
            return new ParameterNames[] { ParameterNames.MonitoringAlarms };
        }
    }
}
