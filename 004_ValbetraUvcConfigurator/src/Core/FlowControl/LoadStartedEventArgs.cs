/*
 * Event data naming the kind of board data a load that has just begun targets.
 */
namespace Valbetra.Uvc.Core.FlowControl
{
    public class LoadStartedEventArgs : InformedEventArgs
    {
        public LoadStartedEventArgs(TargetLoadTypes target)
        {
            Target = target;
        }

        public TargetLoadTypes Target { get; private set; }
    }
}
