/*
 * Week program numbers counting from P1 = 0, so P11 has value 10.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    public enum WeekProgramNumbers
    {
        P1,

        P2,

        P3,

        P4,

        P5,

        P6,

        P7,

        P8,

        P9,

        P10,

        P11
    }
}
