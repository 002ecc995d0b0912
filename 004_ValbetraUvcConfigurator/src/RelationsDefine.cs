/*
 * Registers the configurator's services, storage, views and view models in a Unity container, so
 * that later Resolve calls receive objects with their dependencies already wired. Most
 * registrations use ContainerControlledLifetimeManager, which gives one shared instance per
 * container. The splash window, password window and password view model are registered without a
 * lifetime manager, so each resolve gets a new one. The action distributor is resolved at once and
 * registered again as INotifier. The real-time database is built over the same constant storage
 * object that is itself registered. Designate must run before anything resolves these types.
 */
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.View;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Unity;
using Unity.Lifetime;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;

namespace Valbetra.Uvc.Configurator
{
    /// <summary>
    /// 组件依赖关系定义
    /// </summary>
    public sealed class RelationsDefine
    {
        /// <summary>
        /// 设置资源依赖关系
        /// </summary>
        public void Designate(UnityContainer container)
        {
            // 注册基础组件
            container.RegisterType<IActionDistributor, ActionDistributor>(new ContainerControlledLifetimeManager());
            // Resolving straight after the singleton registration creates the one shared
            // ActionDistributor here. The cast only succeeds while IActionDistributor maps to
            // ActionDistributor.
            var notifier = (ActionDistributor) container.Resolve<IActionDistributor>();
            // 注册账户管理、权限控制组件
            container.RegisterInstance<INotifier>(notifier);
            container.RegisterType<IAccountManager, AccountManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPoliceman, Policeman>(new ContainerControlledLifetimeManager());
            // 注册数据交互组件
            container.RegisterType<IXmlRtdbHandler, XmlRtdbHandler>(new ContainerControlledLifetimeManager());
            // 注册实时数据库常量存储器
            var storage = new RtdbConstStorage();
            // The storage object registered here is the one passed into RealTimeDataBase on the
            // next line, so resolving RtdbConstStorage yields the storage the database reads from.
            container.RegisterInstance<RtdbConstStorage>(storage, new ContainerControlledLifetimeManager());
            container.RegisterInstance<RealTimeDataBase>(new RealTimeDataBase(storage), new ContainerControlledLifetimeManager());

            // This view model is constructed now, during registration, rather than on its first
            // resolve.
            container.RegisterInstance<WeekProgramEditorViewModel>(new WeekProgramEditorViewModel(), new ContainerControlledLifetimeManager());

            // 注册视图
            container.RegisterType<Valbetra.Uvc.Configurator.View.ISplashView, SplashWindow>();
            // With no lifetime manager Unity uses its default transient behaviour, so every
            // Resolve builds a new PasswordWindow. The same applies to PasswordViewModel below.
            container.RegisterType<Valbetra.Uvc.Configurator.View.IPasswordView, PasswordWindow>();
            // The main window is a singleton, so all resolves share one ConfiguratorWindow.
            container.RegisterType<IConfiguratorView, ConfiguratorWindow>(new ContainerControlledLifetimeManager());
            // 注册视图模型及关联
            container.RegisterType<ISplashViewModel, SplashViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IConfiguratorViewModel, ConfiguratorViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPasswordViewModel, PasswordViewModel>();

            container.RegisterType<IDatabaseViewModel, DatabaseViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IHelpViewModel, HelpViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMainTabViewModel, MainTabViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDiagramViewModel, DiagramViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IGeneralInformationViewModel, GeneralInformationViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBoardInfoViewModel, BoardInfoViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISoftwareUpgradeViewModel, SoftwareUpgradeViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAlarmLogViewModel, AlarmLogViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICalibrationViewModel, CalibrationViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPlotViewModel, PlotViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBoardCommunicationViewModel, BoardCommunicationViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IManualCalibrationViewModel, ManualCalibrationViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISettingsViewModel, SettingsViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDemandModeViewModel, DemandModeViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAlarmsBarViewModel, AlarmsBarViewModel>(new ContainerControlledLifetimeManager());

            container.RegisterType<IDeviceRunner, DeviceRunner>(new ContainerControlledLifetimeManager());
            // The concrete class is registered without an interface, so code resolves
            // GeneralController directly and always gets the same instance.
            container.RegisterType<GeneralController>(new ContainerControlledLifetimeManager());
        }
    }
}
