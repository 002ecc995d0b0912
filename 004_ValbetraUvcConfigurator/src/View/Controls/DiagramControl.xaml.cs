/*
 * Code-behind for a WPF user control that only builds its XAML-defined layout in its constructor
 * and keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for diagramControl.xaml
    /// </summary>
    public partial class DiagramControl : UserControl
    {
        public DiagramControl()
        {
            // Named elements from the XAML stay null until this call has run.
            InitializeComponent();
        }
    }
}
