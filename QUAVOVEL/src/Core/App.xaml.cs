/*
 * Acts as the Xamarin.Forms application root. It owns the app-wide services and configuration,
 * tracks lifecycle state, and decides which page tree is on screen. SetUpUI picks the first screen
 * from the stored user: the registration splash, a signing-in page or a login page. ShowMainPage
 * later replaces the root with a master-detail map screen, and LogOut tears that down and returns
 * to the splash. NavigationProxy is reassigned each time the root changes, so pushes land on the
 * stack that is currently visible. CurrentUser is a lazily loaded static cache that setup and
 * logout clear, and the static helpers reach the running instance through Application.Current.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Pages;
using QUAVOVEL.Pages.Launch.Login;
using QUAVOVEL.Pages.Launch.Registration;
using System.Collections.Generic;
using System.Globalization;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using System.Linq;
using System.Reflection;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Storage;
using QUAVOVEL.Services;
using System.Threading.Tasks;

namespace QUAVOVEL.Core
{
    public partial class App : Application, IGMNavigationManager
    {
        /// <summary>
        /// Set only at the very end of SetUpUI, after its awaited push, so a call made before that
        /// point runs the setup again.
        /// </summary>
        bool isUISetUp = false;

        /// <summary>
        /// InitializeComponent loads the XAML resources, then CommonInit creates default services
        /// and configuration so both properties are non-null.
        /// </summary>
        public App()
        {
            InitializeComponent();
            CommonInit();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the CommonInit defaults are built first and
        /// then overwritten by these arguments; passing null leaves a property null, which makes
        /// GetAppService throw.
        /// </summary>
        public App(ApplicationServices services, ApplicationConfiguration config) : this()
        {
            AppServices = services;
            Config = config;
        }

        /// <summary>
        /// ApplicationServices is handed this App, so the services it creates can reach back into
        /// the application.
        /// </summary>
        protected void CommonInit()
        {
            AppServices = new ApplicationServices(this);
            Config = new ApplicationConfiguration();
        }
        public Action Terminate { get; set; }
        public CultureInfo Locale { get; set; }

        /// <summary>
        /// Null when Application.Current is unset or is not an App; Services and Configuration
        /// below dereference it without a check and then throw NullReferenceException.
        /// </summary>
        public static App CurrentInstance { get { return App.Current as App; } }

        #region App services
        /// <summary>
        /// Application's properties. The methods with "IsApp" prefix provide access to commonly used app properties
        /// </summary>
        public static bool IsAppRunning { 
            // Reads as false instead of throwing when no App exists, and the setter silently does
            // nothing in that case.
            get 
            {
                if (CurrentInstance == null) return false;
                return CurrentInstance.IsRunning; 
            } 
            set
            {
                if (CurrentInstance != null)
                {
                    CurrentInstance.IsRunning = value;
                }
            }
        }

        public ApplicationServices AppServices { get; private set; }
        public ApplicationConfiguration Config { get; private set; }

        public static ApplicationServices Services { get { return CurrentInstance.AppServices; } }
        public static ApplicationConfiguration Configuration { get { return CurrentInstance.Config; } }

        /// <summary>
        /// Finds a service by type through reflection: it enumerates the runtime properties of the
        /// ApplicationServices object and takes the first readable one whose declared type is
        /// exactly TService. A property declared as a subtype or an implementing class does not
        /// match. If none matches, the result is default, which is null for reference types. Both a
        /// missing App and missing services throw instead of returning default.
        /// </summary>
        public static TService GetAppService<TService>()
        {
            if (App.CurrentInstance == null) throw new NullReferenceException(@"Current app instance is null");
            if (App.CurrentInstance.AppServices == null) throw new NullReferenceException(@"Services for current app instance are null");
            var services = App.CurrentInstance.AppServices;
            var properties = services.GetType().GetRuntimeProperties();
            if (properties != null)
            {
                var service = properties.FirstOrDefault(p => p.PropertyType == typeof(TService) && p.CanRead);
                if (service != null)
                {
                    return (TService)service.GetValue(services);
                }
            }
            return default(TService);
        }
        #endregion

     
        
        #region App Core 
        
        #region Events
        /// <summary>
        /// The Native* events are raised only by the NativeApp* methods further down, which the
        /// platform layer calls; the XF* events are raised from OnSleep and OnResume.
        /// </summary>
        public event EventHandler NativeAppMinimized;
        public event EventHandler NativeAppRestored;
        public event EventHandler NativeAppNavigated;
        public event EventHandler NativeAppNavigatingAway;
        public event EventHandler XFAppMinimized;
        public event EventHandler XFAppRestored;

        #endregion

        /// <summary>
        /// True after OnStart, OnResume or SetActive, and false after OnSleep or SetInactive.
        /// </summary>
        public bool IsActive { get; private set; }

        protected override void OnStart ()
        {
            // Handle when your app starts
            GMLog.Log ("=== App launching, version {0}", Services.PlatformHelper.GetAppVersion ());
            GMLog.LogMethod (GetType (), "OnStart");

            base.OnStart ();
            IsActive = true;
        }

        /// <summary>
        /// Marks the app inactive first, clears the toast archive, and raises XFAppMinimized
        /// synchronously. The ApplicationMinimized notification is queued on the main thread, so
        /// its receivers get it after this method has returned.
        /// </summary>
        protected override void OnSleep ()
        {
            // Handle when your app sleeps
            this.IsActive = false;
            GMLog.LogMethod (GetType (), "OnSleep");

            base.OnSleep ();
            // Any exception from clearing the archive is swallowed so that the event and the
            // notification below are still delivered.
            try
            {
                Services.ToastNotificator.ClearArchive ();
            }
            catch (Exception)
            {
            }
            if (XFAppMinimized != null)
            {
                XFAppMinimized (this, new EventArgs ());
            }
            Device.BeginInvokeOnMainThread (() =>
            {
                Services.NotificationManager.Send<GMNotification> (new GMNotification (), "ApplicationMinimized");
            });
        }

        /// <summary>
        /// Mirrors OnSleep: it sets the active flag, raises XFAppRestored synchronously, and then
        /// queues the ApplicationRestored notification on the main thread.
        /// </summary>
        protected override void OnResume()
        {
            this.IsActive = true;

            // Handle when your app resumes
            GMLog.LogMethod(GetType(), "OnResume");

            base.OnResume();
            if (XFAppRestored != null)
            {
                XFAppRestored(this, new EventArgs());
            }
            Device.BeginInvokeOnMainThread (() =>
            {
                Services.NotificationManager.Send<GMNotification> (new GMNotification (), "ApplicationRestored");
            });
        }

        #endregion

        #region Navigation

        #region Events

        public event EventHandler NavigatedToMapPage;

        #endregion

        #region Native events handling
        public void NativeAppDidMinimize()
        {
            if (NativeAppMinimized != null)
            {
                NativeAppMinimized(this, new EventArgs());
            }
        }

        public void NativeAppDidRestore()
        {
            if (NativeAppRestored != null)
            {
                NativeAppRestored(this, new EventArgs());
            }
        }

        public void NativeAppWillNavigateAway()
        {
            if (NativeAppNavigatingAway != null)
            {
                NativeAppNavigatingAway(this, new EventArgs());
            }
        }

        public void NativeAppDidNavigate()
        {
            if (NativeAppNavigated != null)
            {
                NativeAppNavigated(this, new EventArgs());
            }
        }

        #endregion

        public void SetActive()
        {
            IsActive = true;
        }

        public void SetInactive()
        {
            IsActive = false;
        }

        /// <summary>
        /// INavigation of the current root; ShowSplashPage, ShowLoadingPage and ShowMainPage each
        /// replace it, and SetUpUI pushes the login page onto it.
        /// </summary>
        public INavigation NavigationProxy { get; private set; }

        /// <summary>
        /// When set, alerts appear on the top page of this page's navigation stack rather than on
        /// the caller's fallback page.
        /// </summary>
        public static GMBasePage ModalNavigationSource { get; set; }

        /// <summary>
        /// Uses the last entry of ModalNavigationSource's navigation stack if it is a ContentPage,
        /// otherwise the fallback; the result can still be null.
        /// </summary>
        private static ContentPage GetPageForAlert(ContentPage fallbackPage)
        {
            ContentPage alertPage = null;
            if (ModalNavigationSource != null) alertPage = ModalNavigationSource.Navigation.NavigationStack.LastOrDefault() as ContentPage;
            if (alertPage == null) alertPage = fallbackPage;
            return alertPage;
        }

        /// <summary>
        /// With otherButton, DisplayAlert uses it as the accept button and cancelButton as cancel;
        /// without it, only the cancel button is shown. If no page is found, an already completed
        /// task is returned so awaiting callers do not hang.
        /// </summary>
        public static Task GetAlertMessage(string title, string cancelButton, string message = null, string otherButton = null, ContentPage fallbackPage = null)
        {
            var alertPage = GetPageForAlert(fallbackPage);
            if (alertPage != null)
            {
                if (otherButton != null)
                {
                    return alertPage.DisplayAlert(title, message, otherButton, cancelButton);
                }
                else
                {
                    return alertPage.DisplayAlert(title, message, cancelButton);
                }
            }
            else
            {
                return Task.FromResult(0);
            }
        }

        /// <summary>
        /// Resolves to true when the yes button is chosen; it also resolves to false, without
        /// showing anything, when no page can host the alert.
        /// </summary>
        public static Task<bool> GetAlertMessageWithFeedback(string title, string yes, string no, string message = null, ContentPage fallbackPage = null)
        {
            var alertPage = GetPageForAlert(fallbackPage);
            if (alertPage != null)
            {
                return alertPage.DisplayAlert(title, message, yes, no);
            }
            else
            {
                return Task.FromResult(false);
            }
        }

        private Page MapPage { get; set; }

        public async void NavigateTo(Page page)
        {
            await Task.Delay(10);
        }


        /// <summary>
        /// Builds the map page inside a GMNavigationPage once and reuses it afterwards; LogOut
        /// clears MapPage so the next session gets a fresh one.
        /// </summary>
        public Page GetMainPage()
        {
            GMLog.LogMethod(GetType(), "GetMainPage");
            if (MapPage == null)
            {
                MapPage = new GMNavigationPage(new MapOrderPage());
            }

            return MapPage;
        }

    

        public static GMBasePage GetSigningInPage(GMLoginBehavior loginBehavior)
        {
            return new SigningInPage(loginBehavior);
        }

        /// <summary>
        /// Chooses the first screen from the stored user. A stored old-style login shows the splash
        /// and then pushes a signing-in page with auto-login flags. A stored user whose status is
        /// not NotValidated shows the splash and pushes the login page. In every other case the
        /// user is logged out, the badge is reset to 0 and the splash is shown.
        /// </summary>
        public async void SetUpUI()
        {
            if (isUISetUp) return;
            GMLog.LogMethod(GetType(), "SetUpUI");

            // Clearing the cache makes the next CurrentUser access reload the user from storage.
            currentUser = null;
            // On first run a stored user is logged out before the flag is persisted, so on first
            // launch only the else-branches below apply.
            if (!FirstRunComplete)
            {
                //reset user settings on first run
                if (CurrentUser.IsStored) CurrentUser.LogOut(false);
                FirstRunComplete = true;
            }
            if (CurrentUser.IsStored) //load from local and sign
            {
                if (CurrentUser.IsUsingOldLogin)
                {
                    ShowSplashPage(null);
                    // MainPage is at this point the navigation page that ShowSplashPage just
                    // created, so the signing-in page is pushed on top of the splash.
                    ShowLoadingPage(GMLoginBehavior.IsAutoLogin | GMLoginBehavior.IsOldLogin | GMLoginBehavior.SignInOnLoad, MainPage);
                }
                else if (CurrentUser.AuthorizationStatus != AuthorizationStatus.NotValidated)
                {
                    ShowSplashPage(null);
                    // NavigationProxy was just set by ShowSplashPage, so the login page is pushed,
                    // unanimated, over the splash.
                    await NavigationProxy.PushAsync(new LoginUserPage(), false);
                }
                else
                {
                    CurrentUser.LogOut(false);
                    Services.PlatformHelper.SetAppBadgeNumber (0);
                    ShowSplashPage(null);
                }
            }
            else
            {
                CurrentUser.LogOut(false);
                Services.PlatformHelper.SetAppBadgeNumber (0);
                ShowSplashPage(null);
            }
            isUISetUp = true;
        }

        /// <summary>
        /// Every root change goes through here so that it is logged.
        /// </summary>
        public void SetXFPage(Page page)
        {
            GMLog.Log("Setting current page: {0}", page);
            MainPage = page;
        }

        /// <summary>
        /// Inserts newPage below the current bottom of previousPage's stack and pops to root,
        /// leaving newPage as the only page; for example, [A,B,C] becomes [new,A,B,C] and then
        /// [new]. The stack must be non-empty, because First throws otherwise.
        /// </summary>
        public async Task SetPageAsRoot(GMBasePage newPage, GMBasePage previousPage)
        {
            var navigation = previousPage.Navigation;
            navigation.InsertPageBefore(newPage, navigation.NavigationStack.First());
            await navigation.PopToRootAsync(true);
        }

#region Navigation
        /// <summary>
        /// Ignores previousPage and always replaces the root with a fresh CreateUserPageStep1 in a
        /// navigation page; iOS uses GMNavigationPage with modal-style transitions. NavigationProxy
        /// is updated only after the root has been replaced.
        /// </summary>
        public void ShowSplashPage(GMBasePage previousPage)
        {
            var currentPage = new CreateUserPageStep1();
            Page pageWithNavigation = null;
            if (Device.OS == TargetPlatform.iOS)
            {
                pageWithNavigation = new GMNavigationPage(currentPage);
                ((GMNavigationPage)pageWithNavigation).UseModalDialogTransitions = true;
            }
            else
            {
                pageWithNavigation = new NavigationPage(currentPage);
            }
            SetXFPage (pageWithNavigation);

            this.NavigationProxy = MainPage.Navigation;
        }

        /// <summary>
        /// Unwraps one level only: a NavigationPage yields its visible page, and any other page is
        /// returned unchanged.
        /// </summary>
        private Page UnwrapNavigationPage(Page page)
        {
            if (page == null) return null;
            if (page is NavigationPage) return ((NavigationPage)page).CurrentPage;
            return page;
        }

        /// <summary>
        /// Unwraps one level only: a MasterDetailPage yields its Detail, and any other page is
        /// returned unchanged.
        /// </summary>
        private Page UnwrapMasterDetailPage(Page page)
        {
            if (page == null) return null;
            if (page is MasterDetailPage) return ((MasterDetailPage)page).Detail;
            return page;
        }

        /// <summary>
        /// Unwraps a master-detail root to its detail, then takes the top of the modal stack only
        /// when it holds more than one page, otherwise the top of the navigation stack. The chosen
        /// page is unwrapped once as master-detail and once as navigation page. The result is null
        /// when both stacks are empty or the detail has no Navigation.
        /// </summary>
        public Page GetCurrentPage()
        {
            if (MainPage == null) return null;
            Page currentPage = UnwrapMasterDetailPage(MainPage);
            Page currentSubpage = null;
            if (currentPage.Navigation != null)
            {
                if (currentPage.Navigation.ModalStack != null && currentPage.Navigation.ModalStack.Count > 1)
                {
                    var page = currentPage.Navigation.ModalStack.LastOrDefault();
                    page = UnwrapMasterDetailPage(page);
                    page = UnwrapNavigationPage(page);
                    currentSubpage = page;
                }
                else if (currentPage.Navigation.NavigationStack != null && currentPage.Navigation.NavigationStack.Count > 0)
                {
                    var page = currentPage.Navigation.NavigationStack.LastOrDefault();
                    page = UnwrapMasterDetailPage(page);
                    page = UnwrapNavigationPage(page);
                    currentSubpage = page;
                }
            }
            return currentSubpage;
        }

        /// <summary>
        /// Returns false when there is no current page, so the platform falls back to its default
        /// back handling.
        /// </summary>
        public bool SendBackButtonPressed()
        {
            var mainPage = GetCurrentPage();
            if (mainPage == null) return false;
            return mainPage.SendBackButtonPressed();
        }

        /// <summary>
        /// With a previous page, the signing-in page is pushed onto that page's stack and that
        /// navigation is adopted; otherwise it becomes the new root, wrapped by platform. Being
        /// async void, callers continue before the push finishes.
        /// </summary>
        public async void ShowLoadingPage(GMLoginBehavior behavior, Page previousPage)
        {
            var page = GetSigningInPage(behavior);
            if (previousPage != null)
            {
                await previousPage.Navigation.PushAsync(page, false);
                NavigationProxy = previousPage.Navigation;
            }
            else
            {
                switch (Device.OS)
                {
                    case TargetPlatform.iOS:
                        SetXFPage(new GMNavigationPage(page));
                        break;
                    default:
                        SetXFPage(new NavigationPage(page));
                        break;
                }
                NavigationProxy = MainPage.Navigation;
            }
        }
#endregion

#region Menu
        /// <summary>
        /// The bool argument is the menu's new IsPresented value.
        /// </summary>
        public event EventHandler<bool> MenuTrayToggled;


        /// <summary>
        /// The menu methods do nothing unless the root is a MasterDetailPage, which ShowMainPage
        /// sets up on every platform except WinPhone.
        /// </summary>
        public void HideMenuTray()
        {
            if (MainPage is MasterDetailPage)
            {
                (MainPage as MasterDetailPage).IsPresented = false;
            }
        }

        public void ShowMenuTray()
        {
            if (MainPage is MasterDetailPage)
            {
                (MainPage as MasterDetailPage).IsPresented = true;
            }
        }

        public void SetMenuItems(List<GMMenuItem> items)
        {
            if (MainPage is MasterDetailPage)
            {
                var menuPage = (MainPage as MasterDetailPage).Master as MapMenuPage;
                if (menuPage != null)
                {
                    menuPage.SetMenuItems(items);
                }
            }
        }

        public void RefreshMenuData()
        {
            if (MainPage is MasterDetailPage)
            {
                var detailPage = MainPage as MasterDetailPage;
                if (detailPage.Master is MapMenuPage)
                {
                    (detailPage.Master as MapMenuPage).UpdateUserProfileData(true);
                }
            }
        }

        /// <summary>
        /// Subscribed in ShowMainPage and removed in LogOut. Toggles are not reported while the
        /// menu page has pages on its modal stack. The handler reads its state from MainPage rather
        /// than from the sender.
        /// </summary>
        private void SideMenuToggled(object sender, EventArgs args)
        {
            if (sender is MasterDetailPage)
            {
                MasterDetailPage mdPage = MainPage as MasterDetailPage;
                Page masterPage = mdPage.Master;

                if (masterPage.Navigation != null && masterPage.Navigation.ModalStack != null && masterPage.Navigation.ModalStack.Count > 0)
                {
                    return;
                }
                if (MenuTrayToggled != null)
                {
                    MenuTrayToggled (sender, mdPage.IsPresented);
                }
            }
        }
#endregion

        /// <summary>
        /// Backing state for the static IsAppRunning property.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// Puts the cached map page behind a side menu with swipe gestures disabled and makes it
        /// the root, then tears down the old stack. Every GMBasePage on the old stack is torn down,
        /// and every page except a SigningInPage is removed, top first. ToList takes a snapshot, so
        /// removing pages does not change the sequence being enumerated. NavigationProxy then
        /// points at the detail's navigation. Push registration and toasts start only for a
        /// logged-in user.
        /// </summary>
        public async Task ShowMainPage(GMBasePage previousPage)
        {
            var mainPage = GetMainPage();
            INavigation previousNavigation = null;
            if (previousPage != null)
            {
                previousNavigation = previousPage.Navigation;
                previousPage.ClearNavigationStackIfNeeded(null);
            }
            if (Device.OS != TargetPlatform.WinPhone)
            {
                MasterDetailPage mdPage = new MasterDetailPage()
                {
                    Master = new MapMenuPage(),
                    MasterBehavior = MasterBehavior.Default,
                    Detail = mainPage
                };
                mdPage.IsGestureEnabled = false;
                mdPage.IsPresentedChanged += SideMenuToggled;
                SetXFPage(mdPage);
            
                if (previousNavigation != null && previousNavigation.NavigationStack != null && previousNavigation.NavigationStack.Count > 0)
                {
                    foreach(var page in previousNavigation.NavigationStack.OfType<GMBasePage>())
                    {
                        page.TearDown();
                    }
                    if (Device.OS != TargetPlatform.WinPhone)
                    {
                        foreach(var page in previousNavigation.NavigationStack.Where(p => !(p is SigningInPage)).Reverse().ToList())
                        {
                            previousNavigation.RemovePage(page);
                        }
                    }
                }
                NavigationProxy = mdPage.Detail.Navigation;
            }
            else
            {
                // On WinPhone there is no side menu, so the map page itself becomes the root.
                SetXFPage(mainPage);
                NavigationProxy = MainPage.Navigation;
            }
            if (CurrentUser != null && CurrentUser.IsLoggedIn)
            {
                Services.PlatformHelper.RegisterForPushNotifications ();
                Services.ToastNotificator.Prepare ();
            }

            if (NavigatedToMapPage != null)
            {
                NavigatedToMapPage(this, new EventArgs());
            }
        }

        /// <summary>
        /// Unregisters push notifications and runs the map page's logout hook. It then detaches the
        /// menu toggle handler so the discarded master-detail no longer raises MenuTrayToggled.
        /// After that it stops the check-in timer, logs the user out, and clears the cached user
        /// and map page so the next login starts from fresh state.
        /// </summary>
        public async Task LogOut(GMBasePage previousPage)
        {
            Services.PlatformHelper.UnregisterPushNotifications ();
            if (previousPage is MapOrderPage)
            {
                ((MapOrderPage)previousPage).OnBeforeLogOut();
            }

            if (MainPage is MasterDetailPage)
            {
                ((MasterDetailPage)MainPage).IsPresentedChanged -= SideMenuToggled;
            }
            Services.UserDataService.StopCheckInTimer ();
            CurrentUser.LogOut(true);

            currentUser = null;
            MapPage = null;
            Action logoutAction = () => {
                ShowSplashPage(null); 
            };

            // Android hands the splash change to PlatformHelper.InvokeAfter with a 300 ms delay;
            // other platforms switch immediately. LoggedOut is raised right after that call in
            // both cases.
            if (Device.OS != TargetPlatform.Android)
            {
                logoutAction();
            }
            else
            {
                Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300.0), logoutAction);
            }

            if (LoggedOut != null)
            {
                LoggedOut(this, new EventArgs());
            }
        }

        public event EventHandler LoggedOut;
#endregion


        #region Data
        /// <summary>
        /// Never returns null. After setup or logout reset the cache, the next access creates a
        /// GMUser and loads it from storage.
        /// </summary>
        public static GMUser CurrentUser
        {
            get
            {
                if (currentUser == null)
                {
                    currentUser = new GMUser();
                    currentUser.Load();
                }
                return currentUser;
            }
        }

        private static GMUser currentUser;

        #endregion

        #region Private
        /// <summary>
        /// Does nothing for a null device ID. An explicit token authenticates the request, and in
        /// that case the cleared IDs are not saved. Without a token the service is built with no
        /// token function, and the user is saved after the IDs are cleared. The IDs are cleared
        /// whenever the call returns, whatever it returned. Errors are reported and logged, not
        /// rethrown, and being async void, callers cannot await completion.
        /// </summary>
        private static async void UnregisterDevice(string deviceID, string authToken = null)
        {
            if (deviceID == null) return;
            try
            {
                Func<string> authTokenFunc = null;
                if (authToken != null)
                {
                    authTokenFunc = () => authToken;
                }
                GMDevicesService devicesService = new GMDevicesService(authTokenFunc);
                var isSucceeded = await devicesService.UnregisterDevice(deviceID);
                CurrentUser.DeviceID = null;
                CurrentUser.StoredDeviceToken = null;
                if (authToken == null) CurrentUser.Save(false);
                GMLog.Log("Unregistered device with ID {0}", deviceID);
            }
            catch (Exception e)
            {
                InsightsHelper.ReportException(e);
                GMLog.Log("Unable to unregister device with ID {0}", deviceID);
                GMLog.Log("Exception: {0}", e);
            }
        }

        /// <summary>
        /// Sends the current push token together with the previously stored token and device ID. A
        /// non-empty returned ID is stored, the current token is marked as stored, and the user is
        /// saved. A null or empty reply leaves the stored values unchanged, and exceptions are
        /// reported and logged.
        /// </summary>
        private static async void SendPushToken()
        {
            try
            {
                GMDevicesService devicesService = new GMDevicesService(null);
                var deviceID = await devicesService.SendPushToken(CurrentUser.PushToken, CurrentUser.StoredDeviceToken, CurrentUser.DeviceID);
                if (!string.IsNullOrEmpty(deviceID))
                {
                    CurrentUser.DeviceID = deviceID;
                    CurrentUser.StoredDeviceToken = CurrentUser.PushToken;
                    CurrentUser.Save(false);
                }
                GMLog.Log("Received device id {0} for push token {1}", CurrentUser.DeviceID, CurrentUser.PushToken);
            }
            catch (Exception e)
            {
                InsightsHelper.ReportException(e);
                GMLog.Log("Unable to send push token, {0}", CurrentUser.PushToken);
                GMLog.Log("Exception: {0}", e);
            }
        }

        const string FirstRunKey = "firstRun";
        /// <summary>
        /// Only the presence of the "firstRun" key matters: setting true stores the key under
        /// itself, and false deletes it. The storage manager is resolved through DependencyService
        /// on every access, so a platform implementation must be registered.
        /// </summary>
        public bool FirstRunComplete
        {
            get
            {
                var storageManager = DependencyService.Get<IGMStorageManager>();
                return storageManager.GetValueForKey(FirstRunKey) != null;
            }
            set
            {
                var storageManager = DependencyService.Get<IGMStorageManager>();
                if (value)
                {
                    storageManager.SetValueForKey(FirstRunKey, FirstRunKey);
                }
                else
                {
                    storageManager.DeleteValueForKey(FirstRunKey);
                }
            }
        }
        #endregion
    }
}
