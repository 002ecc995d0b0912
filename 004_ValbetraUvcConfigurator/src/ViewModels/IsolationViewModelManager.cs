/*
 * Offers house isolation choices limited to Good and Poor, titled from localized resources, plus
 * an IsEnabled flag that starts true and notifies listeners when set.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class IsolationViewModelManager : EnumViewModelManager<IsolationOfHouseKind, IsolationItemViewModel>
    {
        bool isEnabled;
        /// <summary>
        /// Passes the base a -1 kind distinct from both offered kinds, then the two offered kinds
        /// and GetTitle as the title lookup.
        /// </summary>
        public IsolationViewModelManager() : 
            base((IsolationOfHouseKind)(-1), new IsolationOfHouseKind[] { IsolationOfHouseKind.Good, IsolationOfHouseKind.Poor }, v=>GetTitle(v))
        {
            isEnabled = true;
        }

        static string GetTitle(IsolationOfHouseKind value)
        {
            switch (value)
            {
                case IsolationOfHouseKind.Good:
                    return Properties.Resources.SettingsTab_House_IsolationGood;
                case IsolationOfHouseKind.Poor:
                    return Properties.Resources.SettingsTab_House_IsolationPoor;
                default:
                    // Any other kind, including the -1 value, shows its enum name.
                    return value.ToString();
            }           
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                // Raised on every set, even when the value is unchanged.
                this.RaisePropertyChanged("IsEnabled");
            }
        }
    }
}
