/*
 * Pairs a citizen identifier with a role; both values are fixed in the constructor and exposed
 * only through read-only properties.
 */
namespace Valbetra.Uvc.Configurator.Policy
{
    public sealed class Rule
    {
        private readonly CitizenId id;
        private readonly Roles role;
        public Rule(CitizenId id, Roles role)
        {
            this.id = id;
            this.role = role;
        }
 
        public CitizenId Id
        {
            get { return id; }
        }
 
        public Roles Role
        {
            get { return role; }
        }    
    }
}
