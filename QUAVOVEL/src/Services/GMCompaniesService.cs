/*
 * Fetches taxi company trip options from a companies endpoint, and posts trip ratings.
 * GetOptionsInArea searches around a point with an optional radius. GetOptions searches along a
 * route using the "wPrice" path. Both build a query dictionary, call the inherited Get and pass
 * the list of raw records to ParseServiceResult. ParseServiceResult turns each record into a
 * GMTripOption holding a GMCompany, and passes the cost object to GetCostFromObject, which
 * normalizes price and discount. RateTrip posts to "rate/" and ignores the response body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Services
{
	public class GMCompaniesService : GMBaseService
	{
		/// <summary>
		/// Query parameter names sent with requests; the *Key constants below are names of fields
		/// read from each returned record.
		/// </summary>
		const string LatitudeParameter = "lat";
		const string LongitudeParameter = "lng";
		const string RadiusParameter = "radius";
		const string FromParameter = "from";
		const string ToParameter = "to";
		const string StartTimeParamter = "startTime";
		const string PickUpTimeParameter = "pickuptime";
		const string PeopleParameter = "people";
		const string PropertiesParameter = "properties";

		const string CompanyIDKey = "Id";
		const string IsFlexxKey = "isFlexx";
		const string CompanyNameKey = "Name";
		const string CompanyLogoKey = "Logo";
		const string CompanyRatingKey = "Rating";
		const string CompanyPhoneKey = "Phone";
		const string CompanyDescriptionKey = "Description";
		const string CompanySupportsPaymentsKey = "InAppPayment";
		const string CompanySupportsBigCarsKey = "HasMaxiTaxi";
		const string CompanyIsFavoriteKey = "IsFavorite";
		const string CostKey = "Costs";
		const string CostPriceKey = "Price";
		const string CostDistanceKey = "Distance";
		const string CostWaitingTimeKey = "WaitingTime";
		const string CostDurationKey = "Duration";
		const string CostIsFixedKey = "FixedPrice";
		const string CostPassengersKey = "Seats";
		const string CostOfferIdKey = "OfferId";
		const string CostDiscountKey = "Discount";
		const string CostOriginalPriceKey = "PriceBeforeDiscount";
		const string CostIsDirectOrderKey = "DirectOrder";
		const string CostCurrencyKey = "Currency";
		const string CompanyMessageKey = "Message";
		const string CampaignIDKey = "CampaignId";
		/// <summary>
		/// Unlike the neighbouring keys, this one is sent as a query parameter by GetOptions and is
		/// not read from responses.
		/// </summary>
		const string CampaignCodeKey = "discountCode";
		const string CampaignDiscountKey = "DiscountCampaign";

		/// <summary>
		/// Each of these boolean fields, when true, ORs one GMOrderProperties bit into the
		/// company's SupportedOptions.
		/// </summary>
		const string AllowsWheelchairKey = "Wheelchair";
		const string AllowsStationWagonKey = "Luggage";
		const string AllowsChildSeatKey = "ChildSeat";
		const string AllowsSmallChildSeatKey = "ChildSeatSmall";
		const string AllowsLargeChildSeatKey = "ChildSeatLarge";
		const string CanChoosePassengersKey = "CanChooseNumberOfPassengers";
		const string CanAddAdditionalPropertiesKey = "CanAddAdditionalProperties";
		const string CanAddCampaignCodeKey = "CanAddCampaignCode";
		const string CanAddMessageToCarKey = "CanAddMessageToCar";

		const string OrderRefKey = "orderRef";
		const string RatingKey = "rating";
		const string RatingTextKey = "ratingText";

		public GMCompaniesService() : base("Companies")
		{	
		}

		/// <summary>
		/// Coordinates are formatted with the invariant culture so the decimal separator is a dot
		/// whatever the device locale.
		/// </summary>
		public async Task<List<GMTripOption>> GetOptionsInArea(double latitude, double longitude, DateTime pickUpTime, 
			ushort passengers, GMOrderProperties properties = GMOrderProperties.None, double? radius = null)
		{
			var parameters = new Dictionary <string, object> ();
			parameters.Add(LatitudeParameter, latitude.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			parameters.Add(LongitudeParameter, longitude.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			parameters.Add(PickUpTimeParameter, pickUpTime.DateToServerDateString());
			// The combined flags are sent as their integer value; None omits the parameter
			// entirely.
			if (properties != GMOrderProperties.None)
				parameters.Add(PropertiesParameter, ((int)properties).ToString());

			// A passenger count of zero leaves the people filter out of the query.
			if (passengers > 0)
				parameters.Add(PeopleParameter, passengers);

			if (radius.HasValue)
			{
				// Convert.ToInt32 rounds to the nearest integer, with ties to even: 3.7 becomes 4
				// and 2.5 becomes 2.
				int iRadius = Convert.ToInt32(radius.Value);
				parameters.Add(RadiusParameter, iRadius.ToString());
			}

			var result = await Get<List<Dictionary <string, object>>>(parameters);

			return ParseServiceResult(result, passengers);
		}

		/// <summary>
		/// Unlike the area search, people is always sent (default 1). The campaign code is sent
		/// whenever it is non-null, so an empty string is still included.
		/// </summary>
		public async Task<List<GMTripOption>> GetOptions(GMAddress from, GMAddress to, DateTime when, int people = 1, GMOrderProperties properties = GMOrderProperties.None, string campaignCode = null)
		{
			var parameters = new Dictionary <string, object> ();
			parameters.Add(FromParameter, from.Position.ToCoordinateString());
			parameters.Add(ToParameter, to.Position.ToCoordinateString());
			parameters.Add(StartTimeParamter, when.DateToServerDateString());
			parameters.Add(PeopleParameter, people.ToString());
			if (properties != GMOrderProperties.None)
				parameters.Add(PropertiesParameter, ((int)properties).ToString());
			if (campaignCode != null)
				parameters.Add(CampaignCodeKey, campaignCode);

			var result = await Get<List<Dictionary <string, object>>>(parameters, "wPrice");

			return ParseServiceResult(result, (ushort)people);
		}

		/// <summary>
		/// The rating is cast to int, which truncates toward zero, so 4.8 is sent as 4. The text is
		/// added only when it is non-empty.
		/// </summary>
		public async Task RateTrip(string bookingRef, float rating, string ratingText)
		{
			var parameters = new Dictionary <string, object> ();
			parameters.Add(IDParameter, bookingRef);
			parameters.Add(RatingKey, (int)rating);
			if (!string.IsNullOrEmpty(ratingText))
			{
				parameters.Add(RatingTextKey, ratingText);
			}

            await Post<byte[]>(parameters, "rate/");
		}

		/// <summary>
		/// Produces one option per record, in server order. A null list throws when enumerated.
		/// Fields are assigned only inside the extraction callbacks, so the model defaults hold
		/// unless a callback sets them.
		/// </summary>
		private List<GMTripOption> ParseServiceResult(List<Dictionary <string, object>> serviceResult, ushort passengers)
		{
			var companies = new List<GMTripOption>();
			var i = 0;

			foreach (var result in serviceResult)
			{
				var company = new GMCompany();
				var option = new GMTripOption();

				ParseUtils.ExtractValueFromServiceResult(result, CompanyIDKey, (id) => { company.ID = (string)id; });
				ParseUtils.ExtractValueFromServiceResult(result, CompanyNameKey, (name) => { company.Name = (string)name; });
				ParseUtils.ExtractValueFromServiceResult(result, CompanyLogoKey, (logo) => { company.LogoURL = (string)logo; });
				ParseUtils.ExtractValueFromServiceResult(result, CompanyPhoneKey, (phone) => { company.PhoneNumber = (string)phone; });

				ParseUtils.ExtractValueFromServiceResult(result, CompanyRatingKey, (rating) => 
					{ company.Rating = ParseUtils.ParseFloat(rating); });

				// The server sends line breaks as the two characters backslash and n. They are
				// replaced with the platform newline, and a null value leaves Description unset.
				ParseUtils.ExtractValueFromServiceResult(result, CompanyDescriptionKey, (description) => 
					{ 
						if (description != null) 
						{
							  string val = (string)description;
							  company.Description = val.Replace("\\n", Environment.NewLine);
						}
					});

				ParseUtils.ExtractValueFromServiceResult(result, IsFlexxKey, (isFlexx) =>
					{ company.IsFlexx = ParseUtils.ParseBoolean(isFlexx); });

				// The company message is stored on the option rather than the company, with the
				// same newline replacement but no null check before ToString.
				ParseUtils.ExtractValueFromServiceResult(result, CompanyMessageKey, (companyMessage) =>
					{ string val = companyMessage.ToString (); option.CompanyMessage = val.Replace("\\n", Environment.NewLine); });

				ParseUtils.ExtractValueFromServiceResult(result, CompanyIsFavoriteKey, (isFavorite) => 
					{ company.IsFavorite = ParseUtils.ParseBoolean(isFavorite); });

				ParseUtils.ExtractValueFromServiceResult(result, CompanySupportsPaymentsKey, (paymentAvailable) => 
					{ company.SupportsInAppPayment = ParseUtils.ParseBoolean(paymentAvailable); });

				ParseUtils.ExtractValueFromServiceResult(result, CompanySupportsBigCarsKey, (bigCarsAvailable) => 
					{ company.SupportsMaxiTaxi = ParseUtils.ParseBoolean(bigCarsAvailable); });

				// A false value leaves the bit untouched, so SupportedOptions only ever gains
				// flags while parsing a record.
				ParseUtils.ExtractValueFromServiceResult(result, AllowsWheelchairKey, (allowsWheelchair) =>
					{ if (ParseUtils.ParseBoolean(allowsWheelchair)) { company.SupportedOptions = company.SupportedOptions | GMOrderProperties.Wheelchair; } });

				ParseUtils.ExtractValueFromServiceResult(result, AllowsStationWagonKey, (allowsStationWagon) =>
					{ if (ParseUtils.ParseBoolean(allowsStationWagon)) { company.SupportedOptions = company.SupportedOptions | GMOrderProperties.StationWagon; } });

				ParseUtils.ExtractValueFromServiceResult(result, AllowsChildSeatKey, (allowsChildSeat) =>
					{ if (ParseUtils.ParseBoolean(allowsChildSeat)) { company.SupportedOptions = company.SupportedOptions | GMOrderProperties.ChildSeatRegular; } });

				ParseUtils.ExtractValueFromServiceResult(result, AllowsSmallChildSeatKey, (AllowsSmallChildSeat) =>
					{ if (ParseUtils.ParseBoolean(AllowsSmallChildSeat)) { company.SupportedOptions = company.SupportedOptions | GMOrderProperties.ChildSeatSmall; } });

				ParseUtils.ExtractValueFromServiceResult(result, AllowsLargeChildSeatKey, (allowsLargeChildSeat) =>
					{ if (ParseUtils.ParseBoolean(allowsLargeChildSeat)) { company.SupportedOptions = company.SupportedOptions | GMOrderProperties.ChildSeatLarge; } });

				ParseUtils.ExtractValueFromServiceResult(result, CanChoosePassengersKey, (canChoosePassengers) =>
					{ company.CanChooseNumberOfPassengers = ParseUtils.ParseBoolean(canChoosePassengers); });

				ParseUtils.ExtractValueFromServiceResult(result, CanAddAdditionalPropertiesKey, (canAddAdditionalProperties) =>
					{ company.CanAddAdditionalProperties = ParseUtils.ParseBoolean(canAddAdditionalProperties); });

				ParseUtils.ExtractValueFromServiceResult(result, CanAddCampaignCodeKey, (canAddCampaignCode) =>
					{ company.CanAddCampaignCode = ParseUtils.ParseBoolean(canAddCampaignCode); });

				ParseUtils.ExtractValueFromServiceResult(result, CanAddMessageToCarKey, (canAddMessageToCar) =>
					{ company.CanAddMessageToCar = ParseUtils.ParseBoolean(canAddMessageToCar); });

				// Kept in a local so the same company-level string can be copied onto the parsed
				// cost below.
				string waitingTime = null;
				ParseUtils.ExtractValueFromServiceResult(result, CostWaitingTimeKey, (wTime) =>
					{ waitingTime = wTime.ToString(); });
				company.WaitingTime = waitingTime;

				// These set only the company-level flags. GetCostFromObject is called with nulls,
				// so each cost keeps its own FixedPrice and DirectOrder values.
				bool? isFixed = null;
				bool? isDirectOrder = null;
				ParseUtils.ExtractValueFromServiceResult(result, CostIsFixedKey, (fP) =>
				{ 
					// Convert.ToBoolean accepts a boolean or a "true"/"false" string, and throws
					// FormatException for any other string.
					isFixed = Convert.ToBoolean(fP);
					company.ArePricesFixed = isFixed.Value;
				});
				ParseUtils.ExtractValueFromServiceResult(result, CostIsDirectOrderKey, (dO) =>
				{ 
					isDirectOrder = Convert.ToBoolean(dO);
					company.DirectOrdersEnabled = isDirectOrder.Value;
				});

				// Costs may arrive as an array or as a single object. Any other shape leaves
				// option.Cost unset.
				if (result.ContainsKey(CostKey) && result[CostKey] != null)
				{
					var estimatesObj = result [CostKey];

					if (estimatesObj is JArray)
					{
						// Only the first element is used because of the break; an empty array
						// leaves Cost unset. An element that is not a JObject throws
						// InvalidCastException at the loop cast.
						foreach (JObject estimateObj in (JArray)estimatesObj)
						{
							var cost = GetCostFromObject(estimateObj, null, null);

							option.Cost = cost;

							cost.WaitingTime = waitingTime;

							// The currency comes from the company record, not from the cost
							// object, and its integer is cast straight to the Currency enum.
							ParseUtils.ExtractValueFromServiceResult(result, CostCurrencyKey, (c) => 
							{ var val = ParseUtils.ParseInt(c); cost.Currency = (Currency)val;
							});

							break;
						}
					}
					else if (estimatesObj is JObject)
					{
						GMTripCost cost = GetCostFromObject(estimatesObj as JObject, null, null);
						cost.WaitingTime = waitingTime;
						ParseUtils.ExtractValueFromServiceResult(result, CostCurrencyKey, (c) => 
							{ var val = ParseUtils.ParseInt(c); cost.Currency = (Currency)val;
						});
						option.Cost = cost;
					}
				}

				option.Company = company;

				companies.Add(option);

				i++;
			}

			return companies;
		}

		/// <summary>
		/// The JObject is converted to a string-to-object dictionary so the same extraction helper
		/// can read it. The values stay JTokens, which is why they are passed through ToString
		/// before Convert.
		/// </summary>
		GMTripCost GetCostFromObject(JObject obj, bool? isFixed, bool? isDirectOrder)
		{
			GMTripCost cost = null;

			var tempDictionary = obj.ToDictionary<KeyValuePair<string, JToken>, string, object>(kvp => kvp.Key, kvp => (object)kvp.Value);

			if (tempDictionary != null)
			{
				cost = new GMTripCost();

				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostPriceKey, (price) => { cost.Price = ParseUtils.ParseFloat(price); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostDistanceKey, (distance) => { cost.Distance = ParseUtils.ParseFloat(distance); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostDurationKey, (duration) => { cost.Duration = duration.ToString(); });
				// Defaults that apply when the cost object lacks Seats or DirectOrder.
				cost.Passengers = string.Empty;
				cost.IsDirectOrder = false;
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostPassengersKey, (passengers) => { cost.Passengers = passengers.ToString(); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostOfferIdKey, (id) => { cost.OfferId = id.ToString(); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostIsFixedKey, (isFixed_) => { cost.IsFixed = Convert.ToBoolean(isFixed_.ToString()); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostIsDirectOrderKey, (isDirectOrder_) => { cost.IsDirectOrder = Convert.ToBoolean(isDirectOrder_.ToString()); });

				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CampaignDiscountKey, (campaignDiscount) => 
					{ cost.CampaignDiscount = ParseUtils.ParseFloat(campaignDiscount); });

				// Parsed as a byte, so a non-integer or a value outside 0–255 throws instead of
				// clamping.
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostDiscountKey,  (discountPercentage) => { cost.DiscountPercentage = Convert.ToByte(discountPercentage.ToString()); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostOriginalPriceKey,  (priceBeforeDiscount) => { cost.PriceBeforeDiscount = ParseUtils.ParseFloat(priceBeforeDiscount); });
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CampaignIDKey, (campaignID) => { cost.CampaignID = campaignID.ToString(); });

				// Negative prices are clamped before the discount calculation, so the percentage
				// is measured against the clamped price.
				if (cost.Price < 0)
					cost.Price = 0;
			
				// The percentage is recomputed from the two prices, replacing the server value,
				// and the campaign discount is zeroed. For example, before 50 and price 40 gives
				// 100*10/50 = 20. When PriceBeforeDiscount is not higher, the server's Discount is
				// kept.
				if (cost.PriceBeforeDiscount > cost.Price)
				{
               		cost.DiscountPercentage = (byte)Math.Round(100 * (cost.PriceBeforeDiscount - cost.Price) / cost.PriceBeforeDiscount);
               		cost.CampaignDiscount = 0;
				}
           
				// Overrides apply only for non-null arguments; ParseServiceResult always passes
				// null.
				if (isFixed != null)
				{
					cost.IsFixed = isFixed.Value;
				}
				if (isDirectOrder != null)
				{
					cost.IsDirectOrder = isDirectOrder.Value;
				}

				// WaitingTimeValue is the numeric reading of this cost object's own WaitingTime
				// field, separate from the company-level string that the caller assigns to
				// WaitingTime.
				ParseUtils.ExtractValueFromServiceResult(tempDictionary, CostWaitingTimeKey,  (waitTimeValue) => 
				{ 
					cost.WaitingTimeValue = ParseUtils.ParseDouble(waitTimeValue);
				});
			}

			return cost;
		}
	}
}
