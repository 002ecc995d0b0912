/*
 * Stores an Account and an AppWorkMode in plain read-write properties to satisfy
 * IApplicationInformation.
 */
using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.Models
{
    public class ApplicationInformation : IApplicationInformation
    {
        public Account Account
        {
            get;
            set;
        }

        public AppWorkMode Mode
        {
            get;
            set;
        }
    }
}
