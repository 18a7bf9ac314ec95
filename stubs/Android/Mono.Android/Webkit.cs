// Stand-in for Mono.Android (Android.Webkit): Android is a device; not available here.
// Only the payment web view's renderer uses these; nothing draws it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;

namespace Android.Webkit
{
	public enum ClientError
	{
		Timeout = -8,
	}

	public interface IWebResourceRequest : Android.Runtime.IJavaObject
	{
		IDictionary<string, string> RequestHeaders { get; }
		Android.Net.Uri Url { get; }
	}

	public class SslErrorHandler : Java.Lang.Object
	{
	}

	public class WebResourceResponse : Java.Lang.Object
	{
	}

	public class WebView : Android.Widget.FrameLayout
	{
		public WebView (Context context) : base (context) { }

		/// <summary>
		/// Nothing loads and the client is not kept, so no WebViewClient callback ever runs here,
		/// unlike Android.
		/// </summary>
		public void LoadUrl (string url, IDictionary<string, string> additionalHttpHeaders) { }
		public void SetWebViewClient (WebViewClient client) { }
		public void StopLoading () { }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
		public virtual void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl) { }
		public virtual void OnReceivedSslError (WebView view, SslErrorHandler handler, SslError error) { }
		public virtual WebResourceResponse ShouldInterceptRequest (WebView view, IWebResourceRequest request) => null;
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) => false;
	}
}
