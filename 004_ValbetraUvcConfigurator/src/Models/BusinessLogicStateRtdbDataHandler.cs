/*
 * Wraps one unsigned-integer rtdb row and keeps its data cast to BoardBusinessLogicStates.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
	/// <summary>
	/// Handler which provides conversion of an rtdb row value to BoardBusinessLogicStates
	/// </summary>
	public class BusinessLogicStateRtdbDataHandler : RtdbDataHandler
	{
		public BusinessLogicStateRtdbDataHandler(UIntRtdbRow row)
			: base(new IRtdbRow[] { row })
		{
		}

        private BoardBusinessLogicStates val;

        public BoardBusinessLogicStates Value
        {
            get { return val; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            // The cached value is updated before base.OnChanged runs, so anything the base class
            // notifies already reads the new state through Value or GetValue.
            val = (BoardBusinessLogicStates)((UIntRtdbRow)sender).Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
