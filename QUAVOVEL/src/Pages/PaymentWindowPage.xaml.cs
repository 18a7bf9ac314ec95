/*
 * Hosts a payment flow in a web view and raises PaymentWindowFinished when the browser reaches one
 * of GMPaymentWebView.ExitPages. The constructor picks the web view type by platform and OS
 * version and wires its navigation events. OnAppearing sets up the view and loads the start page.
 * OnNavigating cancels navigation to an exit page and raises the event at once. OnNavigated raises
 * it after a 500 ms delay, but only when WillExit was not set first. Cancel and back both raise
 * tear-down on the view.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Views;
using QUAVOVEL.UI;
using static QUAVOVEL.Core.AppServiceAccessors;
using System.Threading.Tasks;

namespace QUAVOVEL.Pages
{
	public partial class PaymentWindowPage : ContentPage
	{
		GMPaymentWebView PaymentWebView;

		public PaymentWindowPage (bool showCancelItem = false)
		{
			InitializeComponent ();

			if (!showCancelItem)
				ToolbarItems.Clear ();

			if (Device.OS != TargetPlatform.iOS) {
				PaymentWebView = new GMPaymentWebView ();
			} else {
				if (PlatformHelper.GetOSVersion().StartsWith("7"))
					PaymentWebView = new GMPaymentWebView ();
				else
					PaymentWebView = new GMPaymentWKWebView ();
			}
			Content = PaymentWebView;

			PaymentWebView.Navigating += OnNavigating;
			PaymentWebView.NavigatingOverride += OnNavigating;
			PaymentWebView.Navigated += OnNavigated;
			PaymentWebView.NavigatedOverride += OnNavigated;
			PaymentWebView.NavigationError += OnNavigationError;

			NavigationPage.SetHasNavigationBar (this, true);
		}

		void CancelClicked (object sender, EventArgs args)
		{
			// Cancel passes EventArgsWithBool(true), while exit-page detection passes plain
			// EventArgs, so subscribers can tell the two apart by the argument type.
			if (PaymentWindowFinished != null) {			
				PaymentWindowFinished (this, new EventArgsWithBool (true));
			}		
		}

		private void OnNavigating( object sender, WebNavigatingEventArgs args )
		{
			GMLog.Log ("Navigating, args: {0}, {1}, {2}, {3}", args.Cancel, args.NavigationEvent, args.Source, args.Url);
			if (!String.IsNullOrEmpty (args.Url)) {
				// A relative or malformed URL makes the Uri constructor throw here.
				var uri = new Uri (args.Url);
				
				var isExitPage = false;
				foreach (Uri exitPage in GMPaymentWebView.ExitPages) {
					// Only host and path are compared, unescaped and case-insensitively, so
					// scheme, port and query are ignored. For example, a URL that differs from an
					// exit page only by its query still matches.
					if (Uri.Compare (exitPage, uri, UriComponents.Host | UriComponents.Path, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0) {
						isExitPage = true;
						GMLog.CP ("found an exit page");
						break;
					}
				}
				if (isExitPage) {
					// Cancelling keeps the web view from loading the exit page itself.
					args.Cancel = true;
					WillExit = true;
					IsBusy = false;

					if (this.PaymentWindowFinished != null) {
						this.PaymentWindowFinished (this, new EventArgs ());
					}
					return;
				}
			}
			// Any non-exit navigation, including one with an empty URL, marks the page busy until
			// OnNavigated or OnNavigationError clears it.
			IsBusy = true;
		}

		private bool WillExit = false;

		private async void OnNavigated( object sender, WebNavigatedEventArgs args )
		{
			GMLog.Log ("Navigated, args: {0}, {1}, {2}, {3}", args.NavigationEvent, args.Result, args.Source, args.Url);
			IsBusy = false;

			// The exit check is skipped once OnNavigating has found an exit page, so the
			// finished event is raised only once.
			if (!WillExit) {
				if (!String.IsNullOrEmpty (args.Url)) {
					var uri = new Uri (args.Url);

					var isExitPage = false;
					foreach (Uri exitPage in GMPaymentWebView.ExitPages) {
						if (Uri.Compare (exitPage, uri, UriComponents.Host | UriComponents.Path, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0) {
							isExitPage = true;
							GMLog.CP ("found an exit page");
							break;
						}
					}
					if (isExitPage) {
						await Task.Delay(500);
						IsBusy = false;

						if (this.PaymentWindowFinished != null) {
							this.PaymentWindowFinished (this, new EventArgs ());
						}
						return;
					}
				}
			}

			// The remembered request is cleared once the requested URL finishes loading or any
			// navigation does not succeed.
			if (args.Url == requestedURL || args.Result != WebNavigationResult.Success) {
				requestedURL = null;
			}
		}

		async void OnNavigationError (object sender, NavigationErrorEventArgs args)
		{
			GMLog.Log ("Navigation error: {0}, {1}, {2}", args.Url, args.ErrorTitle, args.ErrorMessage);
			IsBusy = false;

				// When no error message is supplied, a localized try-again text is shown instead.
				await DisplayAlert (args.ErrorTitle, args.ErrorMessage ?? LocalizationHelper.GetLocalizedString ("Error_TryAgain"), LocalizationHelper.GetLocalizedString ("OK"));
		}

		private void NavigateTo( string urlString )
		{
			requestedURL = urlString;
			PaymentWebView.Source = new UrlWebViewSource {
				Url = urlString
			};
		}

		// used to remember the requested URL so not to raise the request more than once while navigating
		private string requestedURL;

		public async void OnCancelClicked (object sender, EventArgs args)
		{
			// Tear-down is raised before the pop, matching the set-up raised in OnAppearing.
			PaymentWebView.RaiseTearDown ();
			await Navigation.PopAsync ();
		}

		protected override bool OnBackButtonPressed ()
		{
			PaymentWebView.RaiseTearDown ();
			return base.OnBackButtonPressed ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			PaymentWebView.RaiseSetUp ();

			if (Device.OS == TargetPlatform.WinPhone) {
				PlatformHelper.InvokeAfter (TimeSpan.FromMilliseconds (125), () => {
					ToolbarItems.Add (new ToolbarItem (" ", null, () => {}, ToolbarItemOrder.Primary, 0 ) );
					ToolbarItems.Clear ();
				}, true);
			}

			// This runs on every appearance, so returning to the page reloads the start page and
			// records it as requestedURL.
			NavigateTo (GMPaymentWebView.StartPage);
		}

		public event EventHandler PaymentWindowFinished;
	}
}
