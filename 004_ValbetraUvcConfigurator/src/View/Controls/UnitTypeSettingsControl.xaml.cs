/*
 * Code-behind for the UnitTypeSettingsControl user control; its constructor only loads the content
 * defined in XAML.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for UnitTypeSettingsControl.xaml
    /// </summary>
    public partial class UnitTypeSettingsControl : UserControl
    {
        public UnitTypeSettingsControl()
        {
            InitializeComponent();
        }
    }
}
