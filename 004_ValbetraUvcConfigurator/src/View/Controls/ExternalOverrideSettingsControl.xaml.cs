/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class ExternalOverrideSettingsControl : UserControl
    {
        public ExternalOverrideSettingsControl()
        {
            this.InitializeComponent();
        }
    }
}
