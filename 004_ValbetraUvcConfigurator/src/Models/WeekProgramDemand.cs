/*
 * Week program demand levels: None is 0, then Demand1 to Demand5 take 1 to 5.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    public enum WeekProgramDemand
    {
        None,

        Demand1,

        Demand2,

        Demand3,

        Demand4,

        Demand5
    }
}
