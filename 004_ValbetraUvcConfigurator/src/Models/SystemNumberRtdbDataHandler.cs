/*
 * Joins a high and a low RTDB row into one 64-bit number and keeps a 16-digit, zero-padded string
 * of it for display. The base class is given both rows. The OnChanged override receives the
 * changed row, rebuilds both the number and the text, and then passes the notification on.
 * GetValue hands the number back boxed as an object.
 */
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.Models
{
    public class SystemNumberRtdbDataHandler : RtdbDataHandler
    {
        /// <summary>
        /// SystemNumber formatting string for GUI.
        /// </summary>
        public const string ValueFormatForGui = "{0:D16}";

        private readonly UIntRtdbRow h;
        private readonly UIntRtdbRow l;

        private ulong val;
        private string formVal;

        public SystemNumberRtdbDataHandler(UIntRtdbRow high, UIntRtdbRow low)
            : base(new IRtdbRow[] { high, low })
        {
            h = high;
            l = low;

            // Until OnChanged first runs, Value is 0 and the text is sixteen zeros.
            formVal = ToFormatString(0);
        }

        public ulong Value
        {
            get
            {
                return val;
            }
        }

        public string FormattedValue
        {
            get
            {
                return formVal;
            }
        }

        protected override void OnChanged(Rtdb.IRtdbRow sender)
        {
            ulong hv = h.Data;
            ulong lv = l.Data;

            // Example: high 1 and low 5 give (1 << 32) | 5 = 4294967301, shown as
            // 0000004294967301.
            val = (hv << 32) | lv;

            formVal = ToFormatString(val);

            // Both fields are refreshed before the base call, so anything reached through it reads
            // the new value and text.
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }

        /// <summary>
        /// D16 pads to at least 16 digits; a larger ulong, up to 20 digits, is printed in full
        /// without truncation.
        /// </summary>
        public static string ToFormatString(ulong target)
        {
            return string.Format(SystemNumberRtdbDataHandler.ValueFormatForGui, target);
        }
    }
}
