// Stand-in for Mono.Android (Android.Locations): Android is a device; not available here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location (string provider) { }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		/// <summary>Great-circle distance in metres (mean earth radius).</summary>
		public float DistanceTo (Location dest)
		{
			const double R = 6371008.8;
			double rad = Math.PI / 180;
			double dLat = (dest.Latitude - Latitude) * rad, dLng = (dest.Longitude - Longitude) * rad;
			double a = Math.Sin (dLat / 2) * Math.Sin (dLat / 2) + Math.Cos (Latitude * rad) * Math.Cos (dest.Latitude * rad) * Math.Sin (dLng / 2) * Math.Sin (dLng / 2);
			return (float) (2 * R * Math.Atan2 (Math.Sqrt (a), Math.Sqrt (1 - a)));
		}
	}

	public class Address : Java.Lang.Object
	{
		public string CountryCode { get; set; }
	}

	public sealed class Geocoder : Java.Lang.Object
	{
		public Geocoder (Android.Content.Context context) { }

		/// <summary>This phone has no geocoding service (Geocoder.isPresent() is false), so no address is found.</summary>
		public Task<IList<Address>> GetFromLocationAsync (double latitude, double longitude, int maxResults)
			=> Task.FromResult<IList<Address>> (new List<Address> ());
	}
}
