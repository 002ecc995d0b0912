using Unity;

namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// The one container of the process, through which the parts find each other.
    /// </summary>
    public static class InstanceManager
    {
        private static readonly UnityContainer container = new UnityContainer();

        public static UnityContainer Container
        {
            get { return container; }
        }
    }
}
