/*
 * Code-behind for a WPF user control that adds no behavior beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for MacAddressBox.xaml
    /// </summary>
    public partial class MacAddressBox : UserControl
    {
        public MacAddressBox()
        {
            // Without this call the markup's elements are never created.
            InitializeComponent();
        }
    }
}
