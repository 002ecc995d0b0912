/*
 * Creates one row per configured parameter at construction, picks the row class from the
 * configured type, and keeps the rows in a dictionary keyed by name. Typed getters cast the stored
 * row, and SetNewData passes raw data to the named row through its writer interface.
 */
using System.Collections.Generic;
using System.Linq;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// The latest board value of every parameter, one row each, typed by the constant storage.
    /// </summary>
    public class RealTimeDataBase
    {
        private readonly Dictionary<ParameterNames, IRtdbRow> rows;

        public RealTimeDataBase(RtdbConstStorage storage)
        {
            // ToDictionary throws if the storage yields two entries for one parameter.
            rows = storage.GetStorage().ToDictionary(e => e.Parameter, CreateRow);
        }

        private static IRtdbRow CreateRow(IRtdbConfigEntry entry)
        {
            switch (entry.Type)
            {
                case ParameterTypes.SignedDword:
                    return new IntRtdbRow(entry);
                case ParameterTypes.Float:
                    return new FloatRtdbRow(entry);
                // Every other type, Dword included, gets an unsigned row.
                default:
                    return new UIntRtdbRow(entry);
            }
        }

        public UIntRtdbRow RtdbGenerateVersion
        {
            get { return GetUInt(ParameterNames.RtdbGenerateVersion); }
        }

        public IEnumerable<IRtdbRow> GetBuffer()
        {
            return rows.Values;
        }

        public UIntRtdbRow GetUInt(ParameterNames name)
        {
            // Throws KeyNotFoundException for a name missing from the storage and
            // InvalidCastException when the row was created for another type; GetInt and GetFloat
            // behave the same.
            return (UIntRtdbRow) rows[name];
        }

        public IntRtdbRow GetInt(ParameterNames name)
        {
            return (IntRtdbRow) rows[name];
        }

        public FloatRtdbRow GetFloat(ParameterNames name)
        {
            return (FloatRtdbRow) rows[name];
        }

        /// <summary>
        /// A failed board read hands null, which leaves the row as it was.
        /// </summary>
        public void SetNewData(ParameterRawData data)
        {
            if (data == null || data.Data == null)
                return;

            ((IRtdbRowWriter) rows[data.Name]).SetRaw(data.Data);
        }
    }
}
