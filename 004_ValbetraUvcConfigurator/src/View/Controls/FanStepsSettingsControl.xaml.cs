/*
 * Code-behind for the fan step settings control; it only loads the layout defined in XAML.
 */
namespace Valbetra.Uvc.Configurator.View.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Настройки ступеней вентилятора.
    /// </summary>
    public partial class FanStepsSettingsControl : UserControl
    {
        public FanStepsSettingsControl()
        {
            this.InitializeComponent();
        }
    }
}
