using System;

namespace QUAVOVEL.Location
{
	/// <summary>
	/// An address: street, number, city and postal code, or a named place (establishment, route
	/// stop), with its position. An address with nothing to describe it is empty, even when it
	/// has a position.
	/// </summary>
	public class GMAddress
	{
		public GMPosition Position { get; set; }
		public string StreetName { get; set; }
		public string StreetNumber { get; set; }
		public string City { get; set; }
		public string PostalCode { get; set; }
		public string EstablishmentName { get; set; }
		public string RouteStopName { get; set; }
		public string DisplayName { get; set; }
		public bool IsSpecific { get; set; }
		public GeoType AddressGeoType { get; set; }

		public GMAddress()
		{
		}

		public GMAddress(GMPosition position)
		{
			Position = position;
		}

		/// <summary>
		/// The description without the city, or the city when there is nothing else.
		/// </summary>
		public string ShortDescription
		{
			get
			{
				var description = GetDescriptionNoCity();
				return string.IsNullOrEmpty(description) ? City : description;
			}
		}

		/// <summary>
		/// The place name (route stop, establishment, or display name of a specific address), else
		/// street and number, e.g. "Karl Johans gate 1".
		/// </summary>
		public string GetDescriptionNoCity()
		{
			if (!string.IsNullOrEmpty(RouteStopName))
				return RouteStopName;
			if (!string.IsNullOrEmpty(EstablishmentName))
				return EstablishmentName;
			if (IsSpecific && !string.IsNullOrEmpty(DisplayName))
				return DisplayName;
			if (string.IsNullOrEmpty(StreetName))
				return DisplayName ?? string.Empty;
			return string.IsNullOrEmpty(StreetNumber) ? StreetName : StreetName + " " + StreetNumber;
		}

		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(GetDescriptionNoCity());
		}

		public static bool IsNullOrEmpty(GMAddress address)
		{
			return address == null || address.IsEmpty();
		}

		public override string ToString()
		{
			var description = GetDescriptionNoCity();
			return string.IsNullOrEmpty(City) || string.IsNullOrEmpty(description) ? ShortDescription : description + ", " + City;
		}
	}
}
