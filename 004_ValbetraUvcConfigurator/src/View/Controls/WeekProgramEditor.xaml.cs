using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for WeekProgramEditor.xaml
    /// </summary>
    public partial class WeekProgramEditor : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeekProgramEditor"/> class.
        /// </summary>
        public WeekProgramEditor()
        {
            // Loads the XAML-defined layout; named elements from the markup are null until this
            // call returns.
            InitializeComponent();
        }
    }
}
