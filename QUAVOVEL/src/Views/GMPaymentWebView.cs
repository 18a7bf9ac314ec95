/*
 * WebView subclass that exposes navigation, setup, teardown and error notifications as events
 * fired only through its public Raise methods. RaiseNavigating lets subscribers cancel a
 * navigation and returns false when nobody listens. StartPage and ExitPages fix the payment page
 * address and its accepted and canceled end pages, and the constants name the token cookie and the
 * bearer authorization header.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Services;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Views
{
    /// <summary>
    /// Carries the failed URL plus a title and message for display; all three are set once in the
    /// constructor.
    /// </summary>
    public class NavigationErrorEventArgs:EventArgs
    {
        public string Url { get; private set; }
        public string ErrorTitle { get; private set; }
        public string ErrorMessage { get; private set; }

        public NavigationErrorEventArgs(string url, string title, string message)
        {
            ErrorTitle = title;
            ErrorMessage = message;
            Url = url;
        }
    }

    public class GMPaymentWebView : WebView
    {
        public event EventHandler<WebNavigatingEventArgs> NavigatingOverride;
        public event EventHandler<WebNavigatedEventArgs> NavigatedOverride;
        public event EventHandler<NavigationErrorEventArgs> NavigationError;
        public event EventHandler SetUp;
        public event EventHandler TearDown;

        /// <summary>
        /// Built once, when the type is first used, from the service URL at that moment; it must
        /// stay above ExitPages, since static initializers run in text order.
        /// </summary>
        public static string StartPage = GMBaseService.GetCurrentUrlString() + "/paymentView";

        public static readonly Uri[] ExitPages =
        {
            new Uri(StartPage + "/accepted"),
            new Uri(StartPage + "/canceled")
        };


        /// <summary>
        /// Returns true when a subscriber cancelled the navigation.
        /// </summary>
        public bool RaiseNavigating(WebNavigationEvent navEvent, string url)
        {
            if (NavigatingOverride != null)
            {
                var args = new WebNavigatingEventArgs(navEvent, Source, url);
                NavigatingOverride(this, args);
                // Cancel is read after every handler has run, so the last handler to set it
                // decides.
                return args.Cancel;
            }

            return false;
        }

        public void RaiseNavigated(WebNavigationEvent navEvent, string url, WebNavigationResult result)
        {
            if(NavigatedOverride != null)
            {
                NavigatedOverride(this, new WebNavigatedEventArgs(navEvent, Source, url, result));
            }
        }

        public void RaiseSetUp()
        {
            if (SetUp != null)
            {
                SetUp(this, new EventArgs());
            }
        }

        public void RaiseTearDown()
        {
            if (TearDown != null)
            {
                TearDown(this, new EventArgs());
            }
        }

        public void RaiseNavigationError(string url, string title, string message)
        {
            if (NavigationError != null)
            {
                NavigationError(this, new NavigationErrorEventArgs(url, title, message));
            }
        }

        /// <summary>
        /// AuthHeaderValueFormat takes the token as its {0} argument.
        /// </summary>
        public const string TokenCookieName = "token";
        public const string TokenCookieDomain = "https://api.payments.example";
        public const string AuthHeaderName = "Authorization";
        public const string AuthHeaderValueFormat = "Bearer {0}";
    }
}
