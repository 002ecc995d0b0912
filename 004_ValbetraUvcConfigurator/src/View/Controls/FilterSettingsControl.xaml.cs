using System.Windows;
using System.Windows.Controls;
using C1.WPF;
using C1.WPF.C1Chart;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for FilterSettingsControl.xaml
    /// </summary>
    public partial class FilterSettingsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterSettingsControl"/> class.
        /// </summary>
        public FilterSettingsControl()
        {
            // Loads the XAML layout for the filter settings panel; any code touching named
            // elements must run after this call.
            InitializeComponent();
        }
    }
}
