using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	/// <summary>
	/// Логика взаимодействия для StatusBarControl.xaml
	/// </summary>
	public partial class StatusBarControl : UserControl
	{
		public StatusBarControl()
		{
			InitializeComponent();
		}
	}
}
