namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Per-hour byte state; values 1 to 4 are fan steps, 5 to 9 demands, and Incorrect (10) marks a
    /// value outside these.
    /// </summary>
    public enum WeekProgramHourState : byte
    {
        None,

        FanStep1,

        FanStep2,

        FanStep3,

        FanStep4,

        Demand1,

        Demand2,

        Demand3,

        Demand4,

        Demand5,

        Incorrect
    }
}
