/*
 * Calibration view model contract. It loads an ICalibrationStorage log, observes, takes access
 * control and names its database dependencies. Exhaust flow value, minimum and maximum, supply
 * imbalance and progress sit beside commands for Initial, Weekly, Exit and WriteData. The matching
 * events are InitStart, WeekStart, Exit and RequestWriteData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface ICalibrationViewModel 
        : ILogViewModel<Rtdb.Logs.ICalibrationStorage>
        , Core.IObserver
        , Policy.ICitizen
        , Models.IRtdbDependent
    {
        IEnumerable<CalibrationEntryViewModel> Entries { get; }
        
        int NormalFlowExVal { get; set; }

        int NormalFlowExMin { get; set; }

        int NormalFlowExMax { get; set; }

        int ProgressValue { get; }

        int SupFlowImb { get; set; }

        bool IsVisible { get; set; }

        bool IsPerforming { get; }

        CalibrationFansStatusViewModel FansStatus { get; }

        void ChangeExFlow();
        
        ICommand InitialCommand { get; }

        ICommand WeeklyCommand { get; }

        ICommand ExitCommand { get; }

        ICommand WriteDataCommand { get; }
        
        /// <summary>
        /// Carries a uint and an int.
        /// </summary>
        event Action<uint, int> RequestWriteData;
        
        event Action InitStart;

        event Action WeekStart;

        event Action Exit;
    }
}
