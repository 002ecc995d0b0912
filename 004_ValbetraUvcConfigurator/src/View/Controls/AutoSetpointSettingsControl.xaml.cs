/*
 * WPF user control whose code-behind only loads its XAML-defined layout at construction.
 */
#region

using System.Windows.Controls;

#endregion

namespace Valbetra.Uvc.Configurator.View.Controls {
  public partial class AutoSetpointSettingsControl : UserControl {
    public AutoSetpointSettingsControl() {
      InitializeComponent();
    }
  }
}
