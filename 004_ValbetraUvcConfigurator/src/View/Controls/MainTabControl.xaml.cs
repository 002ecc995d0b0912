/*
 * WPF user control with no logic of its own; the constructor only loads the content defined in its
 * XAML.
 */
using Valbetra.Uvc.Configurator.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class MainTabControl : UserControl
    {
        public MainTabControl()
        {
            InitializeComponent();
        }
    }
}
