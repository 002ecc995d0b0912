/*
 * Watches two unsigned-integer rows through the base handler. Whenever either row changes, it
 * rebuilds the combined state and the Left and Right flags from both rows, then hands on to the
 * base.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{

    /// <summary>
    /// Combines two raw inputs into one SwitchAorBState. Any nonzero row value counts as on.
    /// </summary>
    public class SwitchAorBRtdbDataHandler : RtdbDataHandler
    {
        private readonly UIntRtdbRow left;
        private readonly UIntRtdbRow right;

        private SwitchAorBState val;

        private bool isLeft;

        private bool isRight;

        public SwitchAorBRtdbDataHandler(UIntRtdbRow halLeft, UIntRtdbRow halRight)
            : base(new IRtdbRow[] { halLeft, halRight })
        {
            left = halLeft;
            right = halRight;
        }

        public SwitchAorBState Value
        {
            get { return val; }
        }

        public bool Left
        {
            get => isLeft;
            private set => isLeft = value;
        }

        public bool Right
        {
            get => isRight;
            private set => isRight = value;
        }

        protected override void OnChanged(IRtdbRow sender)
        {

            // Both rows are read on every change, whatever the sender, so the result reflects both
            // current values.
            Left = left.Data != 0;
            Right = right.Data != 0;

            SwitchAorBState tmp = SwitchAorBState.None;
            // Left sets PositionB and Right sets PositionA. For example, left 0 and right 3 give
            // PositionA, both nonzero give PositionA|PositionB, and both zero give None.
            if (Left) tmp |= SwitchAorBState.PositionB;
            if (Right) tmp |= SwitchAorBState.PositionA;
            val = tmp;

            // val is assigned first, so it is already current when the base runs.
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return val;
        }
    }
}
