/*
 * Exports an id plus parameter database rows to an XDocument, and imports an XDocument into an
 * import result.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Utils
{
    public interface IXmlRtdbHandler
    {
        XDocument Export(long rtdbId, IEnumerable<IRtdbRow> table);

        RtdbXmlImportResult Import(XDocument xdoc);
    }
}
