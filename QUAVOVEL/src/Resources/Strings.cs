using System.Resources;

namespace QUAVOVEL.Resources
{
    /// <summary>
    /// The app's texts (Strings.resx, embedded as QUAVOVEL.Resources.Strings.resources).
    /// </summary>
    public static class Strings
    {
        static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new ResourceManager("QUAVOVEL.Resources.Strings", typeof(Strings).Assembly)); }
        }
    }
}
