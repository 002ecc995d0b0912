/*
 * Base for list items that pair an enum value with a display title; HousingItemViewModel uses it
 * for HousingKind.
 */
using GalaSoft.MvvmLight;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public abstract class EnumItemViewModel<T> : IEnumItemViewModel<T>
    {
        private T value;
        private string title;

        public T Value
        {
            get { return value; }
        }

        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// Until Init runs, Value is default(T) and Title is null.
        /// </summary>
        public virtual void Init(T itemValue, string itemTitle)
        {
            value = itemValue;
            title = itemTitle;
        }
    }

    public class HousingItemViewModel : EnumItemViewModel<HousingKind>
    {
    }
}
