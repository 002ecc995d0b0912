/*
 * Backs the device panel of the main tab from the board's database rows and turns the user's
 * actions into events. SetDepending must run first: it stores the data manager and hooks handlers
 * to its rows, which fill the component flags, clock, name, serial number and filter values. Until
 * then those values stay at their defaults and the reset methods do nothing. User actions on the
 * commands, the mode button, the board type and the week program are only raised as events, and
 * GetRtdbData collects the values to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.View;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using M = Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The main tab's device panel: board type and components, the board clock, the week program,
    /// the unit mode and the filter. It owns the data of the unit type, filter and date/time
    /// settings.
    /// </summary>
    public class BoardInfoViewModel : CitizenViewModel, IBoardInfoViewModel
    {
        /// <summary>
        /// A board clock further than this from the PC's is shown as out of sync.
        /// </summary>
        private const double SyncToleranceSeconds = 300;

        /// <summary>
        /// The unit-type parameters that pass through unchanged when the unit type is saved.
        /// </summary>
        private static readonly ParameterNames[] UnitTypeParameters =
        {
            ParameterNames.TempUnitType, ParameterNames.FlowSensingFormat, ParameterNames.FlowSettingFormat,
            ParameterNames.BlockedFilter, ParameterNames.RamTempUnitType, ParameterNames.RamFlowSensingFormat,
            ParameterNames.RamFlowSettingFormat, ParameterNames.SensorType, ParameterNames.SystemBlock
        };

        /// <summary>
        /// Holds week program 11; CurrentProgram and Programs both read its ResultProgram.
        /// </summary>
        private readonly WeekProgramEditorViewModel editor;
        private readonly BoardComponentViewModel[] boardComponents;
        private readonly ActiveComponentViewModel[] components;
        private readonly Hac1ComponentsViewModel[] hac1Components;
        /// <summary>
        /// Its TakeMode is forwarded as ModeChanged, and SetDepending binds it to the board's
        /// current state.
        /// </summary>
        private readonly SplButtonViewModel systemModeViewModel = new SplButtonViewModel();
        private readonly ICommand dateTimeCommand;
        private readonly ICommand editTimeCommand;
        private readonly ICommand resetExploitationDateCommand;
        private readonly ICommand resetFilterTimeCommand;
        /// <summary>
        /// Null until SetDepending runs; every method that reads it checks for null first.
        /// </summary>
        private DataManager dataManager;
        /// <summary>
        /// Stays UNKNOWN until the board first reports its system, then follows ResetSystemType or
        /// the user's pick.
        /// </summary>
        private BoardSystems currentBoard = BoardSystems.UNKNOWN;
        /// <summary>
        /// Holds the default DateTime (year 1) until the board's clock arrives, so IsDateTimeSync
        /// is false at first.
        /// </summary>
        private DateTime boardDateTime;
        private string boardName;
        private decimal boardSerialNumber;
        private int filterTime;
        /// <summary>
        /// Kept as a double for the view; GetRtdbData rounds it to a whole uint when saving.
        /// </summary>
        private double filterPeriod;
        private bool isWeekProgramState;

        public BoardInfoViewModel(WeekProgramEditorViewModel editor) : base(CitizenId.TabMain)
        {
            this.editor = editor;
            // There is one view model per enum member, so the First lookups in
            // ServoflowBoardComponent, PreheaterBoardComponent and Hac1 always find their id.
            boardComponents = Enum.GetValues(typeof(M.BoardComponents)).Cast<M.BoardComponents>()
                .Select(c => new BoardComponentViewModel(c)).ToArray();
            components = Enum.GetValues(typeof(M.Components)).Cast<M.Components>()
                .Select(c => new ActiveComponentViewModel(c)).ToArray();
            // Only the CO2 sensor and the preheater get HAC1 flags, and their ids are checked
            // against the Hac1Components row.
            hac1Components = new[] {new Hac1ComponentsViewModel(M.Components.CO2Sensor), new Hac1ComponentsViewModel(M.Components.PreHeater)};
            systemModeViewModel.TakeMode += m => Raise(ModeChanged, m);
            // Sets the board clock to the PC's current time, given as Unix seconds narrowed to
            // uint.
            dateTimeCommand = new RelayCommand(() => Raise(DateTimeChanged, (uint) DateTimeConverter.ConvertToUnixTimestamp(DateTime.Now)));
            editTimeCommand = new RelayCommand(EditTime);
            resetExploitationDateCommand = new RelayCommand(() => Raise(ExploitationDateTimeReset));
            resetFilterTimeCommand = new RelayCommand(() => Raise(ResetFilterTime));
        }

        /// <summary>
        /// Both helpers skip the call when no handler is attached, so the commands work before
        /// anything subscribes.
        /// </summary>
        private static void Raise(Action handler)
        {
            if (handler != null) handler();
        }

        private static void Raise<T>(Action<T> handler, T value)
        {
            if (handler != null) handler(value);
        }

        /// <summary>
        /// Shows the date/time editor through the configurator window and hands the chosen time on.
        /// </summary>
        private void EditTime()
        {
            var editorWindow = new DateTimeEditor();
            editorWindow.SetDateTime(BoardDateTime);
            // DialogResult is read as soon as Send returns. The time is passed on only if a
            // recipient showed the window modally and the window closed with true. If nothing
            // shows the window, DialogResult stays null and nothing is raised.
            Messenger.Default.Send(editorWindow);
            if (editorWindow.DialogResult == true)
                Raise(DateTimeChanged, (uint) DateTimeConverter.ConvertToUnixTimestamp(editorWindow.GetResult()));
        }

        /// <summary>
        /// Each call attaches another set of handlers, so call it once per data manager.
        /// </summary>
        public void SetDepending(DataManager dataManager)
        {
            this.dataManager = dataManager;
            systemModeViewModel.SetDependency(dataManager.CurrentBLState);
            dataManager.CurrentBLState.Changed += () =>
            {
                // Only this handler changes isWeekProgramState, so the value follows the board's
                // reported state, never a pick in the mode button.
                isWeekProgramState = dataManager.CurrentBLState.Value == BoardBusinessLogicStates.WeekProgram;
                RaisePropertyChanged("IsWeekProgramState");
            };
            // A local captured by the handler below. Starting at null makes the first report
            // always reset the board type.
            BoardSystems? reportedBoard = null;
            dataManager.SystemID.Changed += () =>
            {
                // The component flags are refreshed on every report, before the check that may
                // return early.
                foreach (var c in boardComponents)
                    c.IsSelected = dataManager.SystemID.CheckComponent(c.Id);
                // Each poll reads the type again: only a new type from the board drops the user's pick.
                if (reportedBoard == dataManager.SystemID.BoardSystems) return;
                reportedBoard = dataManager.SystemID.BoardSystems;
                ResetSystemType();
            };
            dataManager.ActiveComponents.Changed += () =>
            {
                foreach (var c in components)
                    c.IsSelected = dataManager.ActiveComponents.CheckComponent(c.Id);
            };
            dataManager.Hac1Components.Changed += () =>
            {
                foreach (var c in hac1Components)
                    c.IsSelected = dataManager.Hac1Components.CheckComponent(c.Id);
            };
            dataManager.BoardDateTime.Changed += () =>
            {
                boardDateTime = DateTimeConverter.UnixTimeStampToDateTime(dataManager.BoardDateTime.Value);
                // Moves the week program's selection to the board's day and hour. The cast keeps
                // only the hour, so a board time of 14:35 selects hour 14.
                CurrentProgram.UpdateCurrentSelectionByTime(boardDateTime.DayOfWeek, (Hours) boardDateTime.Hour);
                RaisePropertyChanged("BoardDateTime");
                // IsDateTimeSync is derived from BoardDateTime, so it is announced with it. It is
                // not announced again as the PC's clock moves on.
                RaisePropertyChanged("IsDateTimeSync");
            };
            dataManager.BoardName.Changed += () => BoardName = dataManager.BoardName.Value;
            dataManager.SerialNumber.Changed += () =>
            {
                boardSerialNumber = dataManager.SerialNumber.Value;
                RaisePropertyChanged("BoardSerialNumber");
            };
            // The remaining time is cast to int, while the period keeps its double value.
            dataManager.FilterRemainingTime.Changed += () => FilterTime = (int) dataManager.FilterRemainingTime.Value;
            dataManager.FilterPeriod.Changed += () => FilterPeriod = dataManager.FilterPeriod.Value;
        }

        public IEnumerable<ParameterNames> GetDependencies()
        {
            return new[]
            {
                ParameterNames.CurrentBLState, ParameterNames.SystemID, ParameterNames.ActiveComponents,
                ParameterNames.Hac1Components, ParameterNames.DateandTime, ParameterNames.FilterRemainingTime
            };
        }

        /// <summary>
        /// The filter period, the chosen board type and the other unit-type parameters as the
        /// board last reported them.
        /// </summary>
        public IEnumerable<ParameterRawData> GetRtdbData()
        {
            // Math.Round rounds halves to even, so a period of 90.5 is saved as 90 and 91.5 as 92.
            // SystemType and RamSystemType both get the chosen board.
            var data = new List<ParameterRawData>
            {
                new ParameterRawData(ParameterNames.FilterCleaning, RtdbDataConverter.ToRaw((uint) Math.Round(FilterPeriod))),
                new ParameterRawData(ParameterNames.SystemType, RtdbDataConverter.ToRaw((uint) CurrentBoard)),
                new ParameterRawData(ParameterNames.RamSystemType, RtdbDataConverter.ToRaw((uint) CurrentBoard))
            };
            // Before SetDepending the list holds only these three entries.
            if (dataManager != null)
                data.AddRange(UnitTypeParameters.Select(p => new ParameterRawData(p, dataManager.U(p).Raw)));
            return data;
        }

        public BoardSystems CurrentBoard
        {
            get { return currentBoard; }
            // Raises BoardTypeChanged on every set, even with the same value, including the sets
            // made by ResetSystemType.
            set
            {
                currentBoard = value;
                RaisePropertyChanged("CurrentBoard");
                Raise(BoardTypeChanged, value);
            }
        }

        public IEnumerable<BoardComponentViewModel> BoardComponents
        {
            get { return boardComponents; }
        }

        public IEnumerable<IComponentViewModel> Components
        {
            get { return components; }
        }

        public IEnumerable<IComponentViewModel> Hac1Components
        {
            get { return hac1Components; }
        }

        public IComponentViewModel ServoflowBoardComponent
        {
            get { return boardComponents.First(c => c.Id == M.BoardComponents.Servoflow); }
        }

        public IComponentViewModel PreheaterBoardComponent
        {
            get { return boardComponents.First(c => c.Id == M.BoardComponents.IntPreheater); }
        }

        public IComponentViewModel Hac1
        {
            get { return boardComponents.First(c => c.Id == M.BoardComponents.Hac1); }
        }

        public BoardSystems[] Boards
        {
            // Returns a new array of every BoardSystems member, UNKNOWN included, on each read.
            get { return (BoardSystems[]) Enum.GetValues(typeof(BoardSystems)); }
        }

        public DateTime BoardDateTime
        {
            get { return boardDateTime; }
        }

        public TimeSpan BoardWorkTime
        {
            // With StartExploitationDate at DateTime.MinValue, the span equals the ticks of
            // BoardDateTime itself.
            get { return BoardDateTime - StartExploitationDate; }
        }

        /// <summary>
        /// The board reports no start of exploitation here.
        /// </summary>
        public DateTime StartExploitationDate
        {
            get { return DateTime.MinValue; }
        }

        public bool IsDateTimeSync
        {
            // Compares against the PC clock at the moment of reading. A board at 12:00:00 with the
            // PC at 12:04:59 is 299 s off and in sync; with the PC at 12:05:01 it is 301 s off and
            // not in sync.
            get { return Math.Abs((DateTime.Now - BoardDateTime).TotalSeconds) <= SyncToleranceSeconds; }
        }

        public string BoardName
        {
            get { return boardName; }
            set
            {
                boardName = value;
                RaisePropertyChanged("BoardName");
            }
        }

        public decimal BoardSerialNumber
        {
            get { return boardSerialNumber; }
        }

        public ICommand DateTimeCommand
        {
            get { return dateTimeCommand; }
        }

        public ICommand EditTimeCommand
        {
            get { return editTimeCommand; }
        }

        public ICommand ResetExploitationDateCommand
        {
            get { return resetExploitationDateCommand; }
        }

        public ICommand ResetFilterTimeCommand
        {
            get { return resetFilterTimeCommand; }
        }

        public SplButtonViewModel SystemModeViewModel
        {
            get { return systemModeViewModel; }
        }

        public void UpdateProgram11BySocial(HousingKind hk)
        {
            editor.UpdateBySocial(hk);
        }

        public event Action<BoardBusinessLogicStates> ModeChanged;

        public event Action<uint> DateTimeChanged;

        public event Action ResetFilterTime;

        public event Action<WeekProgramNumbers> WeekProgramChanged;

        public event Action<BoardSystems> BoardTypeChanged;

        public event Action ExploitationDateTimeReset;

        /// <summary>
        /// Only week program 11 is defined; picking it makes the board run it.
        /// </summary>
        public BaseWeekProgramViewModel CurrentProgram
        {
            get { return editor.ResultProgram; }
            // The assigned program is not stored. Only its number is raised, and the getter keeps
            // returning the editor's program.
            set { Raise(WeekProgramChanged, value.Number); }
        }

        public IEnumerable<BaseWeekProgramViewModel> Programs
        {
            // Returns a new one-element array on each read.
            get { return new[] {CurrentProgram}; }
        }

        public bool IsWeekProgramState
        {
            get { return isWeekProgramState; }
        }

        /// <summary>
        /// Puts the filter setting back to what the board last reported.
        /// </summary>
        public void OnResetSettings()
        {
            // Only the period is put back; the remaining filter time is left as shown.
            if (dataManager != null)
                FilterPeriod = dataManager.FilterPeriod.Value;
        }

        /// <summary>
        /// Drops a board type picked but not saved: the type is the board's again.
        /// </summary>
        public void ResetSystemType()
        {
            // Goes through the CurrentBoard setter, so BoardTypeChanged fires with the board's own
            // type.
            if (dataManager != null)
                CurrentBoard = dataManager.SystemID.BoardSystems;
        }

        public WeekProgramEditorViewModel WeekProgramEditorViewModel
        {
            get { return editor; }
        }

        public void UpdateWeekProgramEditorDataFromBoard(DayProgramCollection wp11)
        {
            editor.SetCurrentRawProgramFromBoard(wp11);
        }

        public int FilterTime
        {
            get { return filterTime; }
            // Both filter setters announce the change even when the value is the same.
            set
            {
                filterTime = value;
                RaisePropertyChanged("FilterTime");
            }
        }

        public double FilterPeriod
        {
            get { return filterPeriod; }
            set
            {
                filterPeriod = value;
                RaisePropertyChanged("FilterPeriod");
            }
        }
    }
}
