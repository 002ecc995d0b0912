/*
 * Root view model for the configurator window. It requires a view, pulls each section's view model
 * from the shared InstanceManager.Container, and exposes them as read-only properties for binding.
 * All resolution happens once in the constructor, so the properties return the same references for
 * the object's life. The constructor also sets initial visibility, showing manual calibration and
 * hiding the other calibration view. It subscribes to the help view model's LanguageChanged so
 * that a language switch prompts the user to restart. Dispatcher comes from the view and is not
 * stored.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Core;
using GalaSoft.MvvmLight;
using Unity;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class ConfiguratorViewModel : ViewModelBase, IConfiguratorViewModel
    {

        private readonly IConfiguratorView view;
        private readonly IBoardCommunicationViewModel boardCommViewModel;

        private readonly IManualCalibrationViewModel manualCalibrationViewModel;

        private readonly IPlotViewModel plotViewModel;
        private readonly ICalibrationViewModel calibrationViewModel;

        private readonly IAlarmLogViewModel alarmLogViewModel;
        private readonly IDatabaseViewModel databaseViewModel;
        private readonly IHelpViewModel helpViewModel;
        private readonly IMainTabViewModel mainTabViewModel;
        private readonly ISoftwareUpgradeViewModel softwareUpgradeViewModel;
        private readonly IGeneralInformationViewModel generalInformationViewModel;
        private readonly ISettingsViewModel settingsViewModel;

        private readonly IDemandModeViewModel demandViewModel;

        private readonly IAlarmsBarViewModel alarmsBar;

        public ConfiguratorViewModel(IConfiguratorView view)
        {

            // A null view is rejected here, so Dispatcher can read view.Dispatcher without a
            // check.
            if (view == null) throw new ArgumentNullException("view");

            this.view = view;


            // Each Resolve returns whatever the container's registration for that interface
            // supplies; every interface resolved here must be registered before this constructor
            // runs, or Unity throws.
            databaseViewModel = InstanceManager.Container.Resolve<IDatabaseViewModel>();

            helpViewModel = InstanceManager.Container.Resolve<IHelpViewModel>();
            // HelpViewModel returns helpViewModel, so this subscription must follow the Resolve
            // above; placed earlier it would dereference null.
            HelpViewModel.LanguageChanged += LanguageChanged;

            mainTabViewModel = InstanceManager.Container.Resolve<IMainTabViewModel>();

            softwareUpgradeViewModel = InstanceManager.Container.Resolve<ISoftwareUpgradeViewModel>();


            alarmLogViewModel = InstanceManager.Container.Resolve<IAlarmLogViewModel>();

            calibrationViewModel = InstanceManager.Container.Resolve<ICalibrationViewModel>();
            plotViewModel = InstanceManager.Container.Resolve<IPlotViewModel>();

            boardCommViewModel = InstanceManager.Container.Resolve<IBoardCommunicationViewModel>();

            manualCalibrationViewModel = InstanceManager.Container.Resolve<IManualCalibrationViewModel>();

            generalInformationViewModel = InstanceManager.Container.Resolve<IGeneralInformationViewModel>();

            settingsViewModel = InstanceManager.Container.Resolve<ISettingsViewModel>();

            demandViewModel = InstanceManager.Container.Resolve<IDemandModeViewModel>();

            alarmsBar = InstanceManager.Container.Resolve<IAlarmsBarViewModel>();

            // Set only after both calibration view models are resolved: manual calibration starts
            // shown and the other starts hidden.
            ManualCalibrationViewModel.IsVisible = true;
            CalibrationViewModel.IsVisible = false;
        }

        public Dispatcher Dispatcher { get { return view.Dispatcher; } }

        public IBoardCommunicationViewModel BoardCommViewModel { get { return boardCommViewModel; } }
        public IManualCalibrationViewModel ManualCalibrationViewModel { get { return manualCalibrationViewModel; } }

        public IPlotViewModel PlotViewModel { get { return plotViewModel; } }
        public ICalibrationViewModel CalibrationViewModel { get { return calibrationViewModel; } }

        public IAlarmLogViewModel AlarmLogViewModel { get { return alarmLogViewModel; } }
        public IDatabaseViewModel DatabaseViewModel { get { return databaseViewModel; } }
        public IHelpViewModel HelpViewModel { get { return helpViewModel; } }

        public IMainTabViewModel MainTabViewModel { get { return mainTabViewModel; } }

        public ISoftwareUpgradeViewModel SoftwareUpgradeViewModel { get { return softwareUpgradeViewModel; } }

        public IGeneralInformationViewModel GeneralInformationViewModel { get { return generalInformationViewModel; } }

        public ISettingsViewModel SettingsViewModel { get { return settingsViewModel; } }

        public IDemandModeViewModel DemandModeViewModel { get { return demandViewModel; } }

        public IAlarmsBarViewModel AlarmsBarViewModel { get { return alarmsBar; } }

        private void LanguageChanged()
        {
            // This only informs the user, with text and title taken from localized resources; the
            // application is not restarted here.
            MessageBox.Show(Resources.Main_RestartApplicationMessage, Resources.Main_RestartApplicationMessageTitle, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
        }
    }
}
