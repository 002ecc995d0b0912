using Valbetra.Uvc.Core.Containers;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// An axis label (First) and its position on the axis (Second).
    /// </summary>
    public class AxisLabels : Pair<string, double>
    {
        public AxisLabels(string label, double position)
        {
            First = label;
            Second = position;
        }
    }
}
