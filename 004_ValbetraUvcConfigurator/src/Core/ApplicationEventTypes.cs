namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// Application-wide events handed out by the INotifier.
    /// </summary>
    public enum ApplicationEventTypes
    {
        Start,
        Close,
        Demo,
        ApplicationCloseRequest,
        LoadStarted,
        LoadProgressChanged,
        LoadFinished,
        /// <summary>
        /// Raised when a load ends; the same event as LoadFinished, which the listeners wait for.
        /// </summary>
        LoadEnded = LoadFinished
    }
}
