/*
 * View model for the alarm log tab. UpdateLogData turns the entries of an alarm storage into
 * display rows, drops restart and restore alarms unless a setting asks for all of them, sorts the
 * rows newest first and puts them in an observable collection. Acknowledging takes the newest
 * shown timestamp, raises AcknowledgeSelected and starts a 5-second one-shot timer; on its tick
 * the timer runs the base LoadCommand to read the log again, and acknowledging stays blocked until
 * then. Erasing empties the list and raises EraseSelected. A nested citizen registered with the
 * policy service can turn the erase function on and off through IsEraseEnabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Rtdb.Logs;
using GalaSoft.MvvmLight.CommandWpf;
using Unity;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    internal class AlarmLogViewModel : LogManagerViewModel, IAlarmLogViewModel
    {
        /// <summary>
        /// Pair of localized alarm name and description; ToString joins them as "Name -
        /// Description".
        /// </summary>
        public sealed class AlarmFriendlyInfo
        {
            public readonly string Name;
            public readonly string Description;

            public AlarmFriendlyInfo(string name, string descr)
            {
                Name = name;
                Description = descr;
            }

            public override string ToString()
            {
                return string.Format("{0} - {1}", Name, Description);
            }
        }

        private readonly ICommand ackCmd;
        /// <summary>
        /// Rows bound to the view, newest first; they are replaced only through UpdateLogData and
        /// emptied by OnErase.
        /// </summary>
        private readonly ObservableCollection<AlarmEntryViewModel> entries;
        private readonly EraseFunctionCitizen eraseFunctionCitizen;
        /// <summary>
        /// One-shot delay between an acknowledgment and the following reload; its IsEnabled flag
        /// also serves as the "acknowledge pending" state read by CanAcknowledge.
        /// </summary>
        private readonly DispatcherTimer dispatcherTimer;
        public AlarmLogViewModel()
            : base(CitizenId.TabAlarm)
        {
            ackCmd = new RelayCommand(OnAcknowledge, CanAcknowledge);
            entries = new ObservableCollection<AlarmEntryViewModel>();
            eraseCmd = new RelayCommand(OnErase, CanErase);
            // Five-second interval, created stopped; only OnAcknowledge starts it.
            dispatcherTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 5), IsEnabled = false};
            dispatcherTimer.Tick += OnTimerForDeferredLogReading;
            isEraseEnabled = true;
            // Creating the citizen registers it with the policeman resolved from the container, so
            // the policy can arrest or release erasing from this point on.
            eraseFunctionCitizen = new EraseFunctionCitizen(this);
        }

        /// <summary>
        /// Erasing is refused while the base class reports a read in progress.
        /// </summary>
        private bool CanErase() { return !IsReading; }

        /// <summary>
        /// Stops the timer on its first tick so it fires only once, then reloads the log so the
        /// list reflects the state after the acknowledgment.
        /// </summary>
        private void OnTimerForDeferredLogReading(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.IsEnabled = false;

            LoadCommand.Execute(null);
        }

        /// <summary>
        /// Needs the base load condition, and no acknowledgment may be waiting for its reload.
        /// </summary>
        private bool CanAcknowledge()
        {
            return CanLoad() && !dispatcherTimer.IsEnabled;
        }
        /// <summary>
        /// Finds the newest timestamp among the rows now shown; hidden restart and restore alarms
        /// are not considered. Example: rows at 10:00 and 10:05 send 10:05. With no rows the value
        /// stays MinValue, so nothing is raised and the timer does not start.
        /// </summary>
        private void OnAcknowledge()
        {
            DateTime timestamp = DateTime.MinValue;
            foreach (AlarmEntryViewModel x in entries)
            {
                if (x.TimeStamp > timestamp)
                {
                    timestamp = x.TimeStamp;
                }
            }
            if (timestamp != DateTime.MinValue)
            {
                // The timer is enabled before the event is raised, so CanAcknowledge already
                // returns false while handlers run.
                dispatcherTimer.IsEnabled = true;
                dispatcherTimer.Start();
                OnAcknowledgeSelected(timestamp);
            }
        }

        /// <summary>
        /// A null storage, or one with no usable entries, leaves the list empty. Null entries are
        /// skipped. Each row's IsHide is the inverse of the entry's Acknowledge flag.
        /// </summary>
        public void UpdateLogData(IAlarmStorage storage)
        {
            // convert to viewable format.
            List<AlarmEntryViewModel> viewModels = new List<AlarmEntryViewModel>();
            if (storage != null)
            {
                foreach (AlarmLogEntry storageEntry in storage.Entries)
                {
                    if (storageEntry == null) continue;

                    // Unless ShowAllAlarmsInLog is set, E09 and E15 entries never reach the view.
                    if(Properties.Settings.Default.ShowAllAlarmsInLog == false)
                    {
                        if (storageEntry.Id == AlarmId.E09_Unit_Reiniciado) continue;
                        if (storageEntry.Id == AlarmId.E15_Unit_Restaurado) continue;
                    }
                    AlarmId id = storageEntry.Id;
                    AlarmFriendlyInfo tmp = GetNameAndDescription(id);
                    AlarmEntryViewModel entryViewModel = new AlarmEntryViewModel()
                                                      {
                                                          ID = id,
                                                          TimeStamp = storageEntry.TimeStamp,
                                                          Name = tmp.Name,
                                                          Description = tmp.Description,
                                                          IsHide = !storageEntry.Acknowledge,
                                                      };
                    viewModels.Add(entryViewModel);
                }
            }
            // sort by timestamp
            viewModels.Sort((a, b) => b.TimeStamp.CompareTo(a.TimeStamp));

            // send in UI
            entries.Clear();
            // Rows are added one by one to the existing collection so that bindings to it keep
            // working and receive change notifications.
            foreach (AlarmEntryViewModel v in viewModels)
            {
                entries.Add(v);
            }
        }
        
        /// <summary>
        /// Maps an alarm id to localized text. None gets its own name with the generic unknown
        /// description, and ids not listed fall back to the unknown name and description.
        /// </summary>
        public static AlarmFriendlyInfo GetNameAndDescription(AlarmId id)
        {
            switch (id)
            {
                case AlarmId.None:
                    return new AlarmFriendlyInfo(Resources.Alarms_NoneAlarmName, Resources.Alarms_UnknownDescription);
                case AlarmId.E01_EEprom_Error:
                    return new AlarmFriendlyInfo(Resources.Alarms_E1AlarmName, Resources.Alarms_E1Description);
                case AlarmId.E02_Maint_Freecooling:
                    return new AlarmFriendlyInfo(Resources.Alarms_E2AlarmName, Resources.Alarms_E2Description);
                case AlarmId.E03_Sensor_T_Supply:
                    return new AlarmFriendlyInfo(Resources.Alarms_E3AlarmName, Resources.Alarms_E3Description);
                case AlarmId.E04_Sensor_T_Exterior:
                    return new AlarmFriendlyInfo(Resources.Alarms_E4AlarmName, Resources.Alarms_E4Description);
                case AlarmId.E05_Sensor_T_Return:
                    return new AlarmFriendlyInfo(Resources.Alarms_E5AlarmName, Resources.Alarms_E5Description);
                case AlarmId.E06_Sensor_T_Expulsion:
                    return new AlarmFriendlyInfo(Resources.Alarms_E6AlarmName, Resources.Alarms_E6Description);
                case AlarmId.E07_Sensor_T_AHU:
                    return new AlarmFriendlyInfo(Resources.Alarms_E7AlarmName, Resources.Alarms_E7Description);
                case AlarmId.E08_Sensor_T_Room1:
                    return new AlarmFriendlyInfo(Resources.Alarms_E8AlarmName, Resources.Alarms_E8Description);
                case AlarmId.E09_Unit_Reiniciado:
                    return new AlarmFriendlyInfo(Resources.Alarms_E9AlarmName, Resources.Alarms_E9Description);
                case AlarmId.E10_Antifreeze:
                    return new AlarmFriendlyInfo(Resources.Alarms_E10AlarmName, Resources.Alarms_E10Description);
                case AlarmId.E11_Force_On:
                    return new AlarmFriendlyInfo(Resources.Alarms_E11AlarmName, Resources.Alarms_E11Description);
                case AlarmId.E12_Timeout_CO2:
                    return new AlarmFriendlyInfo(Resources.Alarms_E12AlarmName, Resources.Alarms_E12Description);
                case AlarmId.E13_Timeout_RH:
                    return new AlarmFriendlyInfo(Resources.Alarms_E13AlarmName, Resources.Alarms_E13Description);
                case AlarmId.E14_Timeout_BMS:
                    return new AlarmFriendlyInfo(Resources.Alarms_E14AlarmName, Resources.Alarms_E14Description);
                case AlarmId.E15_Unit_Restaurado:
                    return new AlarmFriendlyInfo(Resources.Alarms_E15AlarmName, Resources.Alarms_E15Description);
                default:
                    return new AlarmFriendlyInfo(Resources.Alarms_UnknownAlarmName, Resources.Alarms_UnknownDescription);
            }
        }

        public ICommand AcknowledgeCommand { get { return ackCmd; } }

        public IEnumerable<AlarmEntryViewModel> Entries
        {
            get
            {
                return entries;
            }
        }

        private readonly ICommand eraseCmd;
        

        /// <summary>
        /// Carries the newest shown alarm timestamp when the user acknowledges.
        /// </summary>
        public event Action<DateTime> AcknowledgeSelected;

        /// <summary>
        /// Raised after the shown list has been emptied by the erase command.
        /// </summary>
        public event Action EraseSelected;

        /// <summary>
        /// Allow erase alarms or not.
        /// </summary>
        public bool IsEraseEnabled
        {
            get { return isEraseEnabled; }
            private set
            {
                isEraseEnabled = value; 
                RaisePropertyChanged("IsEraseEnabled");
            }
        }

        /// <summary>
        /// Clears the shown rows before notifying subscribers; a later UpdateLogData replaces the
        /// list again.
        /// </summary>
        private void OnErase()
        {
            entries.Clear();

            if (EraseSelected != null) EraseSelected();
        }

        public ICommand EraseCommand
        {
            get
            {
                return eraseCmd;
            }
        }
        private void OnAcknowledgeSelected(DateTime lastAlarmTimeStamp)
        {
            if (AcknowledgeSelected != null) AcknowledgeSelected(lastAlarmTimeStamp);
        }

        /// <summary>
        /// Allow erase command or not.
        /// </summary>
        private bool isEraseEnabled;

        /// <summary>
        /// Citizen for alarm erase command.
        /// </summary>
        private sealed class EraseFunctionCitizen : ICitizen
        {
            private readonly AlarmLogViewModel target;

            /// <summary>
            /// Keeps the view model whose IsEraseEnabled it drives and registers itself with the
            /// IPoliceman from the container, so registration happens once per view model.
            /// </summary>
            internal EraseFunctionCitizen(AlarmLogViewModel target)
            {
                this.target = target;

                var policeInChief = Valbetra.Uvc.Core.InstanceManager.Container.Resolve<IPoliceman>();
                policeInChief.Register(this);
            }

            /// <summary>
            /// Arrest and Release only toggle IsFree, which writes through to the target's
            /// IsEraseEnabled and raises its property change.
            /// </summary>
            public void Arrest()
            {
                IsFree = false;
            }
            public void Release()
            {
                IsFree = true;
            }

            /// <summary>
            /// No state of its own: it reads and writes the target's IsEraseEnabled.
            /// </summary>
            public bool IsFree
            {
                get { return target.IsEraseEnabled; }
                private set { target.IsEraseEnabled = value; }
            }

            /// <summary>
            /// Uses its own id, separate from the TabAlarm id that the view model passes to its
            /// base.
            /// </summary>
            public CitizenId Id { get { return CitizenId.AlarmEraseFunction; } }
        }
    }
}
