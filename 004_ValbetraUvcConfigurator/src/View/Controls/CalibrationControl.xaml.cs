/*
 * Code-behind whose constructor only loads the control's XAML-defined content.
 */
namespace Valbetra.Uvc.Configurator.View.Controls {
  using System.Windows;
  using System.Windows.Controls;

  public partial class CalibrationControl : UserControl {

    public CalibrationControl() {
      InitializeComponent();
    }
  }
}
