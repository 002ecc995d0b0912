/*
 * Code-behind for the house settings control; it only loads its markup.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class HouseSettingsControl : UserControl
    {
        public HouseSettingsControl()
        {
            InitializeComponent();
        }
    }
}
