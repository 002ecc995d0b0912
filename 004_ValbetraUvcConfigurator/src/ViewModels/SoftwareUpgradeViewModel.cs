/*
 * Holds the firmware and PC application version strings for the software tab, raising a
 * property-changed notification whenever either is set.
 */
namespace Valbetra.Uvc.Configurator.ViewModels {
  using System.Reflection;
  using Valbetra.Uvc.Configurator.Policy;
  using GalaSoft.MvvmLight.Command;

  public class SoftwareUpgradeViewModel : CitizenViewModel, ISoftwareUpgradeViewModel {
    string firmwareVersion;
    string pcappVersion;

    public SoftwareUpgradeViewModel()
      : base(CitizenId.TabSoftware) {

      pcappVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    public string FirmwareVersion {
      get { return firmwareVersion; }
      set {
        firmwareVersion = value;
        RaisePropertyChanged("FirmwareVersion");
      }
    }

    public string PCAppVersion {
      get { return pcappVersion; }
      set {
        pcappVersion = value;
        RaisePropertyChanged("PCAppVersion");
      }
    }
  }
}
