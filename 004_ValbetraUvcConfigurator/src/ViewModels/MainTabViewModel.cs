/*
 * Bundles the diagram and board-info view models handed to the constructor under the TabMain
 * citizen id; both are set once there and only read afterwards. CompositionTests checks that the
 * container gives it the same BoardInfoViewModel as the settings.
 */
using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The main tab: the live diagram and the device panel.
    /// </summary>
    public class MainTabViewModel : CitizenViewModel, IMainTabViewModel
    {
        public MainTabViewModel(IDiagramViewModel diagramViewModel, IBoardInfoViewModel boardInfoViewModel)
            : base(CitizenId.TabMain)
        {
            DiagramViewModel = diagramViewModel;
            BoardInfoViewModel = boardInfoViewModel;
        }

        public IDiagramViewModel DiagramViewModel { get; private set; }

        public IBoardInfoViewModel BoardInfoViewModel { get; private set; }
    }
}
