/*
 * Code-behind for the database tab; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class DatabaseTabControl : UserControl
    {
        public DatabaseTabControl()
        {
            InitializeComponent();
        }
    }
}
