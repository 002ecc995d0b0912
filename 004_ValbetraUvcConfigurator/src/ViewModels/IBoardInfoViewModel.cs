/*
 * Board information panel contract. It names the database parameters it needs (IRtdbDependent),
 * supplies raw parameter data (IRtdbUpdates) and takes access control (ICitizen). Changes are
 * reported outward through events such as ModeChanged, DateTimeChanged, WeekProgramChanged,
 * BoardTypeChanged, ResetFilterTime and ExploitationDateTimeReset. Week-program data comes in
 * through UpdateWeekProgramEditorDataFromBoard.
 */
using System;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using M = Valbetra.Uvc.Configurator.Models;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Определяет сигнатуру модели представления для панели информации о устройстве.
    /// </summary>
    public interface IBoardInfoViewModel : IRtdbDependent, IRtdbUpdates, ICitizen
    {
        BoardSystems CurrentBoard { get; set; }

        IEnumerable<BoardComponentViewModel> BoardComponents { get; }

        IEnumerable<IComponentViewModel> Components { get; }

        IEnumerable<IComponentViewModel> Hac1Components { get; }

        IComponentViewModel ServoflowBoardComponent { get; }

        IComponentViewModel PreheaterBoardComponent { get; }

        IComponentViewModel Hac1 { get; }

        BoardSystems[] Boards { get; }

        DateTime BoardDateTime { get; }

        TimeSpan BoardWorkTime { get; }

        DateTime StartExploitationDate { get; }

        bool IsDateTimeSync { get; }

        string BoardName { get; set; }

        decimal BoardSerialNumber { get; }

        ICommand DateTimeCommand { get; }

        ICommand ResetExploitationDateCommand { get; }

        SplButtonViewModel SystemModeViewModel { get; }

        /// <summary>
        /// Takes a HousingKind, Social = 0 or NonSocial = 1.
        /// </summary>
        void UpdateProgram11BySocial(HousingKind hk);

        event Action<BoardBusinessLogicStates> ModeChanged;

        /// <summary>
        /// The new date and time travel as a uint, not as a DateTime.
        /// </summary>
        event Action<uint> DateTimeChanged;

        event Action ResetFilterTime;

        /// <summary>
        /// Carries a WeekProgramNumbers value, P1 = 0 to P11 = 10.
        /// </summary>
        event Action<WeekProgramNumbers> WeekProgramChanged;

        event Action<BoardSystems> BoardTypeChanged;
        event Action ExploitationDateTimeReset;

        BaseWeekProgramViewModel CurrentProgram { get; }

        IEnumerable<BaseWeekProgramViewModel> Programs { get; }

        bool IsWeekProgramState { get; }


        void OnResetSettings();

        void ResetSystemType();

        WeekProgramEditorViewModel WeekProgramEditorViewModel { get; }

        /// <summary>
        /// Takes the same DayProgramCollection type that IBoardCommunicator.WeekProgramReaded
        /// delivers.
        /// </summary>
        void UpdateWeekProgramEditorDataFromBoard(DayProgramCollection wp11);

        int FilterTime { get; set; }

        double FilterPeriod { get; set; }

        ICommand ResetFilterTimeCommand { get; }

        ICommand EditTimeCommand { get; }
    }
}
