/*
 * Contract for raising an application event of a given type with its event data.
 */
namespace Valbetra.Uvc.Core
{
    public interface INotifier
    {
        void Notify(ApplicationEventTypes type, InformedEventArgs args);
    }
}
