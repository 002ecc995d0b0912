/*
 * Checks a login against the account manager. The user picks one of three localized user names,
 * and the OK command receives the PasswordBox, so the password is read from it only when the
 * command runs. A match stores the account, hides the error and raises Authorized; a miss only
 * shows the error.
 */
using System;
using System.Windows.Controls;


using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;

using GalaSoft.MvvmLight.Command;

using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class PasswordViewModel : ViewModelLocal, IPasswordViewModel
    {
        private readonly IAccountManager accMan;
        /// <summary>
        /// Typed on PasswordBox, so the view passes the control itself as the command parameter.
        /// </summary>
        private readonly RelayCommand<PasswordBox> okayCmd;

        private bool showError;
        private string user;
        private Account resultAccount;

        private readonly string[] userNames;


        public PasswordViewModel(IAccountManager accountManager)
        {
            // Validation.
            if (accountManager == null)
                throw new ArgumentNullException("accountManager");
            // Initialization.
            this.accMan = accountManager;
            this.okayCmd = new RelayCommand<PasswordBox>(this.ValidatePassword);
            this.resultAccount = null;
            this.userNames = new [] 
                { Resources.Authentication_LoginName_User, 
                  Resources.Authentication_LoginName_Installer,
                  Resources.Authentication_LoginName_Admin};
            // The first entry of the list is preselected.
            this.user = this.userNames[0];
        }
        

        #region Commands

        /// <summary>
        /// pass must not be null, since its Password is read directly; a null result from
        /// GetAccount counts as a wrong password.
        /// </summary>
        private void ValidatePassword(PasswordBox pass)
        {
            var acc = this.accMan.GetAccount(this.user, pass.Password);
            if (acc != null)
            {
                this.ShowErrorMessage = false;
                this.resultAccount = acc;
                // Raise event.
                this.OnAuthorized(resultAccount);
            }
            else
            {
                this.ShowErrorMessage = true;
            }
        }
        #endregion

        private void OnAuthorized(Account account)
        {
            var evnt = this.Authorized;
            if (evnt != null)
            {
                evnt(account);
            }
        }


        public event Action<Account> Authorized;

        /// <summary>
        /// Null until a successful login; a later failed attempt keeps the account from the last
        /// success.
        /// </summary>
        public Account GetAccount()
        {
            return this.resultAccount;
        }

        #region Interface to UI

        public IEnumerable<string> UserNames
        {
            get
            {
                return this.userNames;
            }
        }
        public bool ShowErrorMessage 
        { 
            get
            {
                return this.showError;
            }
            private set
            {
                this.showError = value;
                base.RaisePropertyChanged("ShowErrorMessage");
            }
        }
        public string User
        {
            get
            {
                return this.user;
            }
            // Any string is accepted here and is used as is by the next password check.
            set
            {
                this.user = value;
                base.RaisePropertyChanged("User");
            }
        }
        public RelayCommand<PasswordBox> OkayCommand
        {
            get
            {
                return this.okayCmd;
            }
        }
        #endregion
    }
}
