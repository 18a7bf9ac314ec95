/*
 * Renders the payment web view on Android and sends the current user's bearer token with its page
 * loads. When the source changes, the renderer loads the URL with an Authorization header. Its web
 * view client repeats this for link navigations that share the source's scheme, host and port, and
 * reports page start, finish and errors back to the Forms element as navigation events.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net.Http;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using QUAVOVEL;
using QUAVOVEL.Droid;
using QUAVOVEL.Droid.Renderers;
using QUAVOVEL.Utils;
using QUAVOVEL.Views;
using System.Collections.Generic;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMPaymentWebView), typeof(QUAVOVEL.Droid.Renderers.GMPaymentWebViewRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    // Custom web view client for GMPaymentWebView - authorization header support
    internal class GMPaymentWebViewClient : WebViewClient
    {
        GMPaymentWebView formsElement;

        public GMPaymentWebViewClient(GMPaymentWebView element) : base()
        {
            formsElement = element;
        }

        public override WebResourceResponse ShouldInterceptRequest(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            string url = null;
            if (formsElement.Source is UrlWebViewSource)
            {
                url = (formsElement.Source as UrlWebViewSource).Url.ToString();
            }

            var isApiCall = request.Url.ToString() == url;
            var hasAuthzHeader = isApiCall && request.RequestHeaders.ContainsKey("Authorization");
            return base.ShouldInterceptRequest(view, request);
        }

        /// <summary>
        /// Leaves navigations to other origins to the WebView, which loads them without the header.
        /// Same-origin ones are reloaded here with the token, and returning true stops the default
        /// load.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            if (!IsSourceOrigin(url))
            {
                return false;
            }
            // The token is read at each navigation, so the current value is sent.
            var token = QUAVOVEL.Core.App.CurrentUser.AuthToken.Token;
            view.LoadUrl(url, new Dictionary<string, string> { { "Authorization", string.Format("Bearer {0}", token) } });
            return true;
        }

        /// <summary>
        /// Same origin means equal scheme and host, both compared without regard to case, and an
        /// equal port. It is false when the source is not a URL or either string is not an absolute
        /// URI.
        /// </summary>
        private bool IsSourceOrigin(string url)
        {
            var source = formsElement.Source as UrlWebViewSource;
            Uri target, origin;
            return source != null && source.Url != null
                && Uri.TryCreate(url, UriKind.Absolute, out target)
                && Uri.TryCreate(source.Url.ToString(), UriKind.Absolute, out origin)
                && string.Equals(target.Scheme, origin.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(target.Host, origin.Host, StringComparison.OrdinalIgnoreCase)
                && target.Port == origin.Port;
        }

        public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            // Each page start is reported as a new-page navigation.
            formsElement.RaiseNavigating(WebNavigationEvent.NewPage, url);
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Each finished page is reported as a successful navigation.
            formsElement.RaiseNavigated(WebNavigationEvent.NewPage, url, WebNavigationResult.Success);
        }

        public override void OnReceivedError(Android.Webkit.WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError(view, errorCode, description, failingUrl);

            // A timeout error becomes a timeout result; every other client error becomes a
            // failure.
            var result = WebNavigationResult.Failure;
            // Connection timeout is reported as a timeout result
            if (errorCode == ClientError.Timeout)
            {
                result = WebNavigationResult.Timeout;
            }
            formsElement.RaiseNavigated(WebNavigationEvent.NewPage, failingUrl, result);
        }

        /// <summary>
        /// SSL errors are left to the base client's handling.
        /// </summary>
        public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            base.OnReceivedSslError(view, handler, error);
        }
    }

    // Web view renderer that loads the payment page with the user's authorization header
    public class GMPaymentWebViewRenderer : WebViewRenderer
    {
        private GMPaymentWebView formsElement;

        private Android.Webkit.WebView nativeElement;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Setup runs only for the first element; when an old element is being replaced, it
            // returns early.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            formsElement = Element as GMPaymentWebView;
            formsElement.SetUp += SetUp;
            formsElement.TearDown += TearDown;

            nativeElement = Control;
            // Replaces the default client, so navigation events and headers go through the payment
            // client.
            nativeElement.SetWebViewClient(new GMPaymentWebViewClient(formsElement));
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only URL sources are reloaded here; the token is read at each change.
            if (e.PropertyName == Xamarin.Forms.WebView.SourceProperty.PropertyName && formsElement.Source is UrlWebViewSource)
            {
                var source = formsElement.Source as UrlWebViewSource;
                var token = QUAVOVEL.Core.App.CurrentUser.AuthToken.Token;
                // Stops the current load first, so the page that was loading does not finish over
                // the new one.
                nativeElement.StopLoading();
                nativeElement.LoadUrl(source.Url.ToString(), new Dictionary<string, string> { { "Authorization", string.Format("Bearer {0}", token) } });
            }
        }

        protected override void Dispose(bool disposing)
        {
            formsElement.SetUp -= SetUp;
            formsElement.TearDown -= TearDown;
            base.Dispose(disposing);
        }

        private void SetUp(object sender, EventArgs args)
        {
        }

        private void TearDown(object sender, EventArgs args)
        {
        }
    }
}
