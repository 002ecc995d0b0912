/*
 * Drives the calibration tab: a three-state machine (Ready, WaitServoflowState, Run) reacts to the
 * board's business-logic state, while a two-second DispatcherTimer turns elapsed time into a
 * percentage over a 1200 s initial or 720 s weekly period. The commands only start the timer and
 * raise events (InitStart, WeekStart, Exit, RequestWriteData) for the owner to send to the device.
 * The flow setpoint and its limits are filled from the board system type and the board's nominal
 * flow. SetDepending must be called before board data reaches the view model, since it wires the
 * RTDB handlers that feed all of this. UpdateLogData rebuilds the calibration log list.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Valbetra.Uvc.Configurator.Models;
    using Valbetra.Uvc.Configurator.Policy;
    using Valbetra.Uvc.Rtdb;
    using Valbetra.Uvc.Rtdb.Logs;

    using GalaSoft.MvvmLight.CommandWpf;

    using IObserver = Valbetra.Uvc.Core.IObserver;

    /// <summary>
    /// Вьюмодель калибровки.
    /// </summary>
    internal sealed class CalibrationViewModel : LogManagerViewModel, ICalibrationViewModel
    {
        /// <summary>
        /// Tick length in seconds; TimerTick adds exactly this much per tick.
        /// </summary>
        private const int TimerIntervalSecond = 2;
        private const int InitTimePeriodSecond = 1200;
        private const int WeekTimePeriodSecond = 720;

        private readonly ObservableCollection<CalibrationEntryViewModel> entries;
        private readonly ICommand initCmd;
        private readonly DispatcherTimer timer;
        private readonly ICommand weekCmd;
        private readonly ICommand exitCmd;
        private readonly ICommand wrtCmd;
        private readonly CalibrationFansStatusViewModel fansStatus;
        private int normalFlowExMax;
        private int normalFlowExMin;
        private int normalFlowExVal;
        private int nominalFlowExVal;
        /// <summary>
        /// Last board nominal flow copied into the setpoint; a new board value overwrites the
        /// setpoint only when it differs from this.
        /// </summary>
        private int onceNominalFlowExVal;

        private States state;
        private bool isPerforming;
        private int progressValue;
        private int supFlowImb;
        /// <summary>
        /// Elapsed seconds and the length of the running period; both are doubles so the percentage
        /// division is not integer division.
        /// </summary>
        private double timerCounter;
        private double timerFinishValue;

        /// <summary>
        /// Set only from the board's weekly-calibration flag; it gates the weekly command together
        /// with the Ready state.
        /// </summary>
        private bool isWeekCanEnable = false;

        private BoardSystems currentBoardSystem;

        /// <summary>
        /// Start value AmountStates makes the first board state reported count as a change, unless
        /// it is AmountStates itself.
        /// </summary>
        private BoardBusinessLogicStates lastBlState;

        /// <summary>
        /// Kept so UpdateLogData can stamp rebuilt entries with the current calibration flow; stays
        /// null until SetDepending runs.
        /// </summary>
        private UIntRtdbDataHandler calFlow;

        public CalibrationViewModel()
            : base(CitizenId.TabCalibration)
        {
            this.entries = new ObservableCollection<CalibrationEntryViewModel>();
            this.initCmd = new RelayCommand(this.DoInit, this.CanInit);
            this.weekCmd = new RelayCommand(this.DoWeek, CanWeek);
            this.exitCmd = new RelayCommand(this.DoExit, this.CanExit);
            this.wrtCmd = new RelayCommand(this.DoWrite);
            this.fansStatus = new CalibrationFansStatusViewModel();

            this.state = States.Ready;
            this.lastBlState = BoardBusinessLogicStates.AmountStates;
            this.ProgressValue = 0;
            // With timerFinishValue still 0, the direct TimerTick call below sees 1202 > 0 and at
            // once stops the timer and leaves the view model idle in Ready with progress 0.
            this.timerCounter = InitTimePeriodSecond;
            // IsEnabled = true starts the timer here; the immediate TimerTick call stops it again.
            this.timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, TimerIntervalSecond), IsEnabled = true };
            this.timer.Tick += this.TimerTick;
            this.TimerTick(null, null);

            this.currentBoardSystem = BoardSystems.UNKNOWN;
        }

        public IEnumerable<CalibrationEntryViewModel> Entries => this.entries;

        /// <summary>
        /// Заданное значение потока.
        /// </summary>
        public int NormalFlowExVal
        {
            get
            {
                return this.normalFlowExVal;
            }

            set
            {
                this.normalFlowExVal = value;
                this.RaisePropertyChanged(() => this.NormalFlowExVal);
            }
        }

        public int NormalFlowExMin
        {
            get
            {
                return this.normalFlowExMin;
            }

            set
            {
                this.normalFlowExMin = value;
                this.RaisePropertyChanged(() => this.NormalFlowExMin);
            }
        }

        public int NormalFlowExMax
        {
            get
            {
                return this.normalFlowExMax;
            }

            set
            {
                this.normalFlowExMax = value;
                this.RaisePropertyChanged(() => this.NormalFlowExMax);
            }
        }

        public int SupFlowImb
        {
            get
            {
                return this.supFlowImb;
            }

            set
            {
                this.supFlowImb = value;
                this.RaisePropertyChanged(() => this.SupFlowImb);
            }
        }

        /// <summary>
        /// Видимость вкладки.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            set
            {
                this.isVisible = value;
                this.RaisePropertyChanged(() => this.IsVisible);
            }
        }

        bool isVisible;

        /// <summary>
        /// The first non-null entry is labelled Start and every later one Run; null entries are
        /// skipped without affecting that order.
        /// </summary>
        public void UpdateLogData(ICalibrationStorage storage)
        {
            this.entries.Clear();
            if (storage != null)
            {
                bool firstEntrySeen = false;
                foreach (var e in storage.Entries)
                {
                    if (e == null)
                    {
                        continue;
                    }

                    var calibrationState = firstEntrySeen ? CalibrationState.Run : CalibrationState.Start;
                    firstEntrySeen = true;
                    // Only bit 0 of Status is used as the result, so a status of 3 gives the same
                    // result as 1.
                    var result = (CalibrationResult)(e.Status & 1);
                    this.entries.Add(new CalibrationEntryViewModel(e.TimeStamp, calibrationState, result, e.ExhaustSpeed, e.InletSpeed));
                }
            }

            // Before SetDepending there is no flow source, and the entries keep whatever Flow
            // value their constructor sets.
            if (Entries != null && this.calFlow != null)
            {
                foreach (var cevm in Entries)
                {
                    cevm.Flow = calFlow.Value;
                }
            }
            
        }

        /// <summary>
        /// The private setters of IsPerforming and ProgressValue raise no change notification, so
        /// every caller raises "IsPerforming" or "ProgressValue" by hand after changing them.
        /// </summary>
        public bool IsPerforming
        {
            get
            {
                return this.isPerforming;
            }

            private set
            {
                this.isPerforming = value;
            }
        }

        public CalibrationFansStatusViewModel FansStatus => this.fansStatus;

        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }

            private set
            {
                this.progressValue = value;
            }
        }

        public ICommand InitialCommand => this.initCmd;

        public ICommand WeeklyCommand => this.weekCmd;

        public ICommand ExitCommand => this.exitCmd;

        public ICommand WriteDataCommand => this.wrtCmd;

        public event Action<uint, int> RequestWriteData;

        public event Action InitStart;

        public event Action WeekStart;

        public event Action Exit;

        public void SetDepending(DataManager dataManager)
        {
            // Subscribes to the six board values this tab needs and copies the current nominal
            // flow into the setpoint; calling it twice adds a second set of handlers.
            this.AttachHandlers(
                dataManager.CurrentBLState,
                dataManager.SystemID,
                dataManager.NominalFlowEx,
                dataManager.SupplyFlowImbalance,
                dataManager.CalibrationFlow,
                dataManager.WeeklyCanEnable);
            this.fansStatus.SetDepending(dataManager);
        }

        public IEnumerable<ParameterNames> GetDependencies() => null;

        /// <summary>
        /// Sends the setpoint and imbalance currently shown, which may be user edits, through
        /// RequestWriteData.
        /// </summary>
        private void DoWrite()
        {
            this.OnRequestWriteData((uint)this.normalFlowExVal, this.supFlowImb);
        }

        /// <summary>
        /// Per board system flow limits and default setpoint; any system not listed, UNKNOWN
        /// included, gets the Default row.
        /// </summary>
        private static class ConfigurationTable
        {
            private static readonly Row Default = new Row(80, 140, 100);
            private static readonly Row Ap190   = new Row(80, 140, 100);
            private static readonly Row Ap310 = new Row(120, 230, 160);
            private static readonly Row Ap460 = new Row(180, 350, 230);
            private static readonly Row Ad160 = new Row(80, 140, 100);

            public static Row Get(BoardSystems bs)
            {
                switch (bs)
                {
                    case BoardSystems.AP190:
                        return Ap190;
                    case BoardSystems.AP310:
                        return Ap310;
                    case BoardSystems.AP460:
                        return Ap460;
                    case BoardSystems.AD160:
                        return Ad160;
                    default:
                        return Default;
                }
            }

            public struct Row
            {
                private readonly int max;
                private readonly int min;
                private readonly int val;

                /// <summary>
                /// Arguments are in min, max, val order; AP310 is Row(120, 230, 160), so min 120,
                /// max 230 and default 160.
                /// </summary>
                public Row(int min, int max, int val)
                {
                    this.min = min;
                    this.max = max;
                    this.val = val;
                }

                public int Min => this.min;

                public int Max => this.max;

                public int Val => this.val;
            }
        }

        /// <summary>
        /// Acts only when the board state differs from the last one seen, so repeated reports of
        /// the same state do nothing.
        /// </summary>
        private void CheckBl(BoardBusinessLogicStates bbls)
        {
            if (this.lastBlState != bbls)
            {
                switch (bbls)
                {
                    case BoardBusinessLogicStates.Servoflow:
                        // A command started the timer and is waiting for the board, so only the
                        // state moves on.
                        if (this.state == States.WaitServoflowState)
                        {
                            this.state = States.Run;
                        }
                        else if (this.state == States.Ready)
                        {
                            this.TimerPush(InitTimePeriodSecond);
                            this.state = States.Run;
                        }

                        this.fansStatus.ChangeCalibrationStatus(true);
                        break;

                    // Any state other than Servoflow ends calibration on this side, whatever
                    // period was running.
                    default:
                        this.state = States.Ready;
                        this.ProgressValue = 0;
                        this.timer.Stop();

                        this.IsPerforming = false;

                        this.fansStatus.ChangeCalibrationStatus(false);

                        this.RaisePropertyChanged("IsPerforming");
                        break;
                }

                this.lastBlState = bbls;
                // CanInit, CanWeek and CanExit depend on the state just changed, so WPF is asked
                // to query them again.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Starts the 720 s timer before raising WeekStart, then waits for the board to report
        /// Servoflow; leaving Ready disables both start commands.
        /// </summary>
        private void DoWeek()
        {
            this.TimerPush(WeekTimePeriodSecond);

            this.OnWeekStart();

            this.state = States.WaitServoflowState;
        }

        private bool CanWeek() => this.state == States.Ready && this.isWeekCanEnable;

        private bool CanInit() => this.state == States.Ready;

        private bool CanExit() => this.IsPerforming;

        private void DoExit()
        {
            this.OnExit();
        }

        /// <summary>
        /// Same sequence as DoWeek but with the 1200 s initial period.
        /// </summary>
        private void DoInit()
        {
            this.TimerPush(InitTimePeriodSecond);

            this.OnInitStart();

            this.state = States.WaitServoflowState;
        }

        /// <summary>
        /// Resets progress and elapsed time, sets the new period and shows the tab as performing; a
        /// running period is restarted from zero.
        /// </summary>
        private void TimerPush(int periodValue)
        {
            this.ProgressValue = 0;
            this.timerCounter = 0.0;
            this.timerFinishValue = periodValue;
            this.timer.Start();

            this.IsPerforming = true;
            this.RaisePropertyChanged("IsPerforming");
            this.RaisePropertyChanged("ProgressValue");
        }

        /// <summary>
        /// Progress is (100 / period) * elapsed, rounded: with the 1200 s period, 60 s gives 5 and
        /// 1200 s gives 100; the next tick (1202 s) exceeds the period and resets everything.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            this.timerCounter += TimerIntervalSecond;

            if (this.timerCounter > this.timerFinishValue)
            {
                this.ProgressValue = 0;
                this.timer.Stop();
                // Time running out returns the state to Ready even if the board still reports
                // Servoflow; CheckBl will not react again until the board state changes.
                this.state = States.Ready;
                this.IsPerforming = false;
                this.RaisePropertyChanged("IsPerforming");
            }
            else
            {
                this.ProgressValue = Convert.ToInt32(Math.Round((100.0 / this.timerFinishValue) * this.timerCounter));
            }

            this.RaisePropertyChanged("ProgressValue");
        }

        private void AttachHandlers(BusinessLogicStateRtdbDataHandler currentBl, SystemIdRtdbDataHandler systemId, UIntRtdbDataHandler nominalFlow, IntRtdbDataHandler supplyImbalance, UIntRtdbDataHandler calibFlow, BoolRtdbDataHandler weeklyCanEnable)
        {
            currentBl.Changed += () => this.CheckBl(currentBl.Value);
            // Limits and default setpoint are reloaded only when the board system type changes,
            // and the table default overwrites the current setpoint.
            systemId.Changed += () =>
            {
                if (this.currentBoardSystem != systemId.BoardSystems)
                {
                    this.currentBoardSystem = systemId.BoardSystems;
                    var br = ConfigurationTable.Get(this.currentBoardSystem);
                    this.NormalFlowExMax = br.Max;
                    this.NormalFlowExMin = br.Min;
                    this.NormalFlowExVal = br.Val;
                }
            };

            // A user edit of the setpoint survives until the board reports a nominal flow
            // different from the last one applied.
            nominalFlow.Changed += () =>
            {
                this.nominalFlowExVal = (int)nominalFlow.Value;
                if (this.onceNominalFlowExVal != this.nominalFlowExVal)
                {
                    this.NormalFlowExVal = this.nominalFlowExVal;
                    this.onceNominalFlowExVal = this.nominalFlowExVal;
                }
            };

            supplyImbalance.Changed += () =>
            {
                this.SupFlowImb = supplyImbalance.Value;
            };

            this.calFlow = calibFlow;
            // Pushes every new calibration flow value into all log entries already shown.
            this.calFlow.Changed += () =>
            {
                if (Entries != null)
                {
                    foreach (var cevm in Entries)
                    {
                        cevm.Flow = calFlow.Value;
                    }
                }
            };
            weeklyCanEnable.Changed += () =>
            {
                this.isWeekCanEnable = weeklyCanEnable.Value;
                // CanWeek reads this flag, so the weekly command's enabled state is re-queried.
                CommandManager.InvalidateRequerySuggested();
            };

            this.ChangeExFlow();
        }
        /// <summary>
        /// Overwrites the setpoint with the last board nominal flow, dropping any user edit, and
        /// marks that value applied.
        /// </summary>
        public void ChangeExFlow()
        {
            NormalFlowExVal = this.nominalFlowExVal;
            this.onceNominalFlowExVal = this.nominalFlowExVal;
        }
        /// <summary>
        /// The handler is copied to a local before the null check so an unsubscribe in between
        /// cannot leave a null call; the other On... helpers do the same.
        /// </summary>
        private void OnWeekStart()
        {
            var handler = this.WeekStart;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnRequestWriteData(uint norFlowEx, int supFlowImb)
        {
            var handler = this.RequestWriteData;
            if (handler != null)
            {
                handler(norFlowEx, supFlowImb);
            }
        }

        private void OnInitStart()
        {
            var handler = this.InitStart;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnExit()
        {
            var handler = this.Exit;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Ready allows a start, WaitServoflowState means a command was sent and the board has not
        /// yet reported Servoflow, and Run means the board is calibrating.
        /// </summary>
        private enum States
        {
            Ready = 0,
            WaitServoflowState,
            Run
        }
    }
}
