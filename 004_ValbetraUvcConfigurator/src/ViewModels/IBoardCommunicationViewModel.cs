/*
 * Observer contract for board communication status, exposing a message, an integer progress and a
 * visibility flag.
 */
using Valbetra.Uvc.Core;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IBoardCommunicationViewModel : IObserver
    {
        int Progress { get; }

        string Message { get; }

        bool IsShown { get; }

        void UpdateState(string message, int progress);
    }
}
