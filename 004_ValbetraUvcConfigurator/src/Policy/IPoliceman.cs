/*
 * Contract that collects ICitizen objects and receives the current Roles value.
 */
namespace Valbetra.Uvc.Configurator.Policy
{
    public interface IPoliceman
    {
        void Register(ICitizen tabCitizen);

        void Raid();

        void SetRole(Roles newRole);
    }
}
