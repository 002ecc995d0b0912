/*
 * Feeds the status bar from several sources: the role and board name set from outside, and the
 * board's business-logic state. In board mode it also takes the name and serial number from the
 * database rows, and it receives the transport state through UpdateTransportState. A Demo
 * application event switches demo mode on. Information combines these, showing the board's state
 * when connected or in demo mode and the port state otherwise.
 */
using System.Collections.Generic;
using Melbeto.Communication.Core;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The status bar: role, board, the board's business-logic state, the connection and demo
    /// mode.
    /// </summary>
    public class GeneralInformationViewModel : ViewModelLocal, IGeneralInformationViewModel
    {
        private readonly IInformedObject[] informedObjects;
        private Roles role;
        private string boardName;
        private string boardSerialNumber;
        private BoardBusinessLogicStates boardBusinessLogic;
        /// <summary>
        /// Starts as Close, so IsConnected is false and Information shows "Close" until
        /// UpdateTransportState is called.
        /// </summary>
        private HardwarePeripheryState transportState = HardwarePeripheryState.Close;
        /// <summary>
        /// Set only by the Demo event and never cleared.
        /// </summary>
        private bool isDemo;

        public GeneralInformationViewModel()
        {
            var demo = new InformedObject(ApplicationEventTypes.Demo);
            demo.Informed += (s, a) =>
            {
                isDemo = true;
                RaisePropertyChanged("IsDemo");
            };
            informedObjects = new IInformedObject[] {demo};
        }

        public Roles Role
        {
            get { return role; }
            set
            {
                role = value;
                RaisePropertyChanged("Role");
            }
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

        public string BoardSerialNumber
        {
            get { return boardSerialNumber; }
            set
            {
                boardSerialNumber = value;
                RaisePropertyChanged("BoardSerialNumber");
            }
        }

        /// <summary>
        /// Read-only; only the CurrentBLState handler changes it.
        /// </summary>
        public BoardBusinessLogicStates BoardBusinessLogic
        {
            get { return boardBusinessLogic; }
        }

        public bool IsConnected
        {
            get { return transportState == HardwarePeripheryState.Open; }
        }

        /// <summary>
        /// The board's state in words, or the connection state while the port is not open.
        /// </summary>
        public string Information
        {
            // With the port Close and no demo, the text is "Close". In demo mode the state text
            // shows even with the port closed.
            get { return IsConnected || isDemo ? SplSubButtonViewModel.GetString(boardBusinessLogic) : transportState.ToString(); }
        }

        public bool IsDemo
        {
            get { return isDemo; }
        }

        public void UpdateTransportState(HardwarePeripheryState transportState)
        {
            this.transportState = transportState;
            // Both derived properties are announced, since each reads transportState.
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("Information");
        }

        /// <summary>
        /// In board mode the name and serial number come from the board.
        /// </summary>
        public void SetDepending(DataManager dataManager)
        {
            dataManager.CurrentBLState.Changed += () =>
            {
                boardBusinessLogic = dataManager.CurrentBLState.Value;
                RaisePropertyChanged("BoardBusinessLogic");
                RaisePropertyChanged("Information");
            };
            // In other modes nothing here sets the name or serial number, so they keep whatever
            // the setters were given.
            if (dataManager.AppInfo.Mode == AppWorkMode.Board)
            {
                dataManager.BoardName.Changed += () => BoardName = dataManager.BoardName.Value;
                // Uses FormattedValue, so the serial number is kept as text.
                dataManager.SerialNumber.Changed += () => BoardSerialNumber = dataManager.SerialNumber.FormattedValue;
            }
        }

        /// <summary>
        /// The name and serial parameters are listed in every mode, though their handlers are
        /// attached only in board mode.
        /// </summary>
        public IEnumerable<ParameterNames> GetDependencies()
        {
            return new[]
            {
                ParameterNames.CurrentBLState, ParameterNames.DeviceSerialNumberHi, ParameterNames.DeviceSerialNumberLow,
                ParameterNames.BoardName_1, ParameterNames.BoardName_2, ParameterNames.BoardName_3, ParameterNames.BoardName_4,
                ParameterNames.BoardName_5, ParameterNames.BoardName_6, ParameterNames.BoardName_7, ParameterNames.BoardName_8
            };
        }

        public IEnumerable<IInformedObject> InformedObjects
        {
            get { return informedObjects; }
        }
    }
}
