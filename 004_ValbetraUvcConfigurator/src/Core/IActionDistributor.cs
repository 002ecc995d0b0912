/*
 * Contract for a component that takes IObserver registrations through a single method.
 */
namespace Valbetra.Uvc.Core
{
    public interface IActionDistributor
    {
        void RegisterObserver(IObserver observer);
    }
}
