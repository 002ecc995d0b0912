using System.Collections.Generic;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// The parameter values read from an exported file, with the generation id they were made for.
    /// </summary>
    public class RtdbXmlImportResult
    {
        public RtdbXmlImportResult(long rtdbId, IEnumerable<ParameterRawData> data)
        {
            RtdbId = rtdbId;
            Data = data;
        }

        public long RtdbId { get; private set; }

        public IEnumerable<ParameterRawData> Data { get; private set; }
    }
}
