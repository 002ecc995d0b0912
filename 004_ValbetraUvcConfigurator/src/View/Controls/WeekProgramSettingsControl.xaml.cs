/*
 * Code-behind for the week program settings view that passes a routed command from the view to the
 * week program editor's speed command.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
  /// <summary>
  /// Interaction logic for WeekProgramSettingsControl.xaml
  /// </summary>
  public partial class WeekProgramSettingsControl : UserControl 
  {
    public WeekProgramSettingsControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Forwards the command parameter to SetSpeedCommand, and does nothing when DataContext is not
    /// a SettingsViewModel or has no editor view model.
    /// </summary>
    private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      var viewModel = DataContext as SettingsViewModel;
      if (viewModel != null)
      {
        if (viewModel.WeekProgramEditorViewModel != null)
        {
          viewModel.WeekProgramEditorViewModel.SetSpeedCommand.Execute(e.Parameter);
        }
      }
    }
  }
}
