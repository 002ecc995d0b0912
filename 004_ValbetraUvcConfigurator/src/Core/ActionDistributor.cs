/*
 * Notify logs the event, then calls Inform on each informed object, from every registered
 * observer, whose EventType matches, in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// Hands each event to the informed objects of that type of every registered observer, and
    /// logs it.
    /// </summary>
    public class ActionDistributor : IActionDistributor, INotifier
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly List<IObserver> observers = new List<IObserver>();

        public void RegisterObserver(IObserver observer)
        {
            lock (observers)
                observers.Add(observer);
        }

        public void Notify(ApplicationEventTypes type, InformedEventArgs args)
        {
            Logger.Info("Application event {0}", type);
            IObserver[] snapshot;
            // The list is copied under the lock and iterated outside it, so an Inform handler may
            // register observers; those added during the loop are informed only from the next
            // event.
            lock (observers)
                snapshot = observers.ToArray();

            foreach (IInformedObject informed in snapshot.SelectMany(o => o.InformedObjects).Where(i => i.EventType == type))
                informed.Inform(this, args);
        }
    }
}
