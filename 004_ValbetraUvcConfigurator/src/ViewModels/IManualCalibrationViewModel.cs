/*
 * Manual calibration contract. NextCommand sits beside the current ManualCalibSteps value and two
 * AirFlowViewModel properties. The Enter, Exit, Stepped, SpeedChanged, Init and
 * RequestReadCurrentBoardSpeed events report to outside code.
 */
using System;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb.Models;
using GalaSoft.MvvmLight.Command;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Реализует модель представления для RnD калибровки.
    /// </summary>
    public interface IManualCalibrationViewModel : ICitizen, IRtdbDependent
    {
        ICommand NextCommand { get; }

        ManualCalibSteps Step { get; }

        AirFlowViewModel ExAirFlowVm { get; }

        AirFlowViewModel SupAirFlowVm { get; }

        bool IsVisible { get; set; }

        bool IsRunning { get; }

        string InformationMessage { get; }

        event Action Enter;

        event Action Exit;

        event SpeedChangedHandler SpeedChanged;

        event Action RequestReadCurrentBoardSpeed;

        event Action Stepped;

        event InitHandler Init;
    }
}
