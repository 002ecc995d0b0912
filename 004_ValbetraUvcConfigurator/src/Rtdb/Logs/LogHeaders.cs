/*
 * Headers for the three logs, immutable after construction: the alarm log's current entry and
 * maximum, the history log's record size and count, and the calibration log's entry count.
 */
namespace Valbetra.Uvc.Rtdb.Logs
{
    public class AlarmLogHeader
    {
        public AlarmLogHeader(int currentEntry, int maxEntries)
        {
            CurrentEntry = currentEntry;
            MaxEntries = maxEntries;
        }

        public int CurrentEntry { get; private set; }

        public int MaxEntries { get; private set; }
    }

    public class HistoryLogHeader
    {
        public HistoryLogHeader(int recordSize, int recordCount)
        {
            RecordSize = recordSize;
            RecordCount = recordCount;
        }

        /// <summary>
        /// Data words in a record.
        /// </summary>
        public int RecordSize { get; private set; }

        public int RecordCount { get; private set; }
    }

    public class CalibrationLogHeader
    {
        public CalibrationLogHeader(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
