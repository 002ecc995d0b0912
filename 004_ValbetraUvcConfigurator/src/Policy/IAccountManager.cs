namespace Valbetra.Uvc.Configurator.Policy
{
    /// <summary>
    /// A single-point for accounts.
    /// </summary>
    public interface IAccountManager
    {
        /// <summary>
        /// Looks up an account by user name and password.
        /// </summary>
        Account GetAccount(string user, string pass);

        Account GetDemoAccount(string user);
    }
}
