/*
 * Code-behind for the adjustment control; it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class AdjustmentControl : UserControl
    {
        public AdjustmentControl()
        {
            InitializeComponent();
        }
    }
}
