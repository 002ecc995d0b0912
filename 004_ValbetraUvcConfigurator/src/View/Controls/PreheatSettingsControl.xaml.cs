/*
 * Code-behind for a WPF user control that only loads its XAML markup when the control is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for PreheatSettingsControl.xaml
    /// </summary>
    public partial class PreheatSettingsControl
    {
        public PreheatSettingsControl()
        {
            this.InitializeComponent();
        }
    }
}
