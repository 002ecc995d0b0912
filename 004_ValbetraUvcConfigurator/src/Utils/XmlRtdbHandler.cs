/*
 * Writes a set of database rows to an XML document and reads such a document back as raw parameter
 * values. Export turns each row's name and type into enum text and its decoded value into
 * invariant text. Import parses that text back and converts each value to RawData by its type.
 * OnlyWritable then drops the values that the storage does not mark ReadWrite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
    /// The file holds the generation id and every parameter with its type and its value:
    /// &lt;Rtdb Id="1"&gt;&lt;Parameter Name="Termo1" Type="Float" Value="21.5" /&gt;...&lt;/Rtdb&gt;.
    /// Values are written in the invariant culture.
    /// </summary>
    public class XmlRtdbHandler : IXmlRtdbHandler
    {
        public XDocument Export(long rtdbId, IEnumerable<IRtdbRow> table)
        {
            return new XDocument(new XElement("Rtdb", new XAttribute("Id", rtdbId),
                table.Select(r => new XElement("Parameter",
                    new XAttribute("Name", r.Name),
                    new XAttribute("Type", r.Config.Type),
                    new XAttribute("Value", Convert.ToString(r.Data, CultureInfo.InvariantCulture))))));
        }

        public RtdbXmlImportResult Import(XDocument xdoc)
        {
            XElement root = xdoc.Root;
            // Select is lazy, so the parsing runs at ToArray. An unknown name or type throws
            // there, and no partial result is returned.
            var data = root.Elements("Parameter").Select(e => new ParameterRawData(
                (ParameterNames) Enum.Parse(typeof(ParameterNames), (string) e.Attribute("Name")),
                ToRaw((ParameterTypes) Enum.Parse(typeof(ParameterTypes), (string) e.Attribute("Type")), (string) e.Attribute("Value"))));
            return new RtdbXmlImportResult((long) root.Attribute("Id"), data.ToArray());
        }

        private static RawData ToRaw(ParameterTypes type, string value)
        {
            // Every type other than SignedDword and Float is parsed as uint. So "-5" under such a
            // type throws OverflowException, while "21.5" under Float gives 21.5f.
            switch (type)
            {
                case ParameterTypes.SignedDword:
                    return RtdbDataConverter.ToRaw(int.Parse(value, CultureInfo.InvariantCulture));
                case ParameterTypes.Float:
                    return RtdbDataConverter.ToRaw(float.Parse(value, CultureInfo.InvariantCulture));
                default:
                    return RtdbDataConverter.ToRaw(uint.Parse(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Keeps the values of the parameters the storage marks as writable.
        /// </summary>
        public ParameterRawData[] OnlyWritable(RtdbXmlImportResult data, RtdbConstStorage config)
        {
            return data.Data.Where(p => config.GetEntry(p.Name).Access == ParameterAccess.ReadWrite).ToArray();
        }
    }
}
