/*
 * Board business-logic states, numbered from Standby = 0 in declaration order; AmountStates is
 * last, and its value 17 equals the count of states above it.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    public enum BoardBusinessLogicStates
    {
        Standby,

        Manual,

        Demand,

        WeekProgram,

        Servoflow,

        Away,

        Summer,

        DiOverride,

        BmsOverride,

        Fireplace,

        Installer,

        FailSafe1,

        FailSafe2,

        FailOff,

        DefrostOff,

        Defrost,

        Night,

        AmountStates
    }
}
