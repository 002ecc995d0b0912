/*
 * Demand mode panel contract. It holds the chosen DemandModePrograms value and raises
 * WriteParameters with raw parameter data.
 */
using Valbetra.Uvc.Rtdb.Models;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IDemandModeViewModel
    {
        event Action<ParameterRawData[]> WriteParameters;

        bool IsVisible { get; set; }
        
        DemandModePrograms Program { get; set; }

        System.Windows.Input.ICommand SaveCommand { get; }
    }
}
