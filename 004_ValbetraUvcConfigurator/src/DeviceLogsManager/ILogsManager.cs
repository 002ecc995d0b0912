using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Melbeto.Communication.Core;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public delegate void AlarmLogReadedEventHandler(object sender, AlarmLogReadedEventArgs arg);
    public delegate void HistoryLogReadedEventHandler(object sender, HistoryLogReadedEventArgs arg);
    public delegate void CalibrationLogReadedEventHandler(object sender, CalibrationLogReadedEventArgs arg);

    /// <summary>
    /// Starts asynchronous reads of the device logs; results arrive through the Readed events and
    /// LoadProgress.
    /// </summary>
    public interface ILogsManager
    {
        LogReadRequestResult StartReadAlarms();

        LogReadRequestResult StartReadHistory();

        LogReadRequestResult StartReadCalibration();

        event AlarmLogReadedEventHandler AlarmLogReaded;

        event HistoryLogReadedEventHandler HistoryLogReaded;

        event CalibrationLogReadedEventHandler CalibrationLogReaded;

        event LoadProgressEventHandler LoadProgress;

        void Stop();
    }
    
    /// <summary>
    /// Rejected means the read request was not started.
    /// </summary>
    public enum LogReadRequestResult
    {
        Rejected,

        Accepted,
    }

    /// <summary>
    /// Life cycle of one log: NotReaded, then Reading while a device reply is pending, then Readed
    /// once sorted and held in memory.
    /// </summary>
    internal enum LogReaderState
    {
        /// <summary>
        /// Когда логи не были извлечены ни разу, они получают это состояние.
        /// </summary>
        NotReaded,

        /// <summary>
        /// Когда подан запрос к устройству и еще не придет ответ от него,
        /// лог нах-ся в этом состоянии.
        /// </summary>
        Reading,

        /// <summary>
        /// Когда считан, отсортирован, и размещен в памяти.
        /// </summary>
        Readed,
    }

    public delegate void LoadProgressEventHandler(int progress);
}
