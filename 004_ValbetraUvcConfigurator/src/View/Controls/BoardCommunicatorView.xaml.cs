/*
 * Code-behind for a user control that only loads its XAML-defined content and holds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	/// <summary>
	/// Логика взаимодействия для BoardCommunicatorView.xaml
	/// </summary>
	public partial class BoardCommunicatorView : UserControl
	{
		public BoardCommunicatorView() {
			InitializeComponent();
		}
	}
}
