/*
 * Forwards clicks on the split button to the view model's OnClick. Clicks are ignored while the
 * DataContext is not a SplButtonViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class SystemModeControl : UserControl
    {
        public SystemModeControl()
        {
            InitializeComponent();
            c1SplitButton1.Click += C1SplitButton1Click;
        }

        private SplButtonViewModel ViewModel
        {
            get { return DataContext as SplButtonViewModel; }
        }

        private void C1SplitButton1Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null) ViewModel.OnClick();
        }
    }
}
