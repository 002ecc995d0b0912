using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The main tab: the live diagram and the device panel.
    /// </summary>
    public class MainTabViewModel : CitizenViewModel, IMainTabViewModel
    {
        public MainTabViewModel(IDiagramViewModel diagramViewModel, IBoardInfoViewModal boardInfoViewModal)
            : base(CitizenId.TabMain)
        {
            DiagramViewModel = diagramViewModel;
            BoardInfoViewModal = boardInfoViewModal;
        }

        public IDiagramViewModel DiagramViewModel { get; private set; }

        public IBoardInfoViewModal BoardInfoViewModal { get; private set; }
    }
}
