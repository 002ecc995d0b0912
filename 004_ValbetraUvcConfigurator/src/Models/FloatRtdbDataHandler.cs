/*
 * Caches the latest value of one float row. OnChanged stores it before calling the base, so the
 * base's handling and GetValue read the new value.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    public class FloatRtdbDataHandler : RtdbDataHandler
    {
        private float val;

        public FloatRtdbDataHandler(FloatRtdbRow row)
            : base(row)
        {
        }

        public new float Value
        {
            get { return val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            val = ((FloatRtdbRow) sender).Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
