/*
 * Live diagram contract covering five temperatures, bypass state, CO2 and RH readings, program
 * flags, filter and fan values, heater and cooler presence, and alarms. It declares its database
 * dependencies through IRtdbDependent and takes access control through ICitizen.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using M = Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Определяет сигнатуру модели представления для диаграммы, которая показывает текущие
    /// параметры работы устройства.
    /// </summary>
    public interface IDiagramViewModel : IRtdbDependent, ICitizen
    {
        /// <summary>
        /// Temperatures are exposed as strings, while the CO2, RH, filter and fan readings below
        /// are uint.
        /// </summary>
        string Termo1 { get; }

        string Termo2 { get; }

        string Termo3 { get; }

        string Termo4 { get; }

        string Termo5 { get; }
        
        #region [ Bypass Models Property ]

        bool IsHeatRecovery { get; }

        bool IsBypass { get; }

        #endregion [ Bypass Models Property ]

        uint CO2Value { get; }

        bool IsCO2Available { get; }

        bool IsCo2 { get; }

        uint RHValue { get; }

        bool IsT5Visible { get; }

        /// <summary>
        /// Five separate program flags; nothing in this contract requires exactly one of them to be
        /// true.
        /// </summary>
        bool IsProgramAuto { get; }

        bool IsProgramManual { get; }

        bool IsProgramWeek { get; }

        bool IsProgramAway { get; }

        bool IsProgramNight { get; }

        uint FilterValue { get; }

        bool IsFilterClog { get; }

        bool IsServoflowComponentDisabled { get; }
        
        bool IsFilterShown { get; }

        bool IsPreHeater { get; }
        
        bool IsPreCooler { get; }
        
        bool IsAfterHeater { get; }
        
        bool IsAfterCooler { get; }

        uint FanValue { get; }

        /// <summary>
        /// Signed int, unlike the uint readings above.
        /// </summary>
        int RemainingFilterTime { get; }

        MonitoringAlarms Alarms { get; }
    }
}
