/*
 * Wraps a platform Facebook client resolved from the dependency service and forwards profile,
 * token refresh, logout, share and login-URI calls to it. The constructor hands the client the
 * current user's stored token, so App.CurrentUser must be set before a manager is created. The
 * manager can subscribe to a "FacebookLoggedInOutsideApp" notification and turns it into
 * SocialManager's AuthorizationError event. The finalizer removes the subscription only when it
 * was made through SubscribeToNotifications.
 */
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Social
{
    public partial class FacebookManager : SocialManager, IGMNotificationSubscriber
    {
        /// <summary>
        /// The type's full name, so every instance reports the same subscriber name.
        /// </summary>
        public static readonly string SubscriberKey = (typeof(FacebookManager)).ToString();
        public string SubscriberName { get { return SubscriberKey; } }

        /// <summary>
        /// Set only by SubscribeToNotifications. Calling SetUpSubscriptions directly leaves it
        /// false, and the finalizer then skips teardown.
        /// </summary>
        private bool subscribedToNotifications = false;

        /// <summary>
        /// Facebook permission scopes requested at login.
        /// </summary>
        public static string[] RequiredPermissions = new string[] { "public_profile", "email" };

        private IFacebookClient Client;

        public void TearDownSubscriptions()
        {
            App.Services.NotificationManager.UnsubscribeAll(this);
            this.subscribedToNotifications = false;
        }
        
        public FacebookManager()
        {
            this.Client = DependencyService.Get<IFacebookClient>();
            Client.SetAccessToken(App.CurrentUser.FacebookToken);
        }

        public void SetAccessToken(string token)
        {
            this.Client.SetAccessToken(token);
        }

        public void SetUpSubscriptions()
        {
            App.Services.NotificationManager.Subscribe<GMNotification>(this, "FacebookLoggedInOutsideApp", OnFacebookLoggedInOutsideAppNotificationReceived);
        }

        public void SubscribeToNotifications()
        {
            this.SetUpSubscriptions();
            this.subscribedToNotifications = true;
        }
        private async void OnFacebookLoggedInOutsideAppNotificationReceived(GMNotification _)
        {
            // The handler returns to the sender at this await, and the failure event is raised
            // after the delay.
            await Task.Delay(10);
            string userId = string.Empty;
            string errorMessage = string.Empty;
            // A string payload is the error message alone. A pair is the user ID and the message.
            // Any other payload leaves both empty.
            if (_.UserInfo is string)
            {
                errorMessage = _.UserInfo as string;
            }
            else if (_.UserInfo is Tuple<string, string>)
            {
                Tuple<string, string> info = _.UserInfo as Tuple<string, string>;
                userId = info.Item1;
                errorMessage = info.Item2;
            }

            this.OnAuthorizationFailure(null, userId, errorMessage);
        }

        public void UnsubscribeNotifications()
        {
            this.TearDownSubscriptions();
        }

        /// <summary>
        /// Exceptions are swallowed because an exception escaping a finalizer would end the
        /// process.
        /// </summary>
        ~FacebookManager()
        {
            if (!this.subscribedToNotifications)
            {
                return;
            }

            try
            {
                this.TearDownSubscriptions();
            }
            catch (Exception)
            {
            }
        }
        

        public void BeginGetFBProfile(Action<FacebookResult<GMUserProfile>> callback)
        {
            this.Client.BeginGetFBProfile(callback);
        }

        public void BeginRefreshToken(Action<bool> callback)
        {
            this.Client.BeginRefreshToken(callback);
        }

        public void LogOut()
        {
            this.Client.LogOut();
        }

        public void BeginShare(string content, Uri link)
        {
            this.Client.BeginShare(content, link);
        }

        public Uri GetLoginUri()
        {
            return this.Client.GetLoginUri();
        }

        public class FacebookResult<TResultObject>
        {
            public bool Success { get; set; }
            public string AccessToken { get; set; }

            public string Error { get; set; }

            public string ErrorTitle { get; set; }
            public string ErrorMessage { get; set; }
            public string ErrorCode { get; set; }
            public string ErrorDescription { get; set; }
            public string ErrorReason { get; set; }

            public TResultObject ResultObject { get; set; }

            /// <summary>
            /// Sets only Success and ResultObject. AccessToken and the error fields stay null.
            /// </summary>
            public static FacebookResult<TResultObject> CreateSuccessResult(TResultObject resultObject)
            {
                return new FacebookResult<TResultObject> { Success = true, ResultObject = resultObject };
            }
        }
    }
}
