/*
 * Code-behind whose constructor loads the control's XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	public partial class BypassSettingsControl : UserControl
	{
		public BypassSettingsControl()
		{
			InitializeComponent();
		}
	}
}
