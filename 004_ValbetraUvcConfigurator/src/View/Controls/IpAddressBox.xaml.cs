/*
 * WPF user-control code-behind whose constructor just loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for IpAddressBox.xaml
    /// </summary>
    public partial class IpAddressBox : UserControl
    {
        public IpAddressBox()
        {
            // Named elements from the XAML stay null until this call has run.
            InitializeComponent();
        }
    }
}
