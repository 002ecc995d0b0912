/*
 * Drives the startup splash screen. It lists the devices found by the injected device runner, and
 * lets the user pick one, rescan, or enter demo mode. Continuing with a board first shows a
 * warning when the board's database generation id differs from the local constant storage. Both
 * paths then show a password dialog, and after a successful login StartWork resolves and
 * initialises the main view, its view model, the controller and the policeman in a fixed order. It
 * then shows the main window and fires HideWindow so the splash can be hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Models;
using System.Collections.ObjectModel;
using Valbetra.Uvc.Configurator.Policy;
using System.ComponentModel;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.View;
using System.Windows;
using System.Reflection;
using Valbetra.Uvc.Rtdb;
using Unity;
using Valbetra.Uvc.Core;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	[Localizable(true)]
	sealed class SplashViewModel : ViewModelLocal, ISplashViewModel
	{
		#region {Fields}
		readonly ICommand nextCmd;
		readonly ICommand demoCmd;

		// Устройства
		readonly IDeviceRunner deviceRunner;
		readonly ObservableCollection<DeviceDescriptor> descriptors;
		int selectedIndex;

		// Rescan
		readonly ICommand rescanCmd;

		// Событие остановки отображения
		Action hideWindowHandler;
		#endregion

		#region {constructor}
		/// <summary>
		/// Конструктор экземпляра представления
		/// </summary>
		public SplashViewModel(IDeviceRunner runner) {
			this.deviceRunner = runner;
			this.rescanCmd = new RelayCommand(DoRescanCommand);
			// Next can execute only while AnyDevice is true, that is, while at least one
			// descriptor is listed.
			this.nextCmd = new RelayCommand(ShowUserValidation, () => AnyDevice);
			this.demoCmd = new RelayCommand(IntoDemoMode);
			this.descriptors = new ObservableCollection<DeviceDescriptor>();
			this.selectedIndex = 0;
			// The first scan runs during construction, so a new splash already holds the device
			// list.
			DoRescanCommand();
		}

		/// <summary>
		/// Replaces the list with a fresh scan and resets the selection to the first entry even
		/// when nothing was found. It then raises change notifications for every property derived
		/// from the list.
		/// </summary>
		void DoRescanCommand() {
			this.descriptors.Clear();
			var foundDevices = deviceRunner.FindDevice();
			foreach(var device in foundDevices) {
				descriptors.Add(device);
			}
			this.SelectedIndex = 0;

			RaisePropertyChanged("Descriptors");
			RaisePropertyChanged("DeviceFound");
			RaisePropertyChanged("FoundBackground");
			RaisePropertyChanged("AnyDevice");
			RaisePropertyChanged("DeviceCount");
		}
		#endregion
		
		#region {Events}
		/// <summary>
		/// Explicit accessors store subscribers in the private delegate that StartWork invokes once
		/// the main window is shown.
		/// </summary>
		public event Action HideWindow {
			add {
				hideWindowHandler += value;
			}
			remove {
				hideWindowHandler -= value;
			}
		}



		#endregion

		#region {Properties}
		public ICommand NextCommand { get { return this.nextCmd; } }

		public ICommand DemoCommand { get { return this.demoCmd; } }

		public ICommand RescanCommand { get { return this.rescanCmd; } }

		[Localizable(false)]
		public int SelectedIndex {
			get {
				return this.selectedIndex;
			}
			set {
				this.selectedIndex = value;
				RaisePropertyChanged("SelectedIndex");
				RaisePropertyChanged("BoardName");
			}
		}

		public string BoardName {
			get {
				// Returns null for an out-of-range index, for example after a rescan that finds
				// nothing, when SelectedIndex is 0 and Count is 0.
				if(this.SelectedIndex < 0 || this.SelectedIndex >= this.descriptors.Count) {
					return null;
				}
				return this.descriptors[this.SelectedIndex].BoardName;
			}
		}

		[Localizable(false)]
		public IEnumerable<DeviceDescriptor> Descriptors {
			get {
				return this.descriptors;
			}
		}

		public bool AnyDevice {
			get {
				return DeviceCount > 0;
			}
		}

		public int DeviceCount {
			get {
				return this.descriptors.Count;
			}
		}

		public System.Windows.Media.Brush FoundBackground {
			get {
				return this.DeviceCount > 0 ? System.Windows.Media.Brushes.DarkGreen : System.Windows.Media.Brushes.Orange;
			}
		}

		public string DeviceFound {
			get {
				return this.DeviceCount == 0 ? Resources.Splash_DeviceNotFoundMessage : string.Format(Resources.Splash_DeviceFound, this.DeviceCount);
			}
		}
		#endregion
		
		#region {Methods}
		void ShowUserValidation() {
			// Проверка версий
			var descriptor = descriptors[SelectedIndex];
			RtdbConstStorage constStorage = InstanceManager.Container.Resolve<RtdbConstStorage>();

			// A mismatch only warns, showing the application assembly version, the firmware
			// version and both generation ids; login continues afterwards.
			if(descriptor.RtdbGenerateVersion != constStorage.DbGenerationId) {
				string message = string.Format(Resources.Splashl_WarningRtdbIdMessage, Assembly.GetExecutingAssembly().GetName().Version, descriptor.FirmwareVersion, constStorage.DbGenerationId, descriptor.RtdbGenerateVersion);
				MessageBox.Show(message, Resources.Splash_WarningMessageWindowTitle, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
			}

			var w = new PasswordWindow();
			var vm = InstanceManager.Container.Resolve<IPasswordViewModel>();
			w.SetViewModel(vm);
			var r = w.ShowDialog();
			
			// ShowDialog returns a nullable bool, and only an explicit true counts as a successful
			// login; any other result leaves the splash as it is.
			if(r != null && r.Value) {
				// Аккаут успешно залогинен
				Account acc = vm.GetAccount();
				StartWork(AppWorkMode.Board, acc, descriptor.Port);
			}
		}

		// Запуск приложения
		void StartWork(AppWorkMode workMode, Account curAccount, string portName) {
			// The main view is bound to its view model before the controller is initialised and
			// the window is shown.
			IConfiguratorView configuratorView = InstanceManager.Container.Resolve<IConfiguratorView>();
			IConfiguratorViewModel mainViewModel = InstanceManager.Container.Resolve<IConfiguratorViewModel>();
			configuratorView.SetViewModel(mainViewModel);

			// Инициализация контроллера
			GeneralController controller = InstanceManager.Container.Resolve<GeneralController>();
			// Starts the controller with the work mode, the logged-in account and the device port
			// name; demo mode passes null for the port.
			controller.Init(workMode, curAccount, portName);

			// Выставление роли
			IPoliceman policeman = InstanceManager.Container.Resolve<IPoliceman>();
			policeman.SetRole(curAccount.Role);

			// Показ формы
			configuratorView.Show();

			// Скрываем сплэш
			if(this.hideWindowHandler != null) {
				this.hideWindowHandler();
			}

			// Осуществляем рейд политиков
			policeman.Raid();

			// Уведомление представления, что приложение запущено в полном объёме
			if(workMode == AppWorkMode.Demo) {
				// In demo mode, a Demo event is sent through the notifier as the final step, after
				// the main window is up.
				INotifier notifier = InstanceManager.Container.Resolve<INotifier>();
				notifier.Notify(ApplicationEventTypes.Demo, new InformedEventArgs());
			}
		}

		/// <summary>
		/// Demo mode skips device selection and the version check; it needs only a successful login
		/// and passes no port.
		/// </summary>
		void IntoDemoMode() {
			var w = new PasswordWindow();
			var vm = InstanceManager.Container.Resolve<IPasswordViewModel>();
			w.SetViewModel(vm);
			var r = w.ShowDialog();

			if(r != null && r.Value) {
				// Аккаунт успешно залогинен
				Account acc = vm.GetAccount();
				StartWork(AppWorkMode.Demo, acc, null);
			}
		}
		#endregion
	}
}
