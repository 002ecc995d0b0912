/*
 * Generic log view contract extended by the alarm and calibration views: a load command, a
 * load-request event, and UpdateLogData taking the storage.
 */
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface ILogViewModel<TStorage> : ICitizen
    {
        ICommand LoadCommand { get; }

        event LoadRequestCommandEventHandler LoadRequestCommand;

        void UpdateLogData(TStorage storage);
    }
}
