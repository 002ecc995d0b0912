/*
 * Wraps one Components value as a selectable list item. The constructor looks up a localized
 * display name once through the static switch and stores it. The item then exposes that stored
 * name, the wrapped value as Id, and a selection flag that notifies bound views through
 * RaisePropertyChanged. Because the name is stored, an existing item does not pick up later
 * changes to the resource strings.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Класс описывает один пункт списка подключенных компонентов.
    /// </summary>
    public class ActiveComponentViewModel : ViewModelLocal, IComponentViewModel
    {
        #region --Private fields--
        private readonly Components bc;
        private readonly string name;
        private bool isSelected;
        #endregion

        #region --Public constructor--

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ActiveComponentViewModel"/>. 
        /// </summary>
        /// <param name="bc">Компонент.</param>
        public ActiveComponentViewModel(Components bc)
        {
            this.bc = bc;
            // The name is resolved here and kept, since bc is readonly and cannot change, so Name
            // and Id stay consistent for the item's lifetime.
            name = GetNameByValue(bc);
        }
        #endregion

        #region --Public properties--

        /// <summary>
        /// Признак выделения.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }

            // RaisePropertyChanged is called on every assignment, even when the same value is set
            // again.
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Название компонента.
        /// </summary>
        public virtual string Name => name;

        /// <summary>
        /// Компонент.
        /// </summary>
        public Components Id => bc;
        #endregion

        #region --Private helper methods--

        /// <summary>
        /// Maps each of nine listed values to a resource string, with CO2Sensor using the
        /// ActiveComponent_VOC entry. Any other value, such as an integer cast to Components,
        /// returns the Unknown text instead of throwing.
        /// </summary>
        private static string GetNameByValue(Components bc)
        {
            switch (bc)
            {
                case Components.CO2Sensor:
                    return Resources.ActiveComponent_VOC;
                case Components.Bypass:
                    return Resources.ActiveComponent_Bypass;
                case Components.PreHeater:
                    return Resources.ActiveComponent_PreHeater;
                case Components.PreCooler:
                    return Resources.ActiveComponent_PreCooler;
                case Components.AfterHeater:
                    return Resources.ActiveComponent_AfterHeater;
                case Components.AfterCooler:
                    return Resources.ActiveComponent_AfterCooler;
                case Components.Hygrostat:
                    return Resources.ActiveComponent_Hydrostat;
                case Components.ServoFan:
                    return Resources.ActiveComponent_ServoFan;
                case Components.RHSensor:
                    return Resources.ActiveComponent_RHSensor;
                default:
                    return Resources.BoardComponent_Unknown;
            }
        }
        #endregion
    }
}
