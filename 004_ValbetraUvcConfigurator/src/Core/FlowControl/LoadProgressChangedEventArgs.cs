/*
 * Event data reporting how far a load has come, as a number fixed when the event is raised.
 */
namespace Valbetra.Uvc.Core.FlowControl
{
    public class LoadProgressChangedEventArgs : InformedEventArgs
    {
        public LoadProgressChangedEventArgs(int progress)
        {
            Progress = progress;
        }

        /// <summary>
        /// Percent done.
        /// </summary>
        public int Progress { get; private set; }
    }
}
