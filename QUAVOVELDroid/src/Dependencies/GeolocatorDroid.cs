using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Location;
using QUAVOVEL.Services;
using Xamarin.Forms;

[assembly: Dependency (typeof (GeolocatorDroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	/// <summary>
	/// Position from the GPS provider: the last known fix, or else the first new one. Addresses come
	/// from the app's geo service.
	/// </summary>
	public class GeolocatorDroid : IGeolocator
	{
		/// <summary>
		/// The timeout is in milliseconds; the result is null when no fix arrives in time.
		/// </summary>
		public async Task<GMPosition> GetPositionAsync (int timeout, CancellationToken token)
		{
			var manager = Android.App.Application.Context.GetSystemService (Context.LocationService) as LocationManager;
			if (manager == null) {
				return null;
			}

			var fix = manager.GetLastKnownLocation (LocationManager.GpsProvider);
			if (fix == null) {
				var listener = new FixListener ();
				manager.RequestLocationUpdates (LocationManager.GpsProvider, 0, 0, listener);
				try {
					await Task.WhenAny (listener.Fix.Task, Task.Delay (timeout, token));
				} finally {
					manager.RemoveUpdates (listener);
				}
				token.ThrowIfCancellationRequested ();
				fix = listener.Fix.Task.IsCompleted ? listener.Fix.Task.Result : null;
			}

			return fix == null ? null : new GMPosition (fix.Latitude, fix.Longitude);
		}

		public Task<GMAddress> ReverseGeocode (GMPosition position)
		{
			return new GMGeoService ().GetDataForPosition (position, CancellationToken.None);
		}

		class FixListener : Java.Lang.Object, ILocationListener
		{
			public readonly TaskCompletionSource<Android.Locations.Location> Fix = new TaskCompletionSource<Android.Locations.Location> ();

			public void OnLocationChanged (Android.Locations.Location location)
			{
				Fix.TrySetResult (location);
			}
		}
	}
}
