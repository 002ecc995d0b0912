/*
 * Creates its own StepInfoViewModel with the default caption as DataContext at construction.
 * ViewModel returns null if DataContext is later replaced by an object of another type.
 */
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Логика взаимодействия для StepInfoView.xaml
    /// </summary>
    public partial class StepInfoView : UserControl
    {
        public StepInfoView()
        {
            InitializeComponent();
            DataContext = new StepInfoViewModel
            {
                Message = Properties.Resources.StepInfoView_DefaultCaption
            };
        }

        public StepInfoViewModel ViewModel { get { return DataContext as StepInfoViewModel; } }
    }

}
