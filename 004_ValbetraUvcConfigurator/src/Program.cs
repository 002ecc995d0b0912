/*
 * Starts the configurator. It applies the UI culture from settings, hooks a handler for unhandled
 * exceptions, fills the Unity container through RelationsDefine and resolves the splash view and
 * its view model. Six view models are registered as observers of the action distributor before the
 * WPF App runs with the splash view as its main window. Errors thrown during this start-up are
 * logged and shown in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;
using Valbetra.Uvc.Configurator.View;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb.Models;
using Unity;
using NLog;
using MessageBox = System.Windows.MessageBox;
using Thread = System.Threading.Thread;

namespace Valbetra.Uvc.Configurator
{
	internal class Program
	{
        /// <summary>
        /// WPF needs the main thread to be in a single-threaded apartment.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            try
            {
                InitializeCultures();

                AppDomain.CurrentDomain.UnhandledException += UnhandledException;
                UnityContainer container = InstanceManager.Container;
                // The registrations must be in place before any Resolve call below.
                new RelationsDefine().Designate(container);
                ISplashView view = container.Resolve<ISplashView>();
                ISplashViewModel viewModel = container.Resolve<ISplashViewModel>();
                view.SetViewModel(viewModel);

                IActionDistributor distributor = container.Resolve<IActionDistributor>();
                // The observers come from the same container, so they are whatever instances its
                // registrations give.
                distributor.RegisterObserver(container.Resolve<IAlarmLogViewModel>());
                distributor.RegisterObserver(container.Resolve<IPlotViewModel>());
                distributor.RegisterObserver(container.Resolve<ICalibrationViewModel>());
                distributor.RegisterObserver(container.Resolve<IBoardCommunicationViewModel>());
                distributor.RegisterObserver(container.Resolve<IGeneralInformationViewModel>());
                distributor.RegisterObserver(container.Resolve<ISettingsViewModel>());

                App app = new App();
                // Run blocks until the application exits, and exceptions escaping it land in the
                // catch below.
                app.Run((Window) view);
            }
            catch (Exception exc)
            {
                LogManager.GetCurrentClassLogger().ErrorException("Main exception", exc);
                
                MessageBox.Show(Properties.Resources.Program_CriticalErrorMessage + exc.Message,
                    Properties.Resources.ErrorMessageDialogTitel, MessageBoxButton.OK);
            }
        }

        private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Fires for exceptions left uncaught on any thread; the error is logged and shown with
            // the same text as in Main.
            var error = (Exception) e.ExceptionObject;
            LogManager.GetCurrentClassLogger().ErrorException("domain unhandled exception", error);
            MessageBox.Show(Properties.Resources.Program_CriticalErrorMessage + error.Message,
                    Properties.Resources.ErrorMessageDialogTitel, MessageBoxButton.OK);
        }

        private static void InitializeCultures()
        {
            // With no setting, the system UI culture stays. An unknown name makes CultureInfo
            // throw, which the catch in Main reports.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.UICulture))
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture =
                    new System.Globalization.CultureInfo(Properties.Settings.Default.UICulture);
            }
        }
    }
}
