/*
 * Exposes the inherited Min and Max as Minimum and Maximum, so either name changes the same value,
 * and starts each setting with Exponent 1, ValueFormat "0" and IsEnabled true.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One numeric setting chosen within a range, in steps of Exponent and shown in ValueFormat.
    /// </summary>
    public class RangeSettingViewModel : ScopeViewModel
    {
        private bool isEnabled = true;

        public RangeSettingViewModel()
        {
            Exponent = 1;
            ValueFormat = "0";
        }

        public double Minimum
        {
            get { return Min; }
            set { Min = value; }
        }

        public double Maximum
        {
            get { return Max; }
            set { Max = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                // Notifies on every assignment, even when the value is unchanged.
                RaisePropertyChanged("IsEnabled");
            }
        }

        public double Exponent { get; set; }

        public string ValueFormat { get; set; }
    }
}
