/*
 * Dialog that closes with DialogResult true when the bound view model raises Authorized, or false
 * on Cancel. SetViewModel must be called to bind the view model and subscribe to Authorized before
 * authorization can end the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View
{
	/// <summary>
	/// Interaction logic for PasswordWindow.xaml
	/// </summary>
	public partial class PasswordWindow : Window, IPasswordView
	{
		IPasswordViewModel viewModel;

		public PasswordWindow()
		{
			InitializeComponent();

			RoleComboBox.SelectedIndex = 0;

			Loaded += OnLoaded;
		}

		void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Focusing on Loaded, once the window is shown, lets the user type the password
			// straight away.
			passBox.Focus();
		}

		public void SetViewModel(IPasswordViewModel vm)
		{
			DataContext = viewModel = vm;
			vm.Authorized += VmAuthorized;
		}

		void VmAuthorized(Account obj)
		{
			DialogResult = true;
			Close();
		}

		void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		void RoleComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedValue is compared with the localized user login name; choosing that role
			// clears the password and disables its box. The cast throws InvalidCastException if
			// SelectedValue is not a string.
			if ((string)RoleComboBox.SelectedValue == Properties.Resources.Authentication_LoginName_User)
			{
				passBox.IsEnabled = false;
				passBox.Password = String.Empty;
			}
			else
			{
				passBox.IsEnabled = true;
			}
		}
	}
}
