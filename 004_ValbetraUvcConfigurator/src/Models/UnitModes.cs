/*
 * Flag set of unit modes, one bit each from Installer = 0x01 to Hac1FireThermostat = 0x200; for
 * example Auto | Night is 0x22.
 */
using System;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Режимы системы.
    /// </summary>
    [Flags]
    public enum UnitModes
    {
        Installer = 0x01,
        Auto = 0x02,
        Manual = 0x04,
        WeekProgram = 0x08,
        Away = 0x10,
        Night = 0x20,
        Fireplace = 0x40,
        BypassManual = 0x80,
        Hac1Standby = 0x100,
        Hac1FireThermostat = 0x200
    };
}
