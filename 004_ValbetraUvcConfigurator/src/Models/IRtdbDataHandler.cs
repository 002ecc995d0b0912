using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Помощник, который создает и прихраниет адапетеры к ViewModel.
    /// </summary>
    public interface IRtdbDataHandler
    {
        /// <summary>
        /// Значения базы связанного с IRtdbDependent.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Сигнал посылается при изменении значения базы.
        /// </summary>
        event System.Action Changed;
    }
}
