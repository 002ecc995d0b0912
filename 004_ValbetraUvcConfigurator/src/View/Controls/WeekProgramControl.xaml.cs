/*
 * Code-behind whose constructor builds the control's XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	public partial class WeekProgramControl : UserControl
	{
		public WeekProgramControl()
		{
			InitializeComponent();
		}
	}
}
