using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb.Logs
{
    /// <summary>
    /// One float sample of a log or of the live monitoring. A log word is the upper half of an
    /// IEEE single (21.5 is 0x41AC); a monitored slot is a whole one. A slot never read gives 0.
    /// </summary>
    public class FloatParam
    {
        public FloatParam(ushort value, ParameterNames name)
            : this(new RawData(value, 0), name)
        {
        }

        public FloatParam(RawData value, ParameterNames name)
        {
            Name = name;
            Value = value == null ? 0 : RtdbDataConverter.ToFloat(value);
        }

        public ParameterNames Name { get; private set; }

        public float Value { get; private set; }
    }
}
