/*
 * Code-behind that only loads the alarms bar layout from XAML in its constructor and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for AlarmsBarControl.xaml
    /// </summary>
    public partial class AlarmsBarControl : UserControl
    {
        public AlarmsBarControl()
        {
            InitializeComponent();
        }
    }
}
