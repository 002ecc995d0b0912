/*
 * Demand mode programs A1 to A3 with values 0 to 2, used by IDemandModeViewModel.Program.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public enum DemandModePrograms
    {
        A1,

        A2,

        A3
    }
}
