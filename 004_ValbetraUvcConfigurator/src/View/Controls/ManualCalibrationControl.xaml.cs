using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class ManualCalibrationControl : UserControl
    {
        public ManualCalibrationControl()
        {
            InitializeComponent();
        }
    }
}
