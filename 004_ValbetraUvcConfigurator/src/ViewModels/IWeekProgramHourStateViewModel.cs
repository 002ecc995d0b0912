/*
 * Read-only contract pairing a week-program hour state with its display title and enabled flag.
 */
using Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels {
    public interface IWeekProgramHourStateViewModel {
        WeekProgramHourState State { get; }
        string Title { get; }
        bool IsEnabled { get; }
    }
}
