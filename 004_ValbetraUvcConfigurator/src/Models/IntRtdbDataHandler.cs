/*
 * Keeps the latest integer from one row, updated on each change before the base handler runs so
 * listeners read the new value; it stays zero until then.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    public class IntRtdbDataHandler : RtdbDataHandler
    {
        private int val;

        public IntRtdbDataHandler(IntRtdbRow row) : base(row)
        {
        }

        public int Value
        {
            get { return val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            val = ((IntRtdbRow) sender).Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
