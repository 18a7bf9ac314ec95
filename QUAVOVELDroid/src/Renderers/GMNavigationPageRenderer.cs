/*
 * Exports a navigation renderer for the app's navigation page that logs element changes and page
 * pushes, then leaves all behaviour to the base renderer.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(QUAVOVEL.Pages.GMNavigationPage), typeof(QUAVOVEL.Droid.Renderers.GMNavigationPageRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  /// <summary>
  /// Navigation renderer that only adds logging for element changes and page pushes.
  /// </summary>
  public class GMNavigationPageRenderer : NavigationRenderer
  {
    protected override void OnElementChanged (ElementChangedEventArgs<NavigationPage> e)
    {
      GMLog.LogMethod (GetType (), "OnElementChanged");
      // Logging comes before the base call, so the entry is written even if base handling throws.
      base.OnElementChanged (e);
    }

    protected override Task<bool> OnPushAsync (Page view, bool animated)
    {
      GMLog.LogMethod (GetType (), "OnPushAsync");
      // The base task is returned unchanged, so callers get the platform push result.
      return base.OnPushAsync (view, animated);
    }
  }
}
