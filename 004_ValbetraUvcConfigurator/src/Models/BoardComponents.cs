/*
 * Flag set of board components, one bit per member from Fp1 = 0x01 to ZigBee = 0x2000; for example
 * Week | Bypass is 0x06.
 */
using System;

namespace Valbetra.Uvc.Configurator.Models
{
    [Flags]
    public enum BoardComponents
    {
        Fp1 = 0x01,
        Week = 0x02,
        Bypass = 0x04,
        LrSwitch = 0x08,
        IntPreheater = 0x10,
        Servoflow = 0x20,
        RhSens = 0x40,
        VocSens = 0x80,
        ExtOverride = 0x100,
        Hac1 = 0x200,
        Hrc2 = 0x400,
        PcTool = 0x800,
        Apps = 0x1000,
        ZigBee = 0x2000
    }
}
