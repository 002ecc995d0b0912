using System;

namespace Valbetra.Uvc.Configurator.Models
{
    [Flags]
    public enum SwitchAorBState
    {
        /// <summary>
        /// Both equals PositionA | PositionB (0x03).
        /// </summary>
        None = 0x00,
        PositionA = 0x01,
        PositionB = 0x02,
        Both = 0x03
    }
}
