/*
 * App-wide UI values and flags. Payment state is read live from App.Configuration, which the
 * account service switches at sign-in. The Google attribution image is chosen by the current theme
 * on each access. PreventBackButtonActionValue is a writable static field, so its value is shared
 * and can change at run time.
 */
using Xamarin.Forms;
using QUAVOVEL.Resources;
using QUAVOVEL.Core;
using QUAVOVEL.Services;
using QUAVOVEL.Models;
namespace QUAVOVEL.UI
{
	public static class Constants
	{
		public const string PasswordMask = "●";
		public const string BackspaceSymbol = "⌫";

		public static readonly Color ReferenceColor = Color.Fuchsia;

		public static bool PaymentsEnabled
		{
			get{ 
				return App.Configuration.PaymentsEnabled;
			}
		}

		public static bool PaymentsDisabled
		{
			get{ 
				return !PaymentsEnabled;
			}
		}

		public static readonly bool IsDebug = false;

		public static string AppTitle {
			get {
				return ResourceHelper.GetStaticResource<string> ("AppTitle");
			}
		}

		public static bool IsCompanyApp{
			get{
				return ApplicationConfiguration.IsCompanyApp;
			}
		}


		public static ImageSource GoogleAttributionSource
		{
			get {
				var path = string.Empty;
				if (App.Services.PlatformHelper.IsUsingLightTheme ()) {
					path = ResourceHelper.GetStaticResource<string> ("GoogleAttributionImageSource");
				} else {
					path = ResourceHelper.GetStaticResource<string> ("GoogleAttributionImageSourceDarkTheme");
				}
				return ImageSource.FromFile (path);
			}
		}


		public static bool PreventBackButtonActionValue = true;
	}
}
