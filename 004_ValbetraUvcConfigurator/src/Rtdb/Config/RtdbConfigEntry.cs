/*
 * Immutable description of one parameter: its name, stored type and whether it may be written.
 * RtdbConstStorage creates one for each ParameterNames member.
 */
namespace Valbetra.Uvc.Rtdb.Config
{
    public class RtdbConfigEntry : IRtdbConfigEntry
    {
        public RtdbConfigEntry(ParameterNames parameter, ParameterTypes type, ParameterAccess access)
        {
            Parameter = parameter;
            Type = type;
            Access = access;
        }

        public ParameterNames Parameter { get; private set; }

        public ParameterTypes Type { get; private set; }

        public ParameterAccess Access { get; private set; }
    }
}
