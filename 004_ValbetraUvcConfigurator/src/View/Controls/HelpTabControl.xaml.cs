/*
 * Loads the control's XAML, then preselects the language combo box entry whose tag matches the
 * saved UI culture setting.
 */
namespace Valbetra.Uvc.Configurator.View.Controls {
	using System.Windows;
	using System.Windows.Controls;

	public partial class HelpTabControl : UserControl {

		public HelpTabControl() {
			InitializeComponent();

			// Only the first entry whose string tag equals UICulture is selected; if none match,
			// the selection is left as it was.
			foreach (ComboBoxItem item in LanguageComboBox.Items) {

				if ((string)item.Tag == Valbetra.Uvc.Configurator.Properties.Settings.Default.UICulture) {
					LanguageComboBox.SelectedItem = item;
					break;
				}
			}
		}
	}
}
