/*
 * Extension methods on a Xamarin.Forms Page wrap stack, modal and pop-to-root navigation. Forward
 * and back navigation first check a private guard and silently do nothing when it refuses. Forward
 * is refused when a page of the same runtime type is already anywhere on the stack. Back pops only
 * when the calling page's type matches the top page. Pop-to-root reports any exception and then
 * retries through the app's navigation proxy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.UI;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
	public static class AppNavigationExtensions
	{
		static bool CanNavigateForward (Page page, Page newPage)
		{
			if (page != null && newPage != null && page.Navigation != null) {
				if (page.Navigation.NavigationStack != null && page.Navigation.NavigationStack.Count > 0) {
					// Types are compared, not instances, so a fresh instance of a page class
					// already on the stack is never pushed.
					for (int i = page.Navigation.NavigationStack.Count - 1; i >= 0; i--) {
						if (page.Navigation.NavigationStack [i].GetType () == newPage.GetType ()) {
							// This page is already being shown so we don't want to push another onto the stack
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}

		static bool CanNavigateBack (Page page)
		{
			if (page == null || page.Navigation == null || page.Navigation.NavigationStack == null || page.Navigation.NavigationStack.Count == 0) {
				// There are no pages on which to go back to
				return false;
			}

			var lastPage = page.Navigation.NavigationStack.LastOrDefault ();
			if (lastPage != null) {
				// A page whose type differs from the top of the stack cannot pop, so a page that
				// is no longer on top cannot pop the page above it.
				return lastPage.GetType () == page.GetType ();
			}
			return false;
		}

		public static async Task NavigateForwardAsync (this Page page, Page newPage, bool animated = true)
		{
			if (CanNavigateForward (page, newPage)) {
				await page.Navigation.PushAsync (newPage, animated);
			}
		}

		public static async Task NavigateBackAsync (this Page page, bool animated = true)
		{
			if (CanNavigateBack (page)) {
				page = await page.Navigation.PopAsync (animated);
			}
		}

		public static void CleanUpToolbarItems (this Page page)
		{
			page.ToolbarItems.Clear ();
		}

		public static async Task PresentAsync (this Page page, Page newPage, bool animated = true)
		{
			await page.Navigation.PushModalAsync (newPage, animated);
		}

		public static async Task DismissAsync (this Page page, bool animated = true)
		{
			await page.Navigation.PopModalAsync (animated);
		}

		public static async Task NavigateToRootAsync(this Page page, bool animated = true)
		{
			bool success = false;
			try
			{
				await page.Navigation.PopToRootAsync(animated);
				success = true;
			}
			catch (Exception exception)
			{
				GMLog.Log("Unable to pop to root: {0}", exception);
				// Attaches the page's description to the exception before it is reported, so the
				// report shows which page failed.
				Utils.Utilities.AddDiagnosticData(exception, string.Format("page trying to get back to root: {0}", page.ToString()));
				Utils.InsightsHelper.ReportException(exception, true);
			}

			// The fallback runs only when the first pop threw; if it fails too, the error is
			// logged and reported and nothing is rethrown.
			if (!success)
			{
				try
				{
					await App.CurrentInstance.NavigationProxy.PopToRootAsync(animated);
					success = true;
				}
				catch (Exception exception)
				{
					GMLog.Log ("backup pop to root failed: {0}", exception);
					Utils.InsightsHelper.ReportException(exception, true);
				}
			}
		}
	}
}
