using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Maps;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// The GMFlexxRoute represents a Flexx route
	/// </summary>
	public class GMFlexxRoute : GMBaseModel, IEquatable<GMFlexxRoute>
	{
		

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMFlexxRoute"/> class.
		/// </summary>
		public GMFlexxRoute () : base()
		{
			Stops = new List<GMRouteStop>();
			RoutePoints = new List<GMPosition>();
			RouteColor = null;
		}

		/// <summary>
		/// Creates an instance with the specified stops.
		/// </summary>
		/// <returns>The with stops.</returns>
		/// <param name="stops">Stops.</param>
		public static GMFlexxRoute CreateWithStops(IEnumerable<GMRouteStop> stops)
		{
			// The stops sequence is copied into a new list, so later changes to the source do not
			// reach this route; a null sequence throws here.
			return new GMFlexxRoute() { Stops = stops.ToList() };
		}

		/// <summary>
		/// Gets the stop annotations from the Flex route data.
		/// </summary>
		/// <returns>The stop annotations.</returns>
		/// <param name="flexxData">Flexx data.</param>
		public static IEnumerable<GMFlexxStopAnnotation> GetStopAnnotations(IEnumerable<GMFlexxRoute> flexxData)
		{
			List<GMFlexxStopAnnotation> stops = null;
			// Null or empty input yields a null result rather than an empty list, so callers must
			// handle null.
			if (flexxData != null && flexxData.Count() > 0) {
				// Stops shared by several routes collapse into one annotation, using the comparer
				// so that position plus culture-aware name decide equality.
				stops = flexxData.SelectMany(f => f.Stops)
				                           .Distinct(new GMRouteStopComparer())
				                           .Select(s => new GMFlexxStopAnnotation(s))
					                       .ToList();
				// The second pass tags each merged annotation with every route that contains the
				// stop; a route listing the same stop twice adds its ID twice.
				foreach (GMFlexxRoute route in flexxData) {
					if (route.Stops?.Count() > 0) {
						foreach (GMRouteStop stop in route.Stops) {
							// The match repeats the stop equality rule on the annotation's
							// position and title, so annotations with an empty title never receive
							// route IDs.
							GMFlexxStopAnnotation a = stops.FirstOrDefault(a2 => {
								return a2.Position.Equals(stop.Position) && GMRouteStop.AreStopNamesEqual(a2.Title, stop.StopName);
							});
							// Routes without an ID still contribute stops but are never listed on
							// an annotation.
							if (a != null && !string.IsNullOrEmpty(route.ID)) {
								a.Routes.Add(route.ID);
							}
						}
					}
				}
			}

			GMLog.LogString(string.Format("Received {0} Flexx stops", stops?.Count() ?? 0));

			return stops;
		}

		#endregion Constructors

		#region Protected methods

		/// <summary>
		/// Update the model with information from the given service result
		/// </summary>
		/// <param name="dictionary">Query result.</param>
		public override void UpdateFromDictionary (Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			ParseUtils.ExtractValueFromServiceResult(dictionary, IDKey, a => ID = a.ToString());

			ParseUtils.ExtractValueFromServiceResult(dictionary, NameKey, a => RouteName = a.ToString());

			// Colours are stored with a leading '#'. A value of five or six characters including
			// the '#' is left-padded with zeroes to six hex digits, e.g. "#FFF0" becomes
			// "#00FFF0"; "#FFF" and longer values pass through unchanged.
			ParseUtils.ExtractValueFromServiceResult(dictionary, ColorKey, a => {
				string color = a.ToString();
				if (!color.StartsWith("#")) {
					color = '#' + color;
				}
				if (color.Length > 4 && color.Length < 7) {  // Android parsing issue with shortened hex color, brute force to full hex color
					string hex = color.Substring(1);
					int zeroes = 6 - hex.Length;
					if (zeroes > 0) {
						StringBuilder sb = new StringBuilder();
						sb.Append('#');
						sb.Append('0', zeroes);
						sb.Append(hex);
						color = sb.ToString();
					}
				}
				RouteColor = color;
			});

			// Stops are appended, not replaced, so calling this twice on one instance duplicates
			// them.
			ParseUtils.ExtractValueFromServiceResult(dictionary, StopsKey, a => {
				if (a is JArray) {
					// Non-object array entries are skipped silently.
					foreach (JObject att in (a as JArray).OfType<JObject>()) {
						// Convert JSON to Dictionary so it can be parsed
						Dictionary<string, object> newDictionary = ((IDictionary<string, JToken>)att).ToDictionary(kvp => kvp.Key, kvp => kvp.Value as object);

						GMRouteStop stop = new GMRouteStop();
						stop.UpdateFromDictionary(newDictionary);
						Stops.Add(stop);
					}
				}
			});

			ParseUtils.ExtractValueFromServiceResult(dictionary, RoutePointsKey, a => {
				if (a is JArray) {
					foreach (JObject att in (a as JArray).OfType<JObject>()) {
						// Convert JSON to Dictionary so it can be parsed
						Dictionary<string, object> newDictionary = ((IDictionary<string, JToken>)att).ToDictionary(kvp => kvp.Key, kvp => kvp.Value as object);

						double latitude = 0;
						double longitude = 0;
						ParseUtils.ExtractValueFromServiceResult(newDictionary, RoutePointLatitudeKey, lat => latitude = ParseUtils.ParseDouble(lat));
						ParseUtils.ExtractValueFromServiceResult(newDictionary, RoutePointLongitudeKey, lng => longitude = ParseUtils.ParseDouble(lng));

						// A point with either coordinate exactly zero is dropped, which also drops
						// points whose keys are missing.
						if (latitude != 0 && longitude != 0) {
							RoutePoints.Add(new GMPosition(latitude, longitude));
						}
					}
				}
			});
		}

		/// <summary>
		/// Determines whether the specified <see cref="QUAVOVEL.Models.GMFlexxRoute"/> is equal to the current <see cref="QUAVOVEL.Models.GMFlexxRoute"/>.
		/// </summary>
		/// <param name="other">The <see cref="QUAVOVEL.Models.GMFlexxRoute"/> to compare with the current <see cref="QUAVOVEL.Models.GMFlexxRoute"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="QUAVOVEL.Models.GMFlexxRoute"/> is equal to the current
		/// <see cref="QUAVOVEL.Models.GMFlexxRoute"/>; otherwise, <c>false</c>.</returns>
		public bool Equals (GMFlexxRoute other)
		{
			// Only the stop count is compared, not the stops or route points; a null other throws.
			return (ID == other.ID && RouteColor == other.RouteColor && RouteName == other.RouteName && (Stops?.Count ?? 0) == (other.Stops?.Count ?? 0));
		}

		#endregion Protected methods

		#region Public properties

		/// <summary>
		/// Gets the stops.
		/// </summary>
		/// <value>The stops.</value>
		public List<GMRouteStop> Stops { get; private set; }

		private const string IDKey = "Id";

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string ID { get; private set; }

		private const string NameKey = "Name";

		/// <summary>
		/// Gets the name of the route.
		/// </summary>
		/// <value>The name of the route.</value>
		public string RouteName { get; private set; }

		/// <summary>
		/// Gets the route number.
		/// </summary>
		/// <value>The route number.</value>
		public string RouteNumber { get; private set; }

		private const string ColorKey = "RouteColor";

		/// <summary>
		/// Gets the color of the route.
		/// </summary>
		/// <value>The color of the route.</value>
		public string RouteColor { get; private set; }

		private const string StopsKey = "Stations";

		private const string RoutePointsKey = "Route";
		private const string RoutePointLatitudeKey = "Latitude";
		private const string RoutePointLongitudeKey = "Longitude";

		/// <summary>
		/// Gets the route points.
		/// </summary>
		/// <value>The route points.</value>
		public List<GMPosition> RoutePoints { get; private set; }

		#endregion Public properties
	}
}
