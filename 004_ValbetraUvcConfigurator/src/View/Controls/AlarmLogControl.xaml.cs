/*
 * Code-behind for a WPF user control; its constructor only builds the layout defined in XAML
 * through InitializeComponent.
 */
namespace Valbetra.Uvc.Configurator.View.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using Valbetra.Uvc.Configurator.Models;

	/// <summary>
	/// Логика взаимодействия для AlarmLogControl.xaml
	/// </summary>
	public partial class AlarmLogControl
	{
		public AlarmLogControl()
		{
			this.InitializeComponent();
		}
	}
}
