using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// A flag held in an unsigned parameter: any value but 0 is on.
    /// </summary>
    public class BoolRtdbDataHandler : RtdbDataHandler
    {
        private bool val;

        public BoolRtdbDataHandler(UIntRtdbRow row)
            : base(row)
        {
        }

        public new bool Value
        {
            get { return val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            val = ((UIntRtdbRow) sender).Data != 0;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
