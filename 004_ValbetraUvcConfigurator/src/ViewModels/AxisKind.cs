/*
 * Kinds of plot axis, from Temperature = 0 through Percentages = 6.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public enum AxisKind
    {
        Temperature,

        Voltage,

        TempError,

        Digital,

        Taho,

        Debug,

        Percentages
    }
}
