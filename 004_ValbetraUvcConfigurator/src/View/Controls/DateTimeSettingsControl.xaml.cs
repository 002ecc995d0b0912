using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
  /// <summary>
  /// Interaction logic for DateTimeSettingsControl.xaml
  /// </summary>
  public partial class DateTimeSettingsControl : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSettingsControl"/> class.
    /// </summary>
    public DateTimeSettingsControl()
    {
      // Builds the panel from its XAML; named elements exist only after this returns.
      InitializeComponent();
    }
  }
}
