/*
 * Outcome of a calibration: Ok is 0 and Fail is 1.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public enum CalibrationResult
    {
        Ok,

        Fail,
    }
}
