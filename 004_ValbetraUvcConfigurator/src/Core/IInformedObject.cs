namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// Waits for one event type and is informed when it is raised.
    /// </summary>
    public interface IInformedObject
    {
        ApplicationEventTypes EventType { get; }

        void Inform(object sender, InformedEventArgs args);
    }
}
