/*
 * General information panel contract. It exposes board name, serial number, business-logic state,
 * connection and demo flags, and a role. UpdateTransportState feeds in the transport's
 * HardwarePeripheryState.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Core;
using Melbeto.Communication.Core;
using M = Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Определяет сигнатуру модели представления для панели общей информации.
    /// </summary>
    public interface IGeneralInformationViewModel : IObserver, IRtdbDependent
    {
        #region [ Properties ]

        Roles Role { get; set; }

        string BoardName { get; set; }

        /// <summary>
        /// A string here, while IBoardInfoViewModel exposes the serial number as a decimal.
        /// </summary>
        string BoardSerialNumber { get; set; }

        /// <summary>
        /// Takes a BoardBusinessLogicStates value, from Standby = 0 to Night = 16.
        /// </summary>
        BoardBusinessLogicStates BoardBusinessLogic { get; }

        bool IsConnected { get; }
        
        string Information { get; }

        bool IsDemo { get; }

        #endregion [ Properties ]

        #region [ Methods ]

        void UpdateTransportState(HardwarePeripheryState transportState);

        #endregion [ Methods ]
    }
}
