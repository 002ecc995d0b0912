/*
 * Help and language contract with a write-only SelectedLanguage combo box item and a
 * LanguageChanged event.
 */
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IHelpViewModel
    {
        event Action LanguageChanged;

        string Version { get; }

        ComboBoxItem SelectedLanguage { set; }

        RelayCommand HelpCommand { get;}
    }
}
