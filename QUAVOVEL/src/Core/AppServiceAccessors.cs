using QUAVOVEL.Dependencies;
using QUAVOVEL.Notifications;
using QUAVOVEL.Search;

namespace QUAVOVEL.Core
{
    /// <summary>
    /// The app's services by their bare names, for files with "using static QUAVOVEL.Core.AppServiceAccessors;".
    /// </summary>
    public static class AppServiceAccessors
    {
        public static IGMPlatformHelper PlatformHelper { get { return App.Services.PlatformHelper; } }
        public static GMNotificationManager NotificationManager { get { return App.Services.NotificationManager; } }
        public static GMSearchManager SearchManager { get { return App.Services.SearchManager; } }
    }
}
