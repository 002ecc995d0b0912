using System.Windows.Input;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb.Logs;
using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Plot view model combining a log over history storage with observer and citizen roles;
    /// WatchCommand toggles watching and WatchChanged signals each change of that state.
    /// </summary>
    public interface IPlotViewModel : ILogViewModel<IHistoryStorage>
        , IObserver
        , ICitizen
    {
        /// <summary>
        /// Команда сохранения истории.
        /// </summary>
        ICommand SaveCommand { get; }

        /// <summary>
        /// Команда начала/остановки просмотра истории.
        /// </summary>
        ICommand WatchCommand { get; }

        /// <summary>
        /// Команда просмотра истории.
        /// </summary>
        ICommand ViewCommand { get; }

        /// <summary>
        /// Команда для импорта событий из файла.
        /// </summary>
        ICommand ImportCsvCommand { get; }

        /// <summary>
        /// Статистическая информация по истории.
        /// </summary>
        HistoryStatisticViewModel Statistic { get; }

        /// <summary>
        /// Информация по графикам.
        /// </summary>
        ChartViewModel Chart { get; }

        /// <summary>
        /// Событие изменения состояния просмотра истории.
        /// </summary>
        event System.Action WatchChanged;
    }
}
