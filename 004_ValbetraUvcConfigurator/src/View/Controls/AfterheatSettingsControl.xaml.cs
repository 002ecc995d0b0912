/*
 * WPF user control whose code-behind only loads its XAML layout at construction.
 */
#region

using System.Windows.Controls;

#endregion

namespace Valbetra.Uvc.Configurator.View.Controls {
  public partial class AfterheatSettingsControl : UserControl {
    public AfterheatSettingsControl() {
      InitializeComponent();
    }
  }
}
