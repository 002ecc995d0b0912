/*
 * Flag set of unit components, one bit each from CO2Sensor = 0x01 to RHSensor = 0x100, combinable
 * with OR.
 */
using System;

namespace Valbetra.Uvc.Configurator.Models
{
    [Flags]
    public enum Components
    {
        CO2Sensor = 0x01,
        Bypass = 0x02,
        PreHeater = 0x04,
        PreCooler = 0x08,
        AfterHeater = 0x10,
        AfterCooler = 0x20,
        Hygrostat = 0x40,
        ServoFan = 0x80,
        RHSensor = 0x100
    }
}
