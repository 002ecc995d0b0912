/*
 * Pairs a value of type T with a title; Init sets both together.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IEnumItemViewModel<T>
    {
        T Value { get; }

        string Title { get; }

        void Init(T itemValue, string itemTitle);
    }
}
