/*
 * Gives app-wide access to shared helpers and services, each kept on the ApplicationServices
 * instance and built the first time its property is read. The platform helper and media picker
 * come from Xamarin.Forms DependencyService, so their platform implementations are found at run
 * time. The other managers and services are made directly with their constructors. Only the
 * navigation manager is set up front, from the App passed to the constructor.
 */
using Xamarin.Forms;

using QUAVOVEL.Dependencies;
using QUAVOVEL.Location;
using QUAVOVEL.Media;
using QUAVOVEL.Notifications;
using QUAVOVEL.Search;
using QUAVOVEL.Models;
using QUAVOVEL.Core.Services;

namespace QUAVOVEL.Core
{
    public class ApplicationServices
    {
        #region Private members

        /// <summary>
        /// Cached platform helper, null until PlatformHelper is first read; the other private
        /// fields follow the same rule for their properties.
        /// </summary>
        private IGMPlatformHelper platformHelper;
        
        private IGMMediaPicker mediaPicker;
        
        private GMLocationManager locationManager;
        
        private GMSearchManager searchManager;
        
        private GMNotificationManager notificationManager;
        
        private GMToastNotificator toastNotificator;
        
        private GMPushService pushService;

        private UserDataService userDataService;

        #endregion

        #region Public properties

        public IGMNavigationManager NavigationManager { get; private set; }

        /// <summary>
        /// Gets get platform helper.
        /// </summary>
        /// <value>
        /// The get platform helper.
        /// </value>
        public IGMPlatformHelper PlatformHelper
        {
            get
            {
                if (platformHelper == null)
                {
                    // DependencyService.Get returns the implementation registered for the
                    // interface, or null if there is none; in that case the field stays null and
                    // the next read tries again.
                    platformHelper = DependencyService.Get<IGMPlatformHelper>();
                }
                return platformHelper;
            }
        }

        public IGMMediaPicker MediaPicker
        {
            get
            {
                if (mediaPicker == null)
                {
                    mediaPicker = DependencyService.Get<IGMMediaPicker>();
                }
                return mediaPicker;
            }
        }

        public GMLocationManager LocationManager
        {
            get
            {
                if (locationManager == null)
                {
                    // Made with new rather than resolved, so each ApplicationServices instance
                    // owns its own location manager, and later reads return that same object.
                    locationManager = new GMLocationManager();
                }
				return locationManager;
            }
        }

        public GMSearchManager SearchManager
        {
            get
            {
                if (searchManager == null)
                {
                    searchManager = new GMSearchManager();
                }
                return searchManager;
            }
        }

        public GMNotificationManager NotificationManager
        {
            get
            {
                if (notificationManager == null)
                {
                    notificationManager = new GMNotificationManager();
                }
                return notificationManager;
            }
        }

        public GMToastNotificator ToastNotificator
        {
            get
            {
                if (toastNotificator == null)
                {
                    toastNotificator = new GMToastNotificator();
                }
                return toastNotificator;
            }
        }

        public GMPushService PushService
        {
            get
            {
                if (pushService == null)
                {
                    pushService = new GMPushService();
                }     
                return pushService;
            }
        }

        public UserDataService UserDataService
        {
            get
            {
                if (userDataService == null)
                {
                    userDataService = new UserDataService();
                }
                return userDataService;
            }
        }

        #endregion

        /// <summary>
        /// Takes the App because it also acts as the navigation manager.
        /// </summary>
        public ApplicationServices(App application)
        {
            // Compiles only because App implements IGMNavigationManager, so navigation calls go to
            // the application object itself.
            this.NavigationManager = application;
        }
    }
}
