using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Utils;
using Flurl;
using Flurl.Http;

namespace QUAVOVEL.Services
{
/// <summary>
/// This class handles all of the service calls related to mobile users.
/// </summary>
public class GMUserService : GMBaseService
{
#region Private constants

	/// <summary>
	/// The key that identifies the latitude parameter.
	/// </summary>
	private const string LatitudeParameter = "lat";

	/// <summary>
	/// The key that identifies the longitute parameter.
	/// </summary>
	private const string LongitudeParameter = "lng";

	/// <summary>
	/// The key of the response dictionary that is associated with the nearby cars list.
	/// </summary>
	private const string NearbyCarsKey = "NearbyCars";

	/// <summary>
	/// The key of the response dictionary that is associated with the tracking data.
	/// </summary>
	private const string TrackingDataKey = "TrackingData";

	/// <summary>
	/// The key of the response dictionary that is associated with the available user actions list.
	/// </summary>
	private const string UserActionsKey = "UserActions";

	/// <summary>
	/// The key of the response dictionary that is associated with the latitude.
	/// </summary>
	private const string LatitudeKey = "Lat";

	/// <summary>
	/// The key of the response dictionary that is associated with the longitute.
	/// </summary>
	private const string LongitudeKey = "Lng";

	/// <summary>
	/// The key of the response dictionary that is associated with the heading.
	/// </summary>
	private const string HeadingKey = "Heading";

	/// <summary>
	/// The key of the response dictionary that is associated with the car ID.
	/// </summary>
	private const string CarIDKey = "CarName";

	/// <summary>
	/// The key of the response dictionary that is associated with the company ID.
	/// </summary>
	private const string CompanyIDKey = "CompanyId";

	/// <summary>
	/// The key of the response dictionary that is associated with the company name.
	/// </summary>
	private const string CompanyNameKey = "CompanyName";

	/// <summary>
	/// The key of the response dictionary that is associated with the company logo.
	/// </summary>
	private const string CompanyLogoKey = "CompanyLogo";

	/// <summary>
	/// The key of the response dictionary that is associated with the company rating.
	/// </summary>
	private const string CompanyRatingKey = "CompanyRating";

	/// <summary>
	/// The key of the response dictionary that is associated with the driver rating.
	/// </summary>
	private const string DriverRatingKey = "DriverRating";

	/// <summary>
	/// The key of the response dictionary that is associated with the ETA value.
	/// </summary>
	private const string ETAKey = "ETASeconds";

	/// <summary>
	/// The key of the response dictionary that is associated with the car status.
	/// </summary>
	private const string CarStatusKey = "Status";

	/// <summary>
	/// The key of the response dictionary that is associated with the order ID.
	/// </summary>
	private const string OrderIDKey = "OrderID";

	/// <summary>
	/// The key of the response dictionary that is associated with the list of nearby flexx routes.
	/// </summary>
	private const string NearbyRoutesKey = "NearbyRoutes";

	/// <summary>
	/// The key of the response dictionary that is associated with the booking reference.
	/// </summary>
	private const string BookingReferenceKey = "BookingReference";

	#region User Actions

	/// <summary>
	/// The key that identifies the user action type in a dictionary.
	/// </summary>
	private const string UserActionTypeKey = "Type";

	/// <summary>
	/// The key that identifies the user action data in a dictionary.
	/// </summary>
	private const string UserActionDataKey = "Data";

	#endregion

	#region User Action: Message

	/// <summary>
	/// The key that identifies the user action ID parameter.
	/// </summary>
	private const string UserActionIDKey = "Id";

	/// <summary>
	/// The key that identifies the action index parameter.
	/// </summary>
	private const string UserActionIndexKey = "actionIndex";

	#endregion

#endregion

#region Constructor

	/// <summary>
	/// Initializes a new instance of <see cref="GMUserService"/>.
	/// </summary>
	public GMUserService()
		: base("User")
	{
	}

#endregion

#region Message

	/// <summary>
	/// Performs a response to a generic message.
	/// </summary>
	/// <param name="actionID">The user action ID.</param>
	/// <param name="selectedIndex">The selection index, usually pressed button.</param>
	/// <returns>The asynchronous task without result.</returns>
	public async Task RespondToGenericAction(string actionID, int selectedIndex)
	{
		var parameters = new Dictionary<string, object>()
		{
			{ UserActionIDKey, actionID },
			{ UserActionIndexKey, selectedIndex }
		};
		// The selected index is sent as given; its meaning depends on the buttons of the action
		// being answered.
		await Get<byte[]>(parameters, "messageRead", false, null, 3);
	}

	/// <summary>
	/// Enables push notifications.
	/// </summary>
	/// <returns>The asynchronous task without result.</returns>
	public async Task EnableParse()
	{
		// Passes null parameters, so the request carries no query values from this method.
		await Get<byte[]>(null, "enableParse", false, null, 3);
	}

#endregion

	/// <summary>
	/// Performs check-in.
	/// </summary>
	/// <param name="position">The user position.</param>
	/// <returns>An asynchronous task of the check-in response.</returns>
	public async Task<GMNearbyData> CheckIn(GMPosition position = null)
	{
		var parameters = new Dictionary<string, object>();
		// Without a position the check-in is still sent, just without lat and lng.
		if (position != null)
		{
			// Invariant culture keeps the decimal point as "." on devices whose locale uses a
			// comma, e.g. 45.5 instead of "45,5".
			parameters.Add(LatitudeParameter, position.Latitude.ToString(CultureInfo.InvariantCulture.NumberFormat));
			parameters.Add(LongitudeParameter, position.Longitude.ToString(CultureInfo.InvariantCulture.NumberFormat));
		}
		var result = await Get<Dictionary<string, object>>(parameters, "Start", false, null, 3);
		return ParseNearbyData(result);
	}

#region Private methods

	/// <summary>
	/// Parses the service result.
	/// </summary>
	/// <param name="serviceResponse">The response of the WS call.</param>
	/// <returns>The fully parsed data.</returns>
	private GMNearbyData ParseNearbyData(Dictionary<string, object> serviceResponse)
	{
		// A null service response yields null rather than an empty GMNearbyData, so callers must
		// check for null.
		if (serviceResponse == null)
		{
			return null;
		}

		var result = new GMNearbyData();
		serviceResponse.ExtractValueFromServiceResult(NearbyCarsKey, a => ParseCarsBlock(a, result.NearbyCars));
		// Nearby cars and tracked trips share one parser and differ only in the target list.
		serviceResponse.ExtractValueFromServiceResult(TrackingDataKey, a => ParseCarsBlock(a, result.TrackingData));

		serviceResponse.ExtractValueFromServiceResult(UserActionsKey, a =>
		{
			if (a is JArray)
			{
				foreach (var jObj in (a as JArray).OfType<JObject>())
				{
					var actionDict = ((IDictionary<string, JToken>)jObj).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);

					var actionType = 0;
					// Stays null unless Data is a JSON object, which blocks the action from being
					// added below.
					Dictionary<string, object> actionData = null;

					actionDict.ExtractValueFromServiceResult(UserActionTypeKey, type => actionType = ParseUtils.ParseInt(type));
					actionDict.ExtractValueFromServiceResult(UserActionDataKey, data =>
					{
						if (data is JObject)
						{
							IDictionary<string, JToken> dataDict = data as JObject;
							actionData = dataDict.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
						}
					});

					// Actions with a type of 0 or less, or without a Data object, are skipped.
					if (actionType > 0 && actionData != null)
					{
						var type = (GMUserActionType)actionType;
						// Unrecognised types make ParseUserActionData return null, and that null
						// is still added to UserActions.
						result.UserActions.Add(ParseUserActionData(type, actionData));
					}
				}
			}

		});

		serviceResponse.ExtractValueFromServiceResult(NearbyRoutesKey, a =>
		{
			if (a is JArray)
			{
				foreach (var jObj in (a as JArray).OfType<JObject>())
				{
					var routeDict = ((IDictionary<string, JToken>)jObj).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
					var route = new GMFlexxRoute();
					route.UpdateFromDictionary(routeDict);
					result.FlexxRoutes.Add(route);
				}
			}
		});

		return result;
	}

	/// <summary>
	/// Parses a block containing a list of cars.
	/// </summary>
	/// <param name="data">The block data.</param>
	/// <param name="targetCollection">The collection to which parsed items are to be added.</param>
	private void ParseCarsBlock(object data, IList<GMCar> targetCollection)
	{
		if (data is JArray)
		{
			foreach (var jObj in (data as JArray).OfType<JObject>())
			{
				var carDict = ((IDictionary<string, JToken>)jObj).ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
				var parsedCar = ParseCarData(carDict);
				targetCollection.Add(parsedCar);
			}
		}
	}

	/// <summary>
	/// Parses a car dictionary from the web service into an instance of the GMCar class.
	/// </summary>
	/// <param name="dict">The input dictionary containing car details.</param>
	/// <returns>An instance of GMCar.</returns>
	private GMCar ParseCarData(Dictionary<string, object> dict)
	{
		var latitude = 0.0;
		var longitude = 0.0;
		// Heading defaults to NaN so a missing heading is distinguishable from a heading of 0
		// degrees.
		var heading = double.NaN;
		dict.ExtractValueFromServiceResult(LatitudeKey, a => latitude = ParseUtils.ParseDouble(a));
		dict.ExtractValueFromServiceResult(LongitudeKey, a => longitude = ParseUtils.ParseDouble(a));
		dict.ExtractValueFromServiceResult(HeadingKey, a => heading = ParseUtils.ParseDouble(a));

		GMPosition coords = null;
		// A zero latitude or longitude, including a missing one, is treated as "no position" and
		// the car gets null coordinates; a real position on the equator or prime meridian is lost
		// the same way.
		if (latitude != 0.0 && longitude != 0.0)
		{
			coords = new GMPosition(latitude, longitude);
			coords.Heading = heading;
		}

		var car = new GMCar(coords);

		dict.ExtractValueFromServiceResult(CarIDKey, a => car.CarID = a.ToString());
		dict.ExtractValueFromServiceResult(CompanyIDKey, a => car.CompanyID = a.ToString());
		dict.ExtractValueFromServiceResult(CompanyNameKey, a => car.CompanyName = a.ToString());
		dict.ExtractValueFromServiceResult(ETAKey, a => car.ETA = ParseUtils.ParseFloat(a));
		dict.ExtractValueFromServiceResult(OrderIDKey, a => car.OrderID = a.ToString());
		dict.ExtractValueFromServiceResult(BookingReferenceKey, a => car.BookingReference = a.ToString());
		dict.ExtractValueFromServiceResult(CompanyLogoKey, a => car.CompanyLogoURL = a.ToString());
		dict.ExtractValueFromServiceResult(CompanyRatingKey, a => car.CompanyRating = ParseUtils.ParseFloat(a));
		dict.ExtractValueFromServiceResult(DriverRatingKey, a => car.DriverRating = ParseUtils.ParseFloat(a));
		dict.ExtractValueFromServiceResult(CarStatusKey, a =>
		{
			var statusInt = ParseUtils.ParseInt(a);
			// The integer is cast without validation, so unknown status codes become undefined
			// GMCarStatus values.
			car.Status = (GMCarStatus)statusInt;
		});

		return car;
	}

	/// <summary>
	/// Parses an user action dictionary from the web service into its target <see cref="GMUserAction"/> type class.
	/// </summary>
	/// <param name="actionType">The action type to be parsed.</param>
	/// <param name="dict">The input dictionary containing action details.</param>
	/// <returns>Instance of one of the <see cref="GMUserAction"/> subclasses.</returns>
	private GMUserAction ParseUserActionData(GMUserActionType actionType, Dictionary<string, object> dict)
	{
		GMUserAction userAction = null;
		// Only RateTrip, PayForTrip and Generic map to classes; any other type returns null.
		if (actionType == GMUserActionType.RateTrip)
		{
			userAction = new GMRateTripUserAction();
		}
		else if (actionType == GMUserActionType.PayForTrip)
		{
			userAction = new GMPayForTripUserAction();
		}
		else if (actionType == GMUserActionType.Generic)
		{
			userAction = new GMGenericUserAction();
		}

		if (userAction != null)
		{
			userAction.UpdateFromDictionary(dict);
		}

		return userAction;
	}
#endregion

}
}
