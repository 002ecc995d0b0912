/*
 * Backs the About tab with three things: the executing assembly's version string, a command that
 * opens the help address stored in application settings, and a write-only language selector.
 * Picking a language whose tag differs from the stored UI culture saves it to settings and raises
 * LanguageChanged. Picking the current language again does nothing.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;
using GalaSoft.MvvmLight.Command;
using Settings = Valbetra.Uvc.Configurator.Properties.Settings;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class HelpViewModel : CitizenViewModel, IHelpViewModel
	{
		#region Fields

		private readonly Version version;
		private readonly RelayCommand helpCommand;

		#endregion

		#region Events

		public event Action LanguageChanged;

		#endregion

		#region Constructors

		public HelpViewModel()
			: base( CitizenId.TabAbout )
		{
			helpCommand = new RelayCommand( OpenHelp );
			version = Assembly.GetExecutingAssembly().GetName().Version;
		}

		#endregion

		#region Properties

		public string Version
		{
			get
			{
				return version.ToString();
			}
		}

		public RelayCommand HelpCommand
		{
			get
			{
				return helpCommand;
			}
		}

		public ComboBoxItem SelectedLanguage
		{
			set
			{
				var language = value.Tag.ToString();
				if ( language != Settings.Default.UICulture )
				{
					Settings.Default.UICulture = language;
					Settings.Default.Save();

					if ( LanguageChanged != null )
					{
						LanguageChanged();
					}
				}

			}
		}

		#endregion

		#region Methods

		private void OpenHelp()
		{
			// Process.Start with a ProcessStartInfo holding only this string lets the shell open
			// it with its associated program.
			Process.Start( new ProcessStartInfo( Settings.Default.HelpUri ) );
		}

		#endregion

	}
}
