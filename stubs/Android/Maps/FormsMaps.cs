// Stand-in for Xamarin.FormsMaps of Xamarin.Forms.Maps.Android: the map initialization call.
using global::Android.App;
using global::Android.OS;

namespace Xamarin
{
	public static class FormsMaps
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Activity activity, Bundle bundle)
		{
			IsInitialized = true;
		}
	}
}
