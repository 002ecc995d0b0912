/*
 * Root view model that ConfiguratorWindow.SetViewModel places in its DataContext. It gathers the
 * tab and panel view models as read-only properties beside a Dispatcher. The window's bindings
 * reach each part through this one object.
 */
using System.Windows.Threading;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Превращается во view model для ViewConfigurator.
    /// </summary>
    public interface IConfiguratorViewModel
    {
        Dispatcher Dispatcher { get; }

        IBoardCommunicationViewModel BoardCommViewModel { get; }
        IManualCalibrationViewModel ManualCalibrationViewModel { get; }
        IPlotViewModel PlotViewModel { get; }
        ICalibrationViewModel CalibrationViewModel { get; }
        IAlarmLogViewModel AlarmLogViewModel { get; }
        IDatabaseViewModel DatabaseViewModel { get; }
        IHelpViewModel HelpViewModel { get; }
        /// <summary>
        /// Holds the diagram and board-information view models in turn.
        /// </summary>
        IMainTabViewModel MainTabViewModel { get; }
        ISoftwareUpgradeViewModel SoftwareUpgradeViewModel { get; }
        IGeneralInformationViewModel GeneralInformationViewModel { get; }
        ISettingsViewModel SettingsViewModel { get; }
        IDemandModeViewModel DemandModeViewModel { get; }
        IAlarmsBarViewModel AlarmsBarViewModel { get; }
    }
}
