using System;
using System.Collections.Generic;
using System.Globalization;
using QUAVOVEL.Location;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// The GMRouteStop represents a stop along a bus or Flexx route
	/// </summary>
	public class GMRouteStop : GMBaseModel, IEquatable<GMRouteStop>
	{
		/// <summary>
		/// Stop names are compared under Norwegian Bokmål rules regardless of the device culture.
		/// </summary>
		private static readonly CultureInfo StopNamesCulture = new CultureInfo("nb-NO");

		#region Constructors


		#endregion Constructors

		#region Protected methods

		private const string LatitudeKey = "Lat";
		private const string LongitudeKey = "Lng";

		/// <summary>
		/// Update the model with information from the given service result
		/// </summary>
		/// <param name="dictionary">Query result.</param>
		public override void UpdateFromDictionary (Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			// NaN marks a missing coordinate, so a stop with a missing latitude or longitude keeps
			// a null Position and gets no name or description.
			double latitude = Double.NaN;
			double longitude = Double.NaN;

			ParseUtils.ExtractValueFromServiceResult(dictionary, LatitudeKey, a => latitude = ParseUtils.ParseDouble(a));
			ParseUtils.ExtractValueFromServiceResult(dictionary, LongitudeKey, a => longitude = ParseUtils.ParseDouble(a));

			if (Double.IsNaN(latitude) || Double.IsNaN(longitude)) {
				return;
			}

			Position = new GMPosition(latitude, longitude);

			ParseUtils.ExtractValueFromServiceResult(dictionary, NameKey, a => StopName = a.ToString());

			ParseUtils.ExtractValueFromServiceResult(dictionary, DescriptionKey, a => StopDescription = a.ToString());
		}

		#endregion Protected methods

		#region Static methods

		/// <summary>
		/// Empty or null names never match, not even each other, so unnamed stops are never merged.
		/// </summary>
		public static bool AreStopNamesEqual(string name1, string name2)
		{
			if (string.IsNullOrEmpty(name1) || string.IsNullOrEmpty(name2)) {
				return false;
			}

			// Case and diacritics are ignored under the Norwegian culture's rules.
			return StopNamesCulture.CompareInfo.Compare(name1, name2, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) == 0;
		}

		#endregion Static methods

		#region Public properties

		/// <summary>
		/// Gets the position.
		/// </summary>
		/// <value>The position.</value>
		public GMPosition Position { get; private set; }

		private const string NameKey = "Name";

		/// <summary>
		/// Gets the name of the stop.
		/// </summary>
		/// <value>The name of the stop.</value>
		public string StopName { get; private set; }

		private const string DescriptionKey = "Description";

		/// <summary>
		/// Gets the stop description.
		/// </summary>
		/// <value>The stop description.</value>
		public string StopDescription { get; private set; }
		#endregion Public properties

		#region IEquatable

		public bool Equals(GMRouteStop other)
		{
			if (other == null) {
				return false;
			}

			// Stops without a name or position are unequal to everything, including themselves.
			if (StopName == null || other.StopName == null) {
				return false;
			}

			if (Position == null || other.Position == null) {
				return false;
			}

			if (!Position.Equals(other.Position)) {
				return false;
			}
			return AreStopNamesEqual(StopName, other.StopName);
		}

		public override int GetHashCode()
		{
			// The hash uses only the position, so stops with equal positions and different names
			// share a bucket, which stays consistent with Equals.
			int hash = unchecked((int)2166136261);

			if (Position != null) {
				hash = (hash * 16777619) ^ (Position.Latitude.GetHashCode() ^ Position.Longitude.GetHashCode());
			}

			return hash;
		}
		#endregion IEquatable
	}
}
