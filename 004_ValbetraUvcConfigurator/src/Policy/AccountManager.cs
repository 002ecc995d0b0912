/*
 * Holds the three fixed accounts (user, admin, installer) with localized login names and passwords
 * read from application settings, and resolves a login to one of them.
 */
namespace Valbetra.Uvc.Configurator.Policy
{
    using System.Linq;

    using Valbetra.Uvc.Configurator.Properties;

    /// <summary>
    /// Сервис аккаунтов пользователей.
    /// </summary>
    public class AccountManager : IAccountManager
    {
        // Application settings, so an installation sets its own in the program's .config file.
        private readonly string AdminPass = Settings.Default.AdminPassword;
        private readonly string InstallerPass = Settings.Default.InstallerPassword;
        private readonly Account[] accounts;
        private readonly string AdminName = Resources.Authentication_LoginName_Admin;
        private readonly string InstallerName = Resources.Authentication_LoginName_Installer;
        private readonly string UserName = Resources.Authentication_LoginName_User;

        public AccountManager()
        {
            // Order matters: GetAccount returns the first account that accepts the credentials, so
            // the user account is tried before admin and installer.
            this.accounts = new[]
                                {
                                    new Account(this.UserName, null, Roles.User),
                                    new Account(this.AdminName, AdminPass, Roles.Admin),
                                    new Account(this.InstallerName, InstallerPass, Roles.Installer)
                                };
        }

        public Account GetAccount(string user, string pass)
        {
            // Delegates the name and password comparison to Account.Check and returns null when no
            // account accepts the pair.
            return this.accounts.FirstOrDefault(account => account.Check(user, pass));
        }

        public Account GetDemoAccount(string user)
        {
            // Matches by name only, with no password check; First throws InvalidOperationException
            // if the name matches none of the three accounts.
            return this.accounts.First(a => a.Name == user);
        }
    }
}
