/*
 * Selects which log IBoardCommunicator.LoadLog reads: alarm, history or calibration.
 */
namespace Valbetra.Uvc.Configurator.Utils
{
    public enum LogKind
    {
        Alarm,

        History,

        Calibration
    }
}
