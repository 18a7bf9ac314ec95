/*
 * Geocoding client that turns positions and search text into parameter dictionaries, sends them
 * through the base service's Get or Post under endpoint names such as "Place", "Places", "route"
 * and "Places/Details", and maps the returned string-keyed dictionaries onto address, address-item
 * and position objects. Every field is read through ParseUtils.ExtractValueFromServiceResult,
 * which takes a key and a callback that copies the value into the object being built. The static
 * mappers GetAddressItemsFromServiceResult and GetAddressFromDictionary back the autocomplete and
 * details calls. Route image URLs are either assembled locally or fetched from the service.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;

using QUAVOVEL.Utils;

#endregion

namespace QUAVOVEL.Services
{
	public class GMGeoService : GMBaseService
	{

		#region Constants

		const string QueryKey = "query";
		const string LimitKey = "limit";

		const string LatitudeParameter = "lat";
		const string LongitudeParameter = "lng";
		const string FromParameter = "from";
		const string ToParameter = "to";
		const string WidthParameter = "width";
		const string HeightParameter = "height";

		const string CountyKey = "County";
		const string CityKey = "City";
		const string AddressKey = "Address";
		const string PostCodeKey = "Zip";
		const string StreetNameKey = "StreetName";
		const string HouseNumberKey = "HouseNumber";
		const string PlaceNameKey = "Name";
		const string GeoTypeKey = "Type";

		const string PlaceDescriptionKey = "Description";
		const string TermsKey = "Terms";

		const string LatitudeKey = "Latitude";
		const string LongitudeKey = "Longitude";
		const string GeocodeIDKey = "GeocodeId";

		const string URLKey = "url";

		// used on terms from Autocomplete results
		const string TermsOffsetKey = "offset";
		const string TermsValueKey = "value";

		/// <summary>
		/// Ends with "?", so GetRouteImageURL appends its key=value pairs straight after it.
		/// </summary>
		const string RouteImageBaseUrl = "http://tiles.example:5000/routeTile/live?";

		#endregion

		/// <summary>
		/// Passes "Geo" to the base service.
		/// </summary>
		public GMGeoService() : base ("Geo")
		{
			
		}

			
		#region Initial Place

		/// <summary>
		/// Sends the position's coordinate string as the query with a limit of 1 to "Place", then
		/// copies City, Address (into StreetName) and HouseNumber onto a new address.
		/// </summary>
		public async Task<Location.GMAddress> GetDataForPosition(Location.GMPosition position, CancellationToken cancellationToken)
		{
			var query = QUAVOVEL.Utils.ParseUtils.GetCoordinateString(position);

			var getAutocompleteParams = new Dictionary<string, object>()
			{
				{ QueryKey, query },
				{ LimitKey, 1 }
			};

			var jsonResult = await Get<List<Dictionary<string, object>>>(getAutocompleteParams, "Place", false, cancellationToken);

			Location.GMAddress result = null;

			// Null, empty and multi-item responses all yield null. The returned address keeps the
			// caller's position, not any coordinates from the response.
			if (jsonResult != null && jsonResult.Count == 1)
			{
				var jsonResultItem = jsonResult.FirstOrDefault();
				if (jsonResultItem != null)
				{
					result = new Location.GMAddress(position);

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(jsonResultItem, CityKey, (city) =>
						{
							result.City = city.ToString();
						}
					);

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(jsonResultItem, AddressKey, (address) =>
						{
							result.StreetName = address.ToString();
						}
					);

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(jsonResultItem, HouseNumberKey, (houseNumber) =>
						{
							result.StreetNumber = houseNumber.ToString();
						}
					);
				}
			}

			return result;
		}

		#endregion


		#region Autocomplete & Route

		/// <summary>
		/// Spaces in the query are trimmed first, and the optional position is sent as separate lat
		/// and lng parameters.
		/// </summary>
		public async Task<List<Location.GMAddressItem>> GetAutocompleteFor(string query, Location.GMPosition position, CancellationToken cancelToken)
		{
			query = ParseUtils.TrimSpaces(query);

			var getAutocompleteParams = new Dictionary<string, object>()
			{
				{ QueryKey, query }
			};

			if (position != null)
			{
				// Invariant formatting keeps a dot as the decimal separator, so 48.5 is sent as
				// "48.5" even on a device whose locale would write "48,5".
				getAutocompleteParams.Add(LatitudeParameter, position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
				getAutocompleteParams.Add(LongitudeParameter, position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			}

			// Posted to "Places". A null response passes through the mapper and comes back as
			// null.
			var predictions = await Post<List<Dictionary<string, object>>>(getAutocompleteParams, "Places", null, cancelToken);

			return GetAddressItemsFromServiceResult(predictions);
		}

		/// <summary>
		/// Returns null when the service returns null, and an empty array when it returns an empty
		/// list. No cancellation token is passed to this request.
		/// </summary>
		public async Task<Location.GMPosition[]> GetRouteFor(Location.GMPosition from, Location.GMPosition to)
		{
			var getRouteParams = new Dictionary<string, object>()
			{
				{ FromParameter, ParseUtils.GetCoordinateString(from) },
				{ ToParameter, ParseUtils.GetCoordinateString(to) }
			};

			Location.GMPosition[] result = null;

			var routeLocatinos = await Get<List<Dictionary<string, object>>>(getRouteParams, "route");
			if (routeLocatinos != null)
			{
				var items = new List<Location.GMPosition>();
				foreach (var d in routeLocatinos)
				{
					// Zero doubles as the "not present" marker, because both stay 0.0 when a key
					// is not extracted.
					double latitude = 0.0;
					double longitude = 0.0;

					ParseUtils.ExtractValueFromServiceResult(d, LatitudeKey, (lat) =>
						{
							latitude = ParseUtils.ParseDouble(lat);
						});

					ParseUtils.ExtractValueFromServiceResult(d, LongitudeKey, (lng) =>
						{
							longitude = ParseUtils.ParseDouble(lng);
						});

					// Any point whose latitude or longitude is exactly 0.0 is left out, so a point
					// lying on the equator or prime meridian would also be skipped.
					if ((latitude != 0.0) && (longitude != 0.0))
					{
						items.Add(new Location.GMPosition(latitude, longitude));
					}
				}
				result = items.ToArray();
			}

			return result;
		}

		/// <summary>
		/// Null input gives null. Otherwise each prediction gets its full address, geocode id and
		/// type, and its title is built from the Terms array. Predictions that end up with a blank
		/// title are not returned.
		/// </summary>
		public static List<Location.GMAddressItem> GetAddressItemsFromServiceResult(List<Dictionary<string, object>> serviceResult)
		{
			List<Location.GMAddressItem> result = null;

			if (serviceResult != null)
			{
				result = new List<Location.GMAddressItem>();
				foreach (var item in serviceResult)
				{
					var prediction = new QUAVOVEL.Location.GMAddressItem();

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(item, PlaceDescriptionKey, (description) =>
						{
							prediction.FullAddress = description.ToString();
						}
					);

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(item, GeocodeIDKey, (geocodeID) =>
						{
							prediction.GeocodeID = geocodeID.ToString();
						}
					);

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(item, GeoTypeKey, (type) =>
						{
							// The numeric type is read through Convert.ToInt32 and cast onto the
							// GeoType enum.
							prediction.AddressType = (Location.GeoType)Convert.ToInt32(type);
						}
					);

					List<Tuple<int, string>> terms = new System.Collections.Generic.List<Tuple<int, string>>();

					QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(item, TermsKey, (termsObj) =>
						{
							// Only a JArray is read. Each element is cast to JObject and its
							// offset goes through int.Parse, so a non-object element or a
							// non-numeric offset throws. The offsets are stored but never used for
							// the title.
							if (termsObj is Newtonsoft.Json.Linq.JArray)
							{
								foreach (var t in (Newtonsoft.Json.Linq.JArray)termsObj)
								{
									var termDict = (Newtonsoft.Json.Linq.JObject)t;
									terms.Add(new Tuple<int, string>(int.Parse(termDict[TermsOffsetKey].ToString()), termDict[TermsValueKey].ToString()));
								}
							}
						}
					);

					// Title rules, traced: with terms ["Main St","Springfield","IL","USA"] (4
					// terms) the title is "Main St Springfield" and the subtitle is "IL", and the
					// last term is dropped. With 2 terms the title is the first term and there is
					// no subtitle. With 0 terms no title is set here.
					if (terms.Count == 1)
					{
						// a place with only one term uses its full address as title
						prediction.Title = prediction.FullAddress;
					}
					else if (terms.Count > 2)
					{
						// This keeps the first Count-2 terms, the same as Take(Count-2).
						List<string> titleItems = terms.TakeWhile((t, idx) => idx < terms.Count - 2).Select(t => t.Item2).ToList();
						prediction.Title = String.Join(" ", titleItems);
						prediction.Subtitle = terms[terms.Count - 2].Item2;
					}
					else if (terms.Count > 1)
					{
						List<string> titleItems = terms.TakeWhile((t, idx) => idx < terms.Count - 1).Select(t => t.Item2).ToList();
						prediction.Title = String.Join(" ", titleItems);
					}

					if (!String.IsNullOrWhiteSpace(prediction.Title))
					{
						result.Add(prediction);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Null input gives null. Each dictionary is mapped one to one, so a null entry becomes a
		/// null address.
		/// </summary>
		public static List<Location.GMAddress> GetAddressesFromServiceResult(List<Dictionary<string, object>> serviceResult)
		{
			List<Location.GMAddress> result = null;

			if (serviceResult != null)
			{
				result = serviceResult.Select(d => GetAddressFromDictionary(d)).ToList();
			}

			return result;
		}

		/// <summary>
		/// The position is built first because the GMAddress constructor takes it. Null input gives
		/// null.
		/// </summary>
		public static Location.GMAddress GetAddressFromDictionary(Dictionary<string, object> dict)
		{
			Location.GMAddress result = null;

			if (dict != null)
			{
				var position = new Location.GMPosition();

				ParseUtils.ExtractValueFromServiceResult(dict, LatitudeKey, (latObj) =>
					{
						position.Latitude = ParseUtils.ParseDouble(latObj);
					}
				);

				ParseUtils.ExtractValueFromServiceResult(dict, LongitudeKey, (lngObj) =>
					{
						position.Longitude = ParseUtils.ParseDouble(lngObj);
					}
				);

				result = new Location.GMAddress(position);

				ParseUtils.ExtractValueFromServiceResult(dict, StreetNameKey, 
					(a) => result.StreetName = a.ToString());
				ParseUtils.ExtractValueFromServiceResult(dict, HouseNumberKey, 
					(a) => result.StreetNumber = a.ToString());

				// When there is no StreetName, the place Name is used instead.
				if (String.IsNullOrEmpty(result.StreetName))
				{
					ParseUtils.ExtractValueFromServiceResult(dict, PlaceNameKey, (name) =>
						{
							result.StreetName = name.ToString();
						}
					);
				}

				ParseUtils.ExtractValueFromServiceResult(dict, GeoTypeKey, (type) =>
					{
						result.AddressGeoType = (Location.GeoType)Convert.ToInt32(type);
					}
				);

				ParseUtils.ExtractValueFromServiceResult(dict, CityKey, (city) =>
					{
						result.City = city.ToString();
					}
				);

				ParseUtils.ExtractValueFromServiceResult(dict, PostCodeKey, (zip) =>
					{
						result.PostalCode = zip.ToString();
					}
				);

				// For establishments the Name is also copied into EstablishmentName, so it can sit
				// in both fields. IsSpecific is set only when that name is non-empty.
				if (result.AddressGeoType == Location.GeoType.Establishment)
				{
					ParseUtils.ExtractValueFromServiceResult(dict, PlaceNameKey, (name) =>
						{
							result.EstablishmentName = name.ToString();
						});

					if (!String.IsNullOrEmpty(result.EstablishmentName))
					{
						result.IsSpecific = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Takes a geocode id, such as GMAddressItem.GeocodeID from autocomplete, and asks
		/// "Places/Details" for it. The single dictionary is parsed by GetAddressFromDictionary, so
		/// a null response returns null.
		/// </summary>
		public async Task<QUAVOVEL.Location.GMAddress> GetDetails(string geocodeID, CancellationToken cancelToken)
		{
			var getDetailsParams = new Dictionary<string, object>()
			{
				{ IDParameter, geocodeID }
			};

			var result = await Get<Dictionary<string, object>>(getDetailsParams, "Places/Details", false, cancelToken);

			return GetAddressFromDictionary(result);
		}

		/// <summary>
		/// Builds the URL without any request. Width 320.5 and height 200 end it with
		/// "width=320.5&amp;height=200".
		/// </summary>
		public string GetRouteImageURL(double width, double height, QUAVOVEL.Location.GMPosition from, QUAVOVEL.Location.GMPosition to)
		{
			var route = new StringBuilder(RouteImageBaseUrl);

			route.AppendFormat("{0}={1}", FromParameter, ParseUtils.GetCoordinateString(from));
			route.Append("&");
			route.AppendFormat("{0}={1}", ToParameter, ParseUtils.GetCoordinateString(to));
			route.Append("&");
			// Width and height use the invariant culture's number format, so a dot is the
			// decimal separator regardless of the device locale.
			route.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}", WidthParameter, width);
			route.Append("&");
			route.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}", HeightParameter, height);

			return route.ToString();
		}

		/// <summary>
		/// Asks the "generateRouteTile" endpoint for the URL instead. The int casts truncate the
		/// size, so a width of 320.9 is sent as 320.
		/// </summary>
		public async Task<string> GetRouteImageURLOld(double width, double height, QUAVOVEL.Location.GMPosition from, QUAVOVEL.Location.GMPosition to)
		{
			var getRouteImageParams = new Dictionary<string, object>()
			{
				{ FromParameter, ParseUtils.GetCoordinateString(from) },
				{ ToParameter, ParseUtils.GetCoordinateString(to) },
				{ WidthParameter, (int)width },
				{ HeightParameter, (int)height }
			};

			string result = null;

			var jsonResult = await Get<Dictionary<string, object>>(getRouteImageParams, "generateRouteTile");
			if (jsonResult != null)
			{
				// The lambda assigns the captured result. It stays null if the response is null.
				ParseUtils.ExtractValueFromServiceResult(jsonResult, URLKey, (a) => result = a.ToString());
			}

			return result;
		}

		#endregion

	}
}
