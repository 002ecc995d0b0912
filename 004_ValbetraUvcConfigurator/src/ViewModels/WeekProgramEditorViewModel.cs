/*
 * Edits a weekly fan program as a grid of per-hour cell view models, one for each day from Monday
 * to Sunday and each Hours value. Every change is built as a fresh DayProgramCollection from all
 * cells and pushed through SetCurrentRawProgramFromBoard, which updates ResultProgram and writes
 * the same states back into the cells. The housing kind limits the states. In Social mode None
 * cannot be applied, and switching to Social turns None cells into FanStep1. In NonSocial mode
 * None is exported as FanStep1.
 */
using Valbetra.Uvc.Configurator.Models;

using GalaSoft.MvvmLight.CommandWpf;

using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class WeekProgramEditorViewModel : ViewModelLocal
    {
        #region Static data

        /// <summary>
        /// Enum.GetValues returns the Hours members in order of their values, which sets the column
        /// order of every day's row.
        /// </summary>
        private static readonly Hours[] HoursValues = (Hours[])Enum.GetValues(typeof(Hours));
        /// <summary>
        /// Weeks start on Monday here, unlike the Sunday-first numbering of DayOfWeek.
        /// </summary>
        private static readonly DayOfWeek[] DayOfWeeksValues = new[]
        {
            DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
        };
        #endregion

        #region Private fields

        // Mode.
        private HousingKind housingKind;
        // Resulting week program representation.
        private readonly WeekProgram11ViewModel resultProgram;
        // Command to setting fan speed to selected hours.
        private readonly ICommand setSpeedCmd;
        // Array of program hour edit view models.
        private readonly ProgramHourEditViewModel[] hours;
        #endregion

        #region Construction

        public WeekProgramEditorViewModel()
        {
            this.housingKind = HousingKind.NonSocial;
            // Creating views.
            this.hours = new ProgramHourEditViewModel[HoursValues.Length * DayOfWeeksValues.Length];
            // Cells are stored day by day, so the cell for day index d (Monday = 0) and hour index
            // k sits at d * HoursValues.Length + k. For example, Tuesday's third hour is at
            // HoursValues.Length + 2.
            int i = 0;
            foreach (var day in DayOfWeeksValues)
            {
                foreach (var h in HoursValues)
                {
                    // Every cell starts as None, even though the default NonSocial kind exports
                    // None as FanStep1.
                    this.hours[i] = new ProgramHourEditViewModel(day, h, WeekProgramHourState.None);
                    i++;
                }
            }
            
            // Create result raw data model.
            this.resultProgram = new WeekProgram11ViewModel(WeekProgramNumbers.P11, "");
            this.setSpeedCmd = new RelayCommand<WeekProgramHourState>(this.OnSetSpeed, this.CanSetSpeed);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Only selected cells take the new speed, but every cell is copied into the collection,
        /// because CreateEmpty starts blank and the whole week is pushed on.
        /// </summary>
        private void OnSetSpeed(WeekProgramHourState speed)
        {
            var wp11 = DayProgramCollection.CreateEmpty();
            foreach (var h in this.HoursVm)
            {
                if (h.IsSelected)
                {
                    h.Update(speed);
                }
                wp11[h.DayOfWeek][h.HourKind] = h.HourState;
            }
            this.SetCurrentRawProgramFromBoard(wp11);
        }
        /// <summary>
        /// Enabled only while at least one cell is selected; in Social mode None is refused.
        /// </summary>
        private bool CanSetSpeed(WeekProgramHourState speed)
        {
            if (speed == WeekProgramHourState.None && housingKind == HousingKind.Social)
                return false;

            bool result = false;
            foreach (var h in this.HoursVm)
            {
                if (h.IsSelected)
                    result = true;
            }
            return result;
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Sets every cell to FanStep3 regardless of selection or housing kind.
        /// </summary>
        public void ResetWeekProgram()
        {
            var wp11 = DayProgramCollection.CreateEmpty();
            foreach (var h in this.HoursVm)
            {
                h.Update(WeekProgramHourState.FanStep3);
                wp11[h.DayOfWeek][h.HourKind] = h.HourState;
            }
            this.SetCurrentRawProgramFromBoard(wp11);
        }
        /// <summary>
        /// Reads the cells without changing them; the NonSocial None substitution appears only in
        /// the returned copy.
        /// </summary>
        public DayProgramCollection GetWeek11Program()
        {
            DayProgramCollection wp11 = DayProgramCollection.CreateEmpty();
            foreach (var h in this.HoursVm)
            {
                if (this.housingKind == HousingKind.NonSocial && h.HourState == WeekProgramHourState.None)
                {
                    // If this is non-social house replace all None value with FanStep1 as minimal level. #6889.
                    wp11[h.DayOfWeek][h.HourKind] = WeekProgramHourState.FanStep1;
                }
                else
                {
                    wp11[h.DayOfWeek][h.HourKind] = h.HourState;
                }
            }
            return wp11;
        }
        /// <summary>
        /// wp11 must hold a state for every day and hour in the grid, since each cell looks up its
        /// own entry.
        /// </summary>
        public void SetCurrentRawProgramFromBoard(DayProgramCollection wp11)
        {
            this.ResultProgram.Update(wp11);
            foreach (var h in this.HoursVm)
            {
                h.Update(wp11[h.DayOfWeek][h.HourKind]);
            }
            // Only ResultProgram is announced here; each cell raises its own notifications inside
            // Update.
            base.RaisePropertyChanged("ResultProgram");
        }

        // Resulting week program representation.
        public WeekProgram11ViewModel ResultProgram { get { return this.resultProgram; } }

        // Command to setting fan speed to selected hours.
        public ICommand SetSpeedCommand { get { return this.setSpeedCmd; } }

        // Update VM with new housing kind.
        public void UpdateBySocial(HousingKind hk)
        {
            // None cells are converted before the new kind is stored; switching back to NonSocial
            // leaves cell states as they are.
            if (hk == HousingKind.Social)
            {
                var wp11 = DayProgramCollection.CreateEmpty();
                foreach (var h in this.HoursVm)
                {
                    if (h.HourState == WeekProgramHourState.None)
                    {
                        h.Update(WeekProgramHourState.FanStep1);
                    }
                    wp11[h.DayOfWeek][h.HourKind] = h.HourState;
                }
                this.SetCurrentRawProgramFromBoard(wp11);
            }
            this.housingKind = hk;
        }
        #endregion

        #region Data to UI

        public IEnumerable<ProgramHourEditViewModel> HoursVm
        {
            get
            {
                return this.hours;
            }
        }
        #endregion
    }
}
