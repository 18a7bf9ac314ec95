// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android: Init sets up the platform services (Host.Platform)
// and registers the app's renderers and dependencies, as on the device.
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Context Context { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static void Init(Activity activity, Bundle bundle)
		{
			Context = activity;
			Host.Platform.Init();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
			IsInitialized = true;
		}
	}
}
