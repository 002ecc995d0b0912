namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// First seven follow the calendar from Sunday; WorkDay and WeekendDay are group entries.
    /// </summary>
    public enum DayProgramKind
    {
        Sunday,

        Monday,

        Tuesday,

        Wednesday,

        Thursday,

        Friday,

        Saturday,

        WorkDay,

        WeekendDay
    }
}
