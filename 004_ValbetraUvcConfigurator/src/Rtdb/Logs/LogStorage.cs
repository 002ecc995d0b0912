/*
 * Wraps a header and its entries for each of the three logs behind covariant read-only interfaces.
 * The shared base copies the given entries into an array once, so later changes to the caller's
 * list or array do not show, and Count is that array's length. The three concrete classes only fix
 * the header and entry types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valbetra.Uvc.Rtdb.Logs
{
    /// <summary>
    /// The out type parameters let a storage of specific types be used where one of base types is
    /// expected, such as an IAlarmStorage as ILogStorage&lt;object, object&gt;.
    /// </summary>
    public interface ILogStorage<out THeader, out TEntry>
    {
        THeader Header { get; }

        IEnumerable<TEntry> Entries { get; }

        int Count { get; }
    }

    public interface IAlarmStorage : ILogStorage<AlarmLogHeader, AlarmLogEntry>
    {
    }

    public interface IHistoryStorage : ILogStorage<HistoryLogHeader, HistoryLogEntry>
    {
    }

    public interface ICalibrationStorage : ILogStorage<CalibrationLogHeader, CalibrationLogEntry>
    {
    }

    /// <summary>
    /// A log as read from the board. An empty log has no header and no entries; an entry slot
    /// that was not read is null.
    /// </summary>
    public abstract class LogStorage<THeader, TEntry> : ILogStorage<THeader, TEntry>
    {
        private readonly TEntry[] entries;

        protected LogStorage(THeader header, IEnumerable<TEntry> entries)
        {
            Header = header;
            // A null source becomes an empty array, so Count is then 0 instead of throwing.
            this.entries = entries == null ? new TEntry[0] : entries.ToArray();
        }

        public THeader Header { get; private set; }

        public IEnumerable<TEntry> Entries
        {
            get { return entries; }
        }

        public int Count
        {
            get { return entries.Length; }
        }
    }

    public class AlarmStorage : LogStorage<AlarmLogHeader, AlarmLogEntry>, IAlarmStorage
    {
        public AlarmStorage(AlarmLogHeader header, AlarmLogEntry[] entries) : base(header, entries)
        {
        }
    }

    public class HistoryStorage : LogStorage<HistoryLogHeader, HistoryLogEntry>, IHistoryStorage
    {
        public HistoryStorage(HistoryLogHeader header, List<HistoryLogEntry> entries) : base(header, entries)
        {
        }
    }

    public class CalibrationStorage : LogStorage<CalibrationLogHeader, CalibrationLogEntry>, ICalibrationStorage
    {
        public CalibrationStorage(CalibrationLogHeader header, CalibrationLogEntry[] entries) : base(header, entries)
        {
        }
    }
}
