using System.Windows;
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for MacAdressBox.xaml
    /// </summary>
    public partial class MacAdressBox : UserControl
    {
        public MacAdressBox()
        {
            // Builds the six numeric boxes from XAML; null until this runs.
            InitializeComponent();
        }
    }
}
