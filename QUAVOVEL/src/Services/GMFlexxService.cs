using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using QUAVOVEL.Models;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Services
{
/// <summary>
/// This class handles all of the service calls related to reservation for flexx routes.
/// </summary>
public class GMFlexxService : GMBaseService
{

#region Private constants

	/// <summary>
	/// The key that identifies the route ID parameter.
	/// </summary>
	private const string RouteIDParameter = "Id";

	/// <summary>
	/// The key that identifies the time reference parameter.
	/// </summary>
	private const string ReferenceDateParameter = "dateTimeNow";

	/// <summary>
	/// The key that identifies the info requested parameter.
	/// </summary>
	private const string IncludeInfoParameter = "includeInfo";

	/// <summary>
	/// The key of the response dictionary that is associated with metadata about the route.
	/// </summary>
	private const string InfoKey = "Info";

	/// <summary>
	/// The key of the response dictionary that is associated with the list of stops of the route.
	/// </summary>
	private const string StopsKey = "Map";

	/// <summary>
	/// The key of the response dictionary that is associated with the list of route departures.
	/// </summary>
	private const string ScheduleKey = "Details";

	/// <summary>
	/// The key of the Info dictionary that is associated with the validity start date.
	/// </summary>
	private const string InfoValidFromKey = "ValidFrom";

	/// <summary>
	/// The key of the Info dictionary that is associated with the validity end date.
	/// </summary>
	private const string InfoValidToKey = "ValidTo";

	/// <summary>
	/// The key of the Info dictionary that is associated with whether the advance booking limit enabled.
	/// </summary>
	private const string InfoAdvanceBookingLimitEnabledKey = "OrderDaysInAdvance";

	/// <summary>
	/// The key of the Info dictionary that is associated with the number of days to enforce for the route advance limit.
	/// </summary>
	private const string InfoAdvanceBookingLimitKey = "OrderDaysInAdvanceLimit";

	/// <summary>
	/// The key of the Stop dictionary that is associated with stop name.
	/// </summary>
	private const string StopNameKey = "Place";

	/// <summary>
	/// The key of the Stop dictionary that is associated with stop latitude.
	/// </summary>
	private const string StopLatitudeKey = "Latitude";

	/// <summary>
	/// The key of the Stop dictionary that is associated with stop longitude.
	/// </summary>
	private const string StopLongitudeKey = "Longitude";

	/// <summary>
	/// The key of the Stop dictionary that is associated with one-way departure stops flag.
	/// </summary>
	private const string StopIsDepartureKey = "IsDeparture";

	/// <summary>
	/// The key of the Stop dictionary that is associated with the stop route index.
	/// </summary>
	private const string StopIndexKey = "Index";

	/// <summary>
	/// The key of the Stop dictionary that is associated with one-way destination stops flag.
	/// </summary>
	private const string StopIsDestinationKey = "IsEndPoint";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the stop route index.
	/// </summary>
	private const string ScheduleFromKey = "Index";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the departure date.
	/// </summary>
	private const string ScheduleDateKey = "DepartureDate";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the order deadline date.
	/// </summary>
	private const string ScheduleOrderDeadlineKey = "OrderDeadline";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the destinations list.
	/// </summary>
	private const string ScheduleDestinationsKey = "Destinations";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the available seats.
	/// </summary>
	private const string ScheduleAvailableSeatsKey = "AvailableNoOfPassengerSeats";

	/// <summary>
	/// The key of the Schedule dictionary that is associated with the maximum available seats.
	/// </summary>
	private const string ScheduleMaxSeatsKey = "MaxNoOfPassengerSeats";

#endregion

#region Constructor

	/// <summary>
	/// Initializes a new instance of <see cref="GMFlexxService"/>.
	/// </summary>
	public GMFlexxService()
		: base("flexx")
	{
	}

#endregion

#region Service Calls

	/// <summary>
	/// Retrieves the route data for the specified route number link.
	/// </summary>
	/// <param name="routeID">The route number link.</param>
	/// <param name="referenceTime">The reference date and time. If not provided, <code>DateTime.Now</code> will be used.</param>
	/// <returns>The asynchronous task of routes retrieval.</returns>
	/// <example>
	/// This sample shows how to call the <see cref="GMFlexxService.GetDataForRoute"/> method.
	/// <code>
	/// await new GMFlexxService().GetDataForRoute("sample-route", DateTime.Now);
	/// </code>
	/// </example>
	public async Task<FlexxData> GetDataForRoute(string routeID, DateTime referenceTime)
	{
		// DateTime.MinValue (the default for an unset DateTime) is treated as "not provided" and
		// replaced with the current local time, so callers can pass default(DateTime).
		var referenceDate = referenceTime > DateTime.MinValue ? referenceTime : DateTime.Now;
		var parameters = new Dictionary<string, object>()
		{
			{ RouteIDParameter, routeID },
			{ ReferenceDateParameter, ParseUtils.DateToServerDateString(referenceDate) },
		};
		// The trailing arguments of Get are passed as false, null and 3 here; their meaning is
		// defined in GMBaseService, so keep them in line with the other calls that use 3.
		var result = await Get<Dictionary<string, object>>(parameters, "departures", false, null, 3);
		return ParseFlexxData(result);
	}

#endregion

#region Private methods

	/// <summary>
	/// Parses the service result into its model class counterpart.
	/// </summary>
	/// <param name="data">The input data.</param>
	/// <returns>The parsed data.</returns>
	private FlexxData ParseFlexxData(Dictionary<string, object> data)
	{
		// A fresh FlexxData is built on every call, so a response without any of the three keys
		// still yields an empty but non-null result.
		var result = new FlexxData();

		// Parse the route info
		data.ExtractValueFromServiceResult(InfoKey, value =>
		{
			// Info is only used when it arrives as a JSON object; any other shape leaves ValidFrom
			// and ValidTo at their defaults.
			if (value is JObject)
			{
				// Each JToken value is copied into a plain dictionary so the same
				// ExtractValueFromServiceResult helper can read nested blocks; values stay JTokens
				// until parsed.
				var infoDict = ((IDictionary<string, JToken>)(value as JObject)).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
				if (infoDict.Count > 0)
				{
					// Only the validity dates are read from Info; the advance booking keys
					// declared above are not consumed by this method.
					infoDict.ExtractValueFromServiceResult(InfoValidFromKey, a => result.ValidFrom = ParseUtils.DateFromServerValue(a));
					infoDict.ExtractValueFromServiceResult(InfoValidToKey, a => result.ValidTo = ParseUtils.DateFromServerValue(a));
				}
			}
		});

		// Parse all route stops
		data.ExtractValueFromServiceResult(StopsKey, a =>
		{
			if (a is JArray)
			{
				// OfType skips array entries that are not JSON objects, such as nulls or bare
				// numbers, instead of failing on them.
				foreach (var jArr in (a as JArray).OfType<JObject>())
				{
					var stopDict = ((IDictionary<string, JToken>)jArr).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
					// Stops must be fully parsed before departures, because departures resolve
					// their stop indexes against AllStops.
					result.AllStops.Add(GetStopData(stopDict));
				}
			}
		});

		// Parse all route departures
		data.ExtractValueFromServiceResult(ScheduleKey, a =>
		{
			if (a is JArray)
			{
				foreach (var jArr in (a as JArray).OfType<JObject>())
				{
					var scheduleDict = ((IDictionary<string, JToken>)jArr).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
					// Departures look up stops by RouteIndex in AllStops, so this block depends on
					// the Map block above having run first.
					var departure = GetDepartureData(scheduleDict, result.AllStops);
					result.AllDepartures.Add(departure);
				}
			}
		});

		// Finally build supplementary data
		result.BuildSupplementaryData();
		return result;
	}

	/// <summary>
	/// Parses a stop dictionary from the web service into an instance of the FlexxStop class.
	/// </summary>
	/// <param name="stopDict">The input dictionary containing stop details.</param>
	/// <returns>An instance of FlexxStop.</returns>
	private FlexxStop GetStopData(Dictionary<string, object> stopDict)
	{
		var stopCoords = new GMPosition();
		var stopIndex = 0;
		var isDepartureStop = false;
		var isDestinationStop = false;
		
		// A missing Index leaves the stop at index 0, which can collide with a real stop at index
		// 0 when departures look stops up by index.
		stopDict.ExtractValueFromServiceResult(StopIndexKey, a => stopIndex = ParseUtils.ParseInt(a));
		stopDict.ExtractValueFromServiceResult(StopLatitudeKey, a => stopCoords.Latitude = ParseUtils.ParseDouble(a));
		stopDict.ExtractValueFromServiceResult(StopLongitudeKey, a => stopCoords.Longitude = ParseUtils.ParseDouble(a));
		// The address is built from the coordinates as they stand at this point; latitude and
		// longitude must therefore be read before this line.
		var stopAddress = new GMAddress(stopCoords);

		stopDict.ExtractValueFromServiceResult(StopIsDepartureKey, a => isDepartureStop = ParseUtils.ParseBoolean(a));
		stopDict.ExtractValueFromServiceResult(StopIsDestinationKey, a => isDestinationStop = ParseUtils.ParseBoolean(a));
		// The stop name is set on the address after it is created, so it does not depend on the
		// coordinates.
		stopDict.ExtractValueFromServiceResult(StopNameKey, a => stopAddress.RouteStopName = a.ToString());

		return new FlexxStop()
		{
			Address = stopAddress,
			RouteIndex = stopIndex,
			IsDepartureStop = isDepartureStop,
			IsDestinationStop = isDestinationStop,
		};
	}

	/// <summary>
	/// Parses a departure dictionary from the web service into an instance of the FlexxDeparture class.
	/// </summary>
	/// <param name="departureDict">The input dictionary containing departure details.</param>
	/// <param name="allStops">The list of all parsed route stops.</param>
	/// <returns>An instance of FlexxDeparture.</returns>
	private FlexxDeparture GetDepartureData(Dictionary<string, object> departureDict, IEnumerable<FlexxStop> allStops)
	{
		var result = new FlexxDeparture();

		departureDict.ExtractValueFromServiceResult(ScheduleFromKey, a =>
		{
			var departureIndex = ParseUtils.ParseInt(a);
			// If no stop has this index, DepartureStop stays null; callers must allow for a
			// departure without a resolved stop.
			result.DepartureStop = allStops.FirstOrDefault(s => s.RouteIndex == departureIndex);
		});

		departureDict.ExtractValueFromServiceResult(ScheduleDateKey, a => result.DepartureDate = ParseUtils.DateFromServerValue(a));

		// The default of DateTime.MaxValue means "no deadline" when the server omits the field, so
		// deadline comparisons never treat the departure as closed.
		result.OrderDeadline = DateTime.MaxValue;
		departureDict.ExtractValueFromServiceResult(ScheduleOrderDeadlineKey, a => result.OrderDeadline = ParseUtils.DateFromServerValue(a));

		// A missing seat count defaults to ushort.MaxValue, which reads as effectively unlimited
		// availability.
		result.AvailableSeats = ushort.MaxValue;
		// The cast to ushort wraps silently: a server value of -1 becomes 65535 and 70000 becomes
		// 4464.
		departureDict.ExtractValueFromServiceResult(ScheduleAvailableSeatsKey, a => result.AvailableSeats = (ushort)ParseUtils.ParseInt(a));

		// Sixteen seats is the fallback capacity when the server does not send a maximum.
		result.MaximumSeats = 16;
		departureDict.ExtractValueFromServiceResult(ScheduleMaxSeatsKey, a => result.MaximumSeats = (ushort)ParseUtils.ParseInt(a));

		// Destinations is read directly instead of through the helper, and only when it is a JSON
		// array.
		if (departureDict.ContainsKey(ScheduleDestinationsKey) && (departureDict[ScheduleDestinationsKey] is JArray))
		{
			foreach (var d in (departureDict[ScheduleDestinationsKey] as JArray))
			{
				var destinationIndex = ParseUtils.ParseInt(d);
				var destination = allStops.FirstOrDefault(s => s.RouteIndex == destinationIndex);
				// Destination indexes with no matching stop are dropped, so Destinations can be
				// shorter than the server list.
				if (destination != null)
				{
					result.Destinations.Add(destination);
				}
			}
		}

		return result;
	}

#endregion

}
}
