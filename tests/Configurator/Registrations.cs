/*
 * Registers the configurator's shared services and view models in InstanceManager.Container once
 * per test process. A lock and a flag guard it, so every test class can call Ensure first, even
 * when xUnit runs the classes in parallel.
 */
using Unity;
using Unity.Lifetime;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;

namespace Tests.Configurator
{
    /// <summary>
    /// The shared instances the view models resolve, registered once as RelationsDefine does
    /// (RelationsDefine itself names the WPF windows, which Mono can't load).
    /// </summary>
    internal static class Registrations
    {
        private static readonly object Gate = new object();
        private static bool done;

        public static void Ensure()
        {
            // The flag is checked and set inside the lock, so two threads can never both register,
            // and any later call returns at once.
            lock (Gate)
            {
                if (done) return;
                var c = InstanceManager.Container;
                c.RegisterType<IActionDistributor, ActionDistributor>(new ContainerControlledLifetimeManager());
                // INotifier is bound to the very instance resolved for IActionDistributor, so both
                // interfaces reach one distributor; the cast needs that registration to yield an
                // ActionDistributor.
                c.RegisterInstance<INotifier>((ActionDistributor) c.Resolve<IActionDistributor>());
                c.RegisterType<IPoliceman, Policeman>(new ContainerControlledLifetimeManager());
                // The same storage is registered and handed to the RealTimeDataBase, so whoever
                // resolves either sees the same constants.
                var storage = new RtdbConstStorage();
                c.RegisterInstance(storage, new ContainerControlledLifetimeManager());
                c.RegisterInstance(new RealTimeDataBase(storage), new ContainerControlledLifetimeManager());
                c.RegisterInstance(new WeekProgramEditorViewModel(), new ContainerControlledLifetimeManager());
                c.RegisterType<IBoardInfoViewModel, BoardInfoViewModel>(new ContainerControlledLifetimeManager());
                c.RegisterType<IDiagramViewModel, DiagramViewModel>(new ContainerControlledLifetimeManager());
                c.RegisterType<IMainTabViewModel, MainTabViewModel>(new ContainerControlledLifetimeManager());
                c.RegisterType<ISettingsViewModel, SettingsViewModel>(new ContainerControlledLifetimeManager());
                // Set only after every registration succeeded; if one throws, the next call runs
                // them again.
                done = true;
            }
        }
    }
}
