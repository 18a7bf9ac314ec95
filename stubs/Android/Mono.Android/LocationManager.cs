// Stand-in for Mono.Android (Android.Locations.LocationManager): the phone's GPS. A fix is what the
// Launcher's "gps <lat> <lng>" set (Host.Screen.Location); listeners hear each new one.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Locations
{
	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged (Location location);
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";

		static readonly List<ILocationListener> listeners = new List<ILocationListener> ();

		static LocationManager ()
		{
			Host.Screen.LocationChanged += (lat, lng) => {
				var fix = new Location (GpsProvider) { Latitude = lat, Longitude = lng };
				ILocationListener[] all;
				lock (listeners) all = listeners.ToArray ();
				foreach (var listener in all)
					Host.MainLoop.Post (() => listener.OnLocationChanged (fix));
			};
		}

		public Location GetLastKnownLocation (string provider)
		{
			var fix = Host.Screen.Location;
			return fix == null ? null : new Location (provider) { Latitude = fix.Value.Latitude, Longitude = fix.Value.Longitude };
		}

		/// <summary>
		/// provider, minTime and minDistance are ignored, so every listener hears every fix the
		/// host sets, where Android throttles updates by time and distance.
		/// </summary>
		public void RequestLocationUpdates (string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners) listeners.Add (listener);
		}

		public void RemoveUpdates (ILocationListener listener)
		{
			lock (listeners) listeners.Remove (listener);
		}
	}
}
