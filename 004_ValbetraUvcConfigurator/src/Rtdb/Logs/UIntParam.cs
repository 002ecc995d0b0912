using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb.Logs
{
    /// <summary>
    /// One unsigned sample of a log or of the live monitoring: a status, flag or error code. A
    /// slot never read gives 0.
    /// </summary>
    public class UIntParam
    {
        public UIntParam(ushort value, ParameterNames name)
            : this(new RawData(value), name)
        {
        }

        public UIntParam(RawData value, ParameterNames name)
        {
            Name = name;
            Value = value == null ? 0 : value.RawValue;
        }

        public ParameterNames Name { get; private set; }

        public uint Value { get; private set; }
    }
}
