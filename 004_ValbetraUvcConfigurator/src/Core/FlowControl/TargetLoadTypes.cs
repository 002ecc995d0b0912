/*
 * Lists the kinds of board data a load can target, carried by LoadStartedEventArgs.
 */
namespace Valbetra.Uvc.Core.FlowControl
{
    public enum TargetLoadTypes
    {
        WeekProgram,
        History,
        Calibration,
        Alarms
    }
}
