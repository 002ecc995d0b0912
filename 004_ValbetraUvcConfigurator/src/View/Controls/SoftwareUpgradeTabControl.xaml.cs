/*
 * Code-behind for the software upgrade tab; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class SoftwareUpgradeTabControl : UserControl
    {
        public SoftwareUpgradeTabControl()
        {
            InitializeComponent();
        }
    }
}
