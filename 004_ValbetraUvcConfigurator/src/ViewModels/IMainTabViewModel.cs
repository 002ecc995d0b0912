/*
 * Main tab contract that holds the diagram and board-information view models and takes access
 * control as an ICitizen.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using M = Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IMainTabViewModel 
        : ICitizen
    {
        IDiagramViewModel DiagramViewModel { get; }

        IBoardInfoViewModel BoardInfoViewModel { get; }
    }
}
