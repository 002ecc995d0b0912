namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Initial or weekly calibration.
    /// </summary>
    public enum CalibrationState
    {
        Initial,

        Weekly,

        /// <summary>
        /// The first record of the log is the initial calibration, the later ones the weekly runs.
        /// </summary>
        Start = Initial,

        Run = Weekly
    }
}
