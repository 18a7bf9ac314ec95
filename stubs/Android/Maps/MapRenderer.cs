// Stand-in for Xamarin.Forms.Maps.Android.MapRenderer (Xamarin.Forms.Maps on Android, the 1.x shape 003 derives from).
// Nothing draws it; its GoogleMap only keeps the camera, markers and lines it is given.
using global::Android.Gms.Maps;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms.Maps.Android
{
	public class MapRenderer : ViewRenderer
	{
		readonly GoogleMap map = new GoogleMap();

		/// <summary>The map the screen shows (Host.Screen reads its markers).</summary>
		protected internal GoogleMap NativeMap
		{
			get { return map; }
		}
	}
}
