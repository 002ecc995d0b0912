/*
 * An event source tagged with one application event type; Inform raises Informed with the caller's
 * sender and arguments, and does nothing when nobody has subscribed.
 */
using System;

namespace Valbetra.Uvc.Core
{
    public class InformedObject : IInformedObject
    {
        public InformedObject(ApplicationEventTypes eventType)
        {
            EventType = eventType;
        }

        public ApplicationEventTypes EventType { get; private set; }

        public event EventHandler<InformedEventArgs> Informed;

        public void Inform(object sender, InformedEventArgs args)
        {
            // Reads the delegate once, so an unsubscribe between the check and the call cannot
            // leave it null.
            EventHandler<InformedEventArgs> handler = Informed;
            if (handler != null)
                handler(sender, args);
        }
    }
}
