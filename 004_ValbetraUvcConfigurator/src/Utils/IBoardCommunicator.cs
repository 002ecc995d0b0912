/*
 * Contract for exchanging data with a board. Reads, writes, log loads and week-program loads are
 * started by method calls. Only LoadLog returns a value, Accepted or Rejected for the request. All
 * other data comes back through events: ParamsDataReaded, the three log events with LoadProgress,
 * WeekProgramReaded and MonitoringEntryReaded.
 */
using Valbetra.Uvc.Configurator.DeviceLogsManager;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;
using Valbetra.Uvc.Rtdb.Models;
using System;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.Utils
{
    public interface IBoardCommunicator
    {
        /// <summary>
        /// Подписывается на чтение значений параметров из устройства.
        /// </summary>
        /// <param name="prmSet"></param>
        /// <remarks>
        /// Если множество равно нулю, то информация не предоставляется.
        /// </remarks>
        void ParamsRead(SubscribedParameters prmSet);

        /// <summary>
        /// Takes plain parameter names, unlike ParamsRead, which takes a SubscribedParameters set.
        /// </summary>
        void ParamsOnceRead(IEnumerable<ParameterNames> prms);

        void ParamsWrite(IEnumerable<ParameterRawData> writeData);

        LogReadRequestResult LoadLog(LogKind logKind);

        void LoadWeekProgram(WeekProgramNumbers numberOfProgram);

        void WriteWeekProgram(DayProgramCollection prog);

        void DoWork();

        void EndWork();

        event AlarmLogReadedEventHandler AlarmLogReaded;

        event HistoryLogReadedEventHandler HistoryLogReaded;

        event CalibrationLogReadedEventHandler CalibrationLogReaded;

        event Action<DayProgramCollection> WeekProgramReaded;

        event Action<ParameterRawData[]> ParamsDataReaded;

        event LoadProgressEventHandler LoadProgress;

        /// <summary>
        /// StartMonitoring and StopMonitoring pair with IsMonitoring and the MonitoringEntryReaded
        /// event, which carries a HistoryLogEntry.
        /// </summary>
        void StartMonitoring();

        void StopMonitoring();

        bool IsMonitoring { get; }

        event Action<HistoryLogEntry> MonitoringEntryReaded;
    }
}
