using System;
using System.Collections.Generic;
using System.Linq;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    /// <summary>
    /// The history log of demo mode: an hour of records, one a minute, up to the time it is made,
    /// built by the parser from the words a board would hold.
    /// </summary>
    public class HistoryStorageMock : IHistoryStorage
    {
        private const int EntryCount = 60;

        private readonly HistoryLogEntry[] entries;

        public HistoryStorageMock()
        {
            var parser = new HistoryParser();
            int now = DateTimeConverter.ConvertToUnixTimestamp(DateTime.Now);
            entries = Enumerable.Range(0, EntryCount).Select(i =>
            {
                double wave = Math.Sin(i / 10.0);
                return parser.ParseEntry(now - (EntryCount - i) * 60,
                    F(5 + 3 * wave), F(21 + wave), F(19 + wave), F(12 + 2 * wave), F(22),
                    1, (ushort) (i % 20 < 10 ? 1 : 0), 0, 1,
                    0, 0, 1, 0,
                    F(1.6 + 0.2 * wave), F(1.5), F(1.4), F(1.7),
                    F(1.2 + 0.1 * wave), F(1.1),
                    F(1500 + 200 * wave), F(1450 + 200 * wave),
                    0, 0, 0, 0);
            }).ToArray();
        }

        /// <summary>
        /// A log word holds the upper half of the value's IEEE single.
        /// </summary>
        private static ushort F(double value)
        {
            return RtdbDataConverter.ToRaw(value).High;
        }

        public HistoryLogHeader Header
        {
            get { return new HistoryLogHeader(25, Count); }
        }

        public IEnumerable<HistoryLogEntry> Entries
        {
            get { return entries; }
        }

        public int Count
        {
            get { return entries.Length; }
        }
    }
}
