/*
 * Adds to the system components handler the board systems code taken from the top byte of the row,
 * so 0x03000010 shifted right by 24 gives 3.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    public class SystemIdRtdbDataHandler : SystemComponentsRtdbDataHandler
    {
        private BoardSystems boardSystems;

        public SystemIdRtdbDataHandler(UIntRtdbRow row) : base(row)
        {
        }

        public BoardSystems BoardSystems
        {
            get { return boardSystems; }
        }

        protected override void OnChanged(IRtdbRow sender)
        {
            uint val = ((UIntRtdbRow) sender).Data;
            boardSystems = (BoardSystems)(val >> 24);
            base.OnChanged(sender);
        }
    }
}
