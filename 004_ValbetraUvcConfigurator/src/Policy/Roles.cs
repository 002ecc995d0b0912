/*
 * Account roles in declaration order, from None = 0 through Admin = 3.
 */
namespace Valbetra.Uvc.Configurator.Policy
{
    public enum Roles
    {
        None,

        User,

        Installer,

        Admin
    }
}
