/*
 * Represents one selectable business-logic state as a button. The constructor stores the state,
 * wraps OnSelect in a RelayCommand and looks up a localized title through GetString. Invoking the
 * Select command calls OnSelected, which raises Selected with this instance so a listener can tell
 * which state was picked. Visible starts false, so UpdateMode must be called with the board's
 * current state before the button shows; it then hides the button whose mode is already active and
 * shows every other one.
 */
using System;
using Valbetra.Uvc.Configurator.Models;
using GalaSoft.MvvmLight.Command;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public sealed class SplSubButtonViewModel : ViewModelLocal
    {
        private readonly System.Windows.Input.ICommand selectCmd;
        private readonly string title;
        private readonly BoardBusinessLogicStates mode;
        /// <summary>
        /// Backing field for Visible; it stays false until UpdateMode first runs.
        /// </summary>
        private bool _Visible;
        public SplSubButtonViewModel(BoardBusinessLogicStates mode)
        {
            this.selectCmd = new RelayCommand(this.OnSelect);
            this.mode = mode;
            // The title is fixed at construction; GetString is not called again for this instance.
            title = GetString(mode);
        }

        private void OnSelect()
        {
           OnSelected();
        }

        public bool Visible
        {
            get { return _Visible; }
            private set { _Visible = value; }
        }

        internal void UpdateMode(BoardBusinessLogicStates curState)
        {
            // Example: with mode Manual, a current state of Manual gives false and a current state
            // of Standby gives true.
            this.Visible = (curState != this.mode);
            // The private setter raises no notification itself, so this call is what tells
            // bindings that Visible changed; it runs even when the value did not change.
            RaisePropertyChanged("Visible");
        }

        #region public information point

        public BoardBusinessLogicStates Mode
        {
            get { return this.mode; }
        }
        public string Title
        {
            get { return title; }
        }

        public System.Windows.Input.ICommand Select
        {
            get { return this.selectCmd; }
        }
        #endregion public information point
        #region event
        public event Action<SplSubButtonViewModel> Selected;

        public void OnSelected()
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null reference.
            Action<SplSubButtonViewModel> eh = this.Selected;
            if (eh != null)
                eh(this);
        }
        #endregion event
        #region Get some string
        /// <summary>
        /// Maps a state to its localized display string; any value without a case, including
        /// numbers cast to the enum that match no member, falls to the Unknown resource.
        /// </summary>
        public static string GetString(BoardBusinessLogicStates val)
        {
            switch (val)
            {
                case BoardBusinessLogicStates.Standby:
                    return Properties.Resources.System_BLState_Standby;

                case BoardBusinessLogicStates.Manual:
                    return Properties.Resources.System_BLState_Manual;

                // Demand is shown with the Auto resource string, not one named after Demand.
                case BoardBusinessLogicStates.Demand:
                    return Properties.Resources.System_BLState_Auto;

                case BoardBusinessLogicStates.WeekProgram:
                    return Properties.Resources.System_BLState_WeekProgram;

                case BoardBusinessLogicStates.Servoflow:
                    return Properties.Resources.System_BLState_ServoFlow;

                case BoardBusinessLogicStates.Away:
                    return Properties.Resources.System_BLState_Away;

                case BoardBusinessLogicStates.Summer:
                    return Properties.Resources.System_BLState_Summer;

                case BoardBusinessLogicStates.DiOverride:
                    return Properties.Resources.System_BLState_DIOverride;

                case BoardBusinessLogicStates.BmsOverride:
                    return Properties.Resources.System_BLState_BmsOverride;

                case BoardBusinessLogicStates.Fireplace:
                    return Properties.Resources.System_BLState_FirePlace;

                case BoardBusinessLogicStates.Installer:
                    return Properties.Resources.System_BLState_Installer;

                case BoardBusinessLogicStates.FailSafe1:
                    return Properties.Resources.System_BLState_FailSafe1;

                case BoardBusinessLogicStates.FailSafe2:
                    return Properties.Resources.System_BLState_FailSafe2;

                case BoardBusinessLogicStates.FailOff:
                    return Properties.Resources.System_BLState_FailOff;

                case BoardBusinessLogicStates.DefrostOff:
                    return Properties.Resources.System_BLState_DefrostOff;

                case BoardBusinessLogicStates.Defrost:
                    return Properties.Resources.System_BLState_Defrost;

                case BoardBusinessLogicStates.Night:
                    return Properties.Resources.System_BLState_Night;

                default:
                    return Properties.Resources.System_BLState_Unknown;
            }
        }
        #endregion Get some string
    }
}
