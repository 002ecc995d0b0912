/*
 * Keeps the view model's demand-mode program in step with radio buttons rbA1 to rbA3.
 * RadioButton_Checked pushes the current choice to the view model. The DataContext change handler
 * calls it too, so a newly attached view model receives the selection already shown.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
	/// <summary>
	/// Логика взаимодействия для DemandModeControl.xaml
	/// </summary>
	public partial class DemandModeControl : UserControl
	{
		public DemandModeControl()
		{
			InitializeComponent();
			DataContextChanged += DemandModeControl_DataContextChanged;
		}

		void DemandModeControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The arguments are passed as null because RadioButton_Checked does not use them.
			RadioButton_Checked(null, null);
		}

		DemandModeViewModel ViewModel { get { return DataContext as DemandModeViewModel; } }

		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			// ReSharper disable once PossibleInvalidOperationException
			// ReSharper disable PossibleNullReferenceException
			if (ViewModel != null) 
			{
				ViewModel.Program = GetProgram(rbA1.IsChecked, rbA2.IsChecked, rbA3.IsChecked);
			}
			// ReSharper restore PossibleNullReferenceException
		}

		/// <summary>
		/// A2 is checked first, then A3. Anything else, including nothing checked or a null
		/// IsChecked, falls back to A1.
		/// </summary>
		private DemandModePrograms GetProgram(bool? a1, bool? a2, bool? a3)
		{
			if (a2.HasValue && a2.Value)
				return DemandModePrograms.A2;

			if (a3.HasValue && a3.Value)
				return DemandModePrograms.A3;

			return DemandModePrograms.A1;
		}
	}
}
