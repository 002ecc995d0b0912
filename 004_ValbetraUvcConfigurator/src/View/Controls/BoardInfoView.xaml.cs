using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for BoardInfoView.xaml
    /// </summary>
    public partial class BoardInfoView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view holds no logic.
        /// </summary>
        public BoardInfoView()
        {
            InitializeComponent();
        }
    }
}
