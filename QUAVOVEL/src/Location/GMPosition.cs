using System;
using System.Globalization;

namespace QUAVOVEL.Location
{
	/// <summary>
	/// A geographic position in degrees. Two positions are equal when their coordinates are.
	/// </summary>
	public class GMPosition : IEquatable<GMPosition>
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Heading { get; set; }

		public GMPosition()
		{
		}

		public GMPosition(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		/// <summary>
		/// "latitude,longitude" in invariant culture, e.g. "59.9139,10.7522".
		/// </summary>
		public string ToCoordinateString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Latitude, Longitude);
		}

		public static double GetLatitudeSpan(GMPosition top, GMPosition bottom)
		{
			return top.Latitude - bottom.Latitude;
		}

		/// <summary>
		/// Eastward span from left to right, across the 180th meridian when right lies west of left.
		/// </summary>
		public static double GetLongitudeSpan(GMPosition right, GMPosition left)
		{
			var span = right.Longitude - left.Longitude;
			return span < 0 ? span + 360 : span;
		}

		public bool Equals(GMPosition other)
		{
			return other != null && Latitude == other.Latitude && Longitude == other.Longitude;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as GMPosition);
		}

		public override int GetHashCode()
		{
			return Latitude.GetHashCode() ^ (Longitude.GetHashCode() * 397);
		}

		public override string ToString()
		{
			return ToCoordinateString();
		}
	}
}
