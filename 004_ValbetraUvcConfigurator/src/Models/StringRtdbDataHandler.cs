/*
 * Rebuilds a UTF-8 string from several unsigned rows: a change to any one of them re-reads every
 * row, in constructor order, into a reused buffer before converting. Value stays null until the
 * first change.
 */
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    public class StringRtdbDataHandler : RtdbDataHandler
    {
        private readonly uint[] buffer;
        private readonly UIntRtdbRow[] rawChars;
        private string val;

        public StringRtdbDataHandler(params UIntRtdbRow[] rawChars) : base(rawChars)
        {
            this.rawChars = rawChars;
            buffer = new uint[rawChars.Length];
        }

        public string Value
        {
            get { return val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = rawChars[i].Data;
            }
            val = RtdbDataConverter.ToUtf8String(buffer);
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
