/*
 * Login dialog contract. A user name is chosen from UserNames, OkayCommand receives the
 * PasswordBox, and Authorized carries the resulting Account. ShowErrorMessage controls the error
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.Policy;
using GalaSoft.MvvmLight.Command;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IPasswordViewModel
    {
        IEnumerable<string> UserNames { get; }

        bool ShowErrorMessage { get; }
        
        string User { get; set; }

        Account GetAccount();

        RelayCommand<PasswordBox> OkayCommand { get; }

        event Action<Account> Authorized;
    }
}
