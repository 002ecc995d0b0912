/*
 * Caches a component bit mask from one unsigned row whenever the row changes and exposes it as
 * Components flags.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    public class ActiveComponentsRtdbDataHandler : RtdbDataHandler
    {
        private uint val;

        public ActiveComponentsRtdbDataHandler(UIntRtdbRow row) : base(row)
        {
        }

        public Components Value
        {
            get { return (Components)val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            val = ((UIntRtdbRow) sender).Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }

        public bool CheckComponent(Components bc)
        {
            // True if any bit of bc is set; before the first change the mask is zero, so every
            // check fails.
            return (val & (uint) bc) != 0;
        }
    }
}
