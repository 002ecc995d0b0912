/*
 * Wraps one Components value as a selectable list item with the same shape as
 * ActiveComponentViewModel. It fixes the display name in the constructor through a static lookup,
 * then exposes that name, the value as Id, and a notifying selection flag. Only the lookup
 * differs: CO2Sensor and PreHeater use Hac1Component entries, while the other seven listed values
 * share the ActiveComponent entries.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Класс описывает один пункт списка компонентов.
    /// </summary>
    public class Hac1ComponentsViewModel : ViewModelLocal, IComponentViewModel
    {
        #region --Private fields--
        private readonly Components bc;
        private readonly string name;
        private bool isSelected;
        #endregion

        #region --Public constructor--

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Hac1ComponentsViewModel"/>. 
        /// </summary>
        /// <param name="bc">Компонент.</param>
        public Hac1ComponentsViewModel(Components bc)
        {
            this.bc = bc;
            // Resolved once and stored; since bc is readonly, Name stays consistent with Id for
            // the item's lifetime.
            this.name = GetNameByValue(bc);
        }
        #endregion

        #region --Public properties--

        /// <summary>
        /// Признак выделения.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }

            // Notification is raised on each set, including a repeat of the current value.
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
        /// Any value outside the nine cases, for example one cast from an unlisted integer, returns
        /// the BoardComponent_Unknown text rather than throwing.
        /// </summary>
        private static string GetNameByValue(Components bc)
        {
            switch (bc)
            {
                case Components.CO2Sensor:
                    return Resources.Hac1Component_CO2;
                case Components.Bypass:
                    return Resources.ActiveComponent_Bypass;
                case Components.PreHeater:
                    return Resources.Hac1Component_PreHeater;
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
