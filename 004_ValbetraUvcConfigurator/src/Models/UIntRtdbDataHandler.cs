/*
 * Keeps the last unsigned value of a UIntRtdbRow. OnChanged refreshes it before the base
 * notification runs, and GetValue hands it out boxed.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
	public class UIntRtdbDataHandler : RtdbDataHandler
	{
		private uint val;

		public UIntRtdbDataHandler(UIntRtdbRow row)
			: base(row)
		{
		}

		public uint Value { get { return val; } }

		protected override void OnChanged(IRtdbRow sender)
		{
			val = ((UIntRtdbRow)sender).Data;
			base.OnChanged(sender);
		}

		protected override object GetValue()
		{
			return val;
		}
	}
}
