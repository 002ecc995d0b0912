using System.Collections.Generic;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Dependents declare their parameters, then receive the DataManager to fetch data handlers
    /// from.
    /// </summary>
    public interface IRtdbDependent
    {
        /// <summary>
        /// Сообщает клиенту, что ему нужно получить IRtdbDataHandler из менеджера.
        /// </summary>
        void SetDepending(DataManager dataManager);

        /// <summary>
        /// Сообщает, какие параметры ему нужны.
        /// </summary>
        IEnumerable<ParameterNames> GetDependencies();
    }
}
