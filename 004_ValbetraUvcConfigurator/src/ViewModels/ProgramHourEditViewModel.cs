/*
 * Represents one hour cell of a weekly fan program. It holds the cell's day, hour and program
 * state and turns that state into display flags the grid can bind to. Update is the only way to
 * change the state: it resets every flag, sets the ones matching the new state and raises change
 * notifications for all six. IsSelected is set by the view and read by the editor to decide which
 * cells a speed command changes.
 */
using Valbetra.Uvc.Configurator.Models;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class ProgramHourEditViewModel : ViewModelLocal
    {
        #region Construction

        public ProgramHourEditViewModel(DayOfWeek dow, Hours hVal, WeekProgramHourState hsVal)
        {
            this.hourKind = hVal;
            this.dow = dow;
            this.wphs = hsVal;
            this.isSelected = false;
            // Update object by new value.
            this.fanStep1 = false;
            this.fanStep2 = false;
            this.fanStep3 = false;
            this.fanStep4 = false;
            this.isDemand = false;
            this.isIncorrect = false;
            this.Update(hsVal);
        }

        #endregion

        #region Private fields

        private bool fanStep1;
        private bool fanStep2;
        private bool fanStep3;
        private bool fanStep4;
        private bool isDemand;
        private bool isIncorrect;
        private bool isSelected;
        /// <summary>
        /// Day and hour are fixed for the cell's life; only the state and the selection change.
        /// </summary>
        private readonly Hours hourKind;
        private readonly DayOfWeek dow;
        private WeekProgramHourState wphs;
        #endregion

        #region Data to UI

        public bool FanStep1
        {
            get
            {
                return fanStep1;
            }
        }
        public bool FanStep2
        {
            get
            {
                return fanStep2;
            }
        }
        public bool FanStep3
        {
            get
            {
                return fanStep3;
            }
        }
        public bool FanStep4
        {
            get
            {
                return fanStep4;
            }
        }
        public bool IsDemand
        {
            get
            {
                return isDemand;
            }
        }
        public bool IsIncorrect
        {
            get
            {
                return isIncorrect;
            }
        }
        /// <summary>
        /// These have no setter; HourState changes only through Update.
        /// </summary>
        public Hours HourKind { get { return this.hourKind; } }
        public DayOfWeek DayOfWeek { get { return this.dow; } }
        public WeekProgramHourState HourState { get { return this.wphs; } }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Selection changes no state; the editor reads it when a speed command runs and
                // when deciding whether the command is enabled.
                this.isSelected = value;
                base.RaisePropertyChanged("IsSelected");
            }
        }
        #endregion

        // Update visuals by new state.
        public void Update(WeekProgramHourState hsVal)
        {
            // Every flag is cleared first so nothing from the previous state survives; the switch
            // then sets only those the new state needs.
            this.wphs = hsVal;
            this.fanStep1 = false;
            this.fanStep2 = false;
            this.fanStep3 = false;
            this.fanStep4 = false;
            this.isDemand = false;
            this.isIncorrect = false;
            switch (hsVal)
            {
                case WeekProgramHourState.None:
                break;

                // Fan steps are cumulative, so a level lights its own bar and every lower one:
                // FanStep3 sets FanStep1, FanStep2 and FanStep3, while FanStep4 stays false.
                case WeekProgramHourState.FanStep1:
                this.fanStep1 = true;
                break;

                case WeekProgramHourState.FanStep2:
                this.fanStep1 = true;
                this.fanStep2 = true;
                break;

                case WeekProgramHourState.FanStep3:
                this.fanStep1 = true;
                this.fanStep2 = true;
                this.fanStep3 = true;
                break;

                case WeekProgramHourState.FanStep4:
                this.fanStep1 = true;
                this.fanStep2 = true;
                this.fanStep3 = true;
                this.fanStep4 = true;
                break;

                // All five demand levels map to the single IsDemand flag and leave every fan step
                // false.
                case WeekProgramHourState.Demand1:
                case WeekProgramHourState.Demand2:
                case WeekProgramHourState.Demand3:
                case WeekProgramHourState.Demand4:
                case WeekProgramHourState.Demand5:
                this.isDemand = true;
                break;

                // Any value outside the listed members, such as a number cast into the enum, marks
                // the cell incorrect.
                default:
                this.isIncorrect = true;
                break;
            }
            // Notifications come after all assignments, so a bound view never reads a mix of old
            // and new flags.
            base.RaisePropertyChanged("FanStep1");
            base.RaisePropertyChanged("FanStep2");
            base.RaisePropertyChanged("FanStep3");
            base.RaisePropertyChanged("FanStep4");
            base.RaisePropertyChanged("IsDemand");
            base.RaisePropertyChanged("IsIncorrect");
        }
    }
}
