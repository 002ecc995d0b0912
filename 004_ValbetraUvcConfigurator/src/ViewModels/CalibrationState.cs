namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Initial or weekly calibration.
    /// </summary>
    public enum CalibrationState
    {
        Initial,

        Weekly
    }
}
