/*
 * Backs a split button offering five board operating modes, with one sub-button view model per
 * mode. Picking a sub-button raises its Selected event. Selected then copies that sub-button's
 * mode and title, closes the drop-down and forwards the mode through TakeMode. Clicking the main
 * part re-sends the stored Mode. After SetDependency, the state handler's Changed event refreshes
 * CurrentModeTitle and passes the reported state to every sub-button. So LastModeTitle follows the
 * user's last choice, while CurrentModeTitle follows the board.
 */
using System;

using Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public sealed class SplButtonViewModel : ViewModelLocal
    {
        #region FIELDS

        /// <summary>
        /// The five sub-buttons are created once in the constructor and never replaced, so bindings
        /// to the Sub properties stay valid.
        /// </summary>
        private readonly SplSubButtonViewModel auto;

        private readonly SplSubButtonViewModel manual;

        private readonly SplSubButtonViewModel week;

        private readonly SplSubButtonViewModel away;

        private readonly SplSubButtonViewModel fireplace;

        private string lastModeTitle;
        private string currentModeTitle;

        private bool isDropDownOpen;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Starts with the Demand sub-button's mode and title, so a click before any selection
        /// requests Demand.
        /// </summary>
        public SplButtonViewModel()
        {
            this.auto = new SplSubButtonViewModel(BoardBusinessLogicStates.Demand);
            this.manual = new SplSubButtonViewModel(BoardBusinessLogicStates.Manual);
            this.week = new SplSubButtonViewModel(BoardBusinessLogicStates.WeekProgram);
            this.away = new SplSubButtonViewModel(BoardBusinessLogicStates.Away);
            this.fireplace = new SplSubButtonViewModel(BoardBusinessLogicStates.Fireplace);

            auto.Selected += Selected;
            manual.Selected += Selected;
            week.Selected += Selected;
            away.Selected += Selected;
            fireplace.Selected += Selected;

            Mode = this.auto.Mode;
            LastModeTitle = this.auto.Title;
        }
        #endregion

        #region DEPENDENCY
        /// <summary>
        /// Each call adds another Changed handler, and nothing here removes one; until it is
        /// called, CurrentModeTitle stays null.
        /// </summary>
        public void SetDependency(BusinessLogicStateRtdbDataHandler blstate)
        {
            blstate.Changed += () =>
            {
                CurrentModeTitle = SplSubButtonViewModel.GetString(blstate.Value);

                this.auto.UpdateMode(blstate.Value);
                this.manual.UpdateMode(blstate.Value);
                this.week.UpdateMode(blstate.Value);
                this.away.UpdateMode(blstate.Value);
                this.fireplace.UpdateMode(blstate.Value);
            };
        }
        #endregion

        #region SubButtons

        /// <summary>
        /// Mode is set before OnTakeMode so that listeners and any later OnClick see the chosen
        /// mode.
        /// </summary>
        private void Selected(SplSubButtonViewModel obj)
        {
            Mode = obj.Mode;
            LastModeTitle = obj.Title;
            IsOpen = false;
            OnTakeMode(Mode);
        }

        public SplSubButtonViewModel AutoSub
        {
            get { return this.auto; }
        }

        public SplSubButtonViewModel ManualSub
        {
            get { return this.manual; }
        }

        public SplSubButtonViewModel WeekSub
        {
            get { return this.week; }
        }

        public SplSubButtonViewModel AwaySub
        {
            get { return this.away; }
        }

        public SplSubButtonViewModel FireSub
        {
            get { return this.fireplace; }
        }
        #endregion

        #region PROPERTIES

        public string LastModeTitle
        {
            get { return this.lastModeTitle; }
            private set
            {
                this.lastModeTitle = value;
                this.RaisePropertyChanged(() => LastModeTitle);
            }
        }
        public string CurrentModeTitle
        {
            get { return this.currentModeTitle; }
            set
            {
                this.currentModeTitle = value;
                this.RaisePropertyChanged(() => this.CurrentModeTitle);
            }
        }

        /// <summary>
        /// Set without change notification; only the constructor and Selected write it, and OnClick
        /// reads it.
        /// </summary>
        public BoardBusinessLogicStates Mode { get; set; }
        public bool IsOpen
        {
            get { return this.isDropDownOpen; }
            set
            {
                this.isDropDownOpen = value;
                this.RaisePropertyChanged(() => IsOpen);
            }
        }
        
        #endregion

        #region METHODS

        /// <summary>
        /// Re-sends the stored Mode; for example, after Away was picked, a click raises TakeMode
        /// with Away again.
        /// </summary>
        public void OnClick()
        {
            this.OnTakeMode(this.Mode);
        }
        #endregion

        #region EVENTS

        public event Action<BoardBusinessLogicStates> TakeMode;

        public void OnTakeMode(BoardBusinessLogicStates newMode)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var tmp = TakeMode;
            if (tmp != null)
                tmp(newMode);
        }
        #endregion
    }
}
