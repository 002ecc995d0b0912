/*
 * Supplies a sequence of raw parameter data from the implementing object.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.Models
{
    public interface IRtdbUpdates
    {
        IEnumerable<ParameterRawData> GetRtdbData();
    }
}
