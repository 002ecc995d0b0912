using System.Resources;

namespace Valbetra.Uvc.Rtdb.Properties
{
    /// <summary>
    /// Descriptions of the parameters, keyed by their names. None ship yet, so a lookup finds
    /// nothing and the database tab shows no description.
    /// </summary>
    public static class Resources
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("Valbetra.Uvc.Rtdb.Properties.Resources", typeof(Resources).Assembly);

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }
    }
}
