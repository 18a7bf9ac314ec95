using Android.Gms.Maps.Model;

namespace QUAVOVEL.Droid.Dependencies
{
	public static class LatLngBoundsExtensions
	{
		/// <summary>
		/// The latitude and longitude extent of the bounds, as GMPlatformHelperDroid.SpanForBounds.
		/// </summary>
		public static LatLng SpanForBounds (this LatLngBounds bounds)
		{
			return GMPlatformHelperDroid.SpanForBounds (bounds);
		}
	}
}
