/*
 * Combines two unsigned RTDB rows into one pair, with the high row's data as First and the low
 * row's data as Second, and passes both rows to the base constructor. Each change notification
 * rebuilds the pair from both rows before the base OnChanged runs, so Value and GetValue return
 * the latest snapshot.
 */
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Core.Containers;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Handler for MAC address
    /// </summary>
    public class MacAddressRtdbDataHandler : RtdbDataHandler
    {

        #region Fields

        private Pair<uint, uint> val;

        private readonly UIntRtdbRow low;
        private readonly UIntRtdbRow high;

        #endregion

        #region Constructors

        public MacAddressRtdbDataHandler(UIntRtdbRow low, UIntRtdbRow high)
            : base(new [] {low, high})
        {
            this.low = low;
            this.high = high;
        }

        #endregion

        #region Properties

        public Pair<uint, uint> Value
        {
            get { return this.val; }
        }

        #endregion

        #region Methods

        protected override void OnChanged(IRtdbRow sender)
        {
            this.val = new Pair<uint, uint>{First = high.Data, Second = low.Data};
            base.OnChanged(sender);
        }  

        protected override object GetValue()
        {
            return this.val;
        }

        #endregion

    }
}
