/*
 * Builds booking requests for the "Orders" service and turns its replies into app models, using
 * the Get, Post and Delete helpers of GMBaseService. PostOrder assembles a key/value body from the
 * order and the current user, saves it in LastSentParameters and then reads the reply either as a
 * JSON object or as a bare quoted string. GetAllOrders, GetOrderHistory and GetOrderWithID all
 * pass each returned dictionary through GetOrderFromDictionary, which can reject an entry by
 * returning null. The tracking, company and receipt methods read named fields from a dictionary
 * reply, and any field that is missing keeps its default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Services
{
    public class GMOrdersService:GMBaseService
    {
        /// <summary>
        /// Key names used both in the booking body and when reading orders back. The exact spelling
        /// and casing matter because the lookups use these strings as they stand.
        /// </summary>
        const string FromKey = "From";
        const string ToKey = "To";
        const string LatitudeKey = "Latitude";
        const string LongitudeKey = "Longitude";
        const string PaymentIDKey = "PaymentId";
        const string ClientNameKey = "ClientName";
        const string DateKey = "PickupTime";
        const string PhoneKey = "PhoneNumber";
        const string CompanyKey = "companyID";
        const string ActiveKey = "active";
        const string FavoriteKey = "favorite";
        const string OrderPropertiesKey = "Properties";
        const string StatusKey = "OrderStatus";
        const string PassengersKey = "Passengers";
        const string MessageToCarKey = "MessageToCar";
        const string PriceOfferIdKey = "PriceOfferId";
        const string CampaignIDKey = "CampaignId";

        /// <summary>
        /// BookingReferenceKey and BookingNumberKey hold the same string. The first is used when
        /// reading orders and the second when reading the PostOrder reply.
        /// </summary>
        const string BookingReferenceKey = "BookingNumber";
        const string BookRefKey = "bookRef";
        const string BookingNumberKey = "BookingNumber";
        const string ResponseStatusKey = "Status";
        const string ErrorKey = "errorMessage"; 
        const string OrderNumberKey = "orderNumber";
        const string CarIDKey = "CarId";
        /// <summary>
        /// This key is already lower case. CarId, Latitude and Longitude are lowered at the call
        /// site in GetTripStatus instead.
        /// </summary>
        const string TripStatusKey = "tripstatus";

        const string OrderIDKey = "OrderId";
        const string OrderDateKey = "OrderDate";
        const string RatingKey = "Rating";
        const string TextFeedbackKey = "RatingFeedbackText";
        const string PriceKey = "Price";
        const string TaxKey = "Tax";
        const string TaxPercentageKey = "TaxPercentage";
        const string IsPaidKey = "IsPaid";
        const string CompanyNameKey = "CompanyName";
        const string CompanyLogoKey = "CompanyLogoURL";
        const string CompanyPhoneKey = "CompanyPhone";
        const string OrderIsFinishedKey = "IsFinished";
        const string OrderCanCancelKey = "CanCancel";
        const string OrderHasReceiptKey = "HasReceipt";
        const string CompanyOrganizationNumberKey = "CompanyOrgnr";

        /// <summary>
        /// "Id" does two jobs: it is the query parameter for receipts, and it is a response key
        /// read by PostOrder and GetBookingRef.
        /// </summary>
        const string OrderIDParameter = "Id";
        const string PaymentTypeParameter = "PaymentMethod";

        public GMOrdersService():base("Orders")
        {
        }

        /// <summary>
        /// Builds the booking body and returns a GMBookingResult. A JSON object reply fills
        /// OrderID, ReferenceID and Error. A plain string reply fills only OrderID or Error.
        /// </summary>
        public async Task<GMBookingResult> PostOrder(GMOrder order, GMPaymentType selectedPaymentMethod)
        {
            var newBookingDictionary = new Dictionary<string,object> ();
            newBookingDictionary.Add (FromKey, GMOrderAddress.FromGMAddress (order.PickUpPoint).ToDictionary ());

            if (order.Destination != null)
                newBookingDictionary.Add (ToKey, GMOrderAddress.FromGMAddress (order.Destination).ToDictionary ());

            if(!string.IsNullOrEmpty(App.CurrentUser.Name))
                newBookingDictionary.Add (ClientNameKey, App.CurrentUser.Name); 

            // A pickup time in the past is replaced by the current time. For example, an order
            // dated ten minutes ago is sent with the time of sending.
            var dateToSend = order.Date > System.DateTime.Now ? order.Date : System.DateTime.Now;
            newBookingDictionary.Add (DateKey, ParseUtils.DateToServerDateString (dateToSend));
            newBookingDictionary.Add (PhoneKey, App.CurrentUser.FullPhoneNumber);
            newBookingDictionary.Add (CompanyKey, order.TripOption.Company.ID);

            newBookingDictionary.Add (PassengersKey, order.Passengers);
            // Properties and the payment method are sent as their integer enum values, not as
            // names.
            newBookingDictionary.Add (OrderPropertiesKey, (int)order.Properties);

            newBookingDictionary.Add (PaymentTypeParameter, (int)selectedPaymentMethod);

            if (!string.IsNullOrEmpty (order.MessageToCar))
                newBookingDictionary.Add (MessageToCarKey, order.MessageToCar);

            // The offer and campaign IDs are each added only when the trip has a cost and that ID
            // is non-null.
            if (order.TripOption.Cost != null) {
                if (order.TripOption.Cost.OfferId != null)
                    newBookingDictionary.Add (PriceOfferIdKey, order.TripOption.Cost.OfferId);
                if (order.TripOption.Cost.CampaignID != null)
                    newBookingDictionary.Add (CampaignIDKey, order.TripOption.Cost.CampaignID);
            }

            // The body is saved before the request, so it is recorded even if Post throws.
            LastSentParameters = newBookingDictionary;

            var responseString = await Post<string>(newBookingDictionary, null, null, null, 3, TimeSpan.FromSeconds(90));
            Dictionary<string,object> postResponse = null;

            //	try to parse the response JSON, only log the error if failed
            //	some backend calls do returns just the booking ID without json, we need to process this later too
            try {
                // A reply that is not a JSON object lands in the catch block. That leaves
                // postResponse null, so control moves on to the plain-string handling below.
                postResponse = JsonConvert.DeserializeObject<Dictionary<string,object>> (responseString);
            } catch (Exception e) {
                GMLog.Log ("Unable to process booking response: {0}", e);
            }

            string bookRef = null;
            string errorMessage = null;
            string orderID = null;

            // On the JSON path each field comes from its own key: BookingNumber, errorMessage and
            // Id. A missing key leaves that field null.
            if (postResponse!=null) {
                ParseUtils.ExtractValueFromServiceResult (postResponse, BookingNumberKey, 
                    (br) => bookRef = br.ToString ());
                ParseUtils.ExtractValueFromServiceResult (postResponse, ErrorKey, 
                    (error) => errorMessage = error.ToString ());
                ParseUtils.ExtractValueFromServiceResult (postResponse, OrderIDParameter, 
                                                          (id) => orderID = id.ToString());
                return new GMBookingResult {
					OrderID = orderID,
					ReferenceID = bookRef,
                    Error = errorMessage
                };
            }

            if (!string.IsNullOrEmpty (responseString)) {
                // Removes quote and backslash characters so that a JSON-encoded string such as
                // "\"abc\"" becomes abc before the GUID test.
                responseString = responseString.Replace ("\"", "").Replace ("\\", "");
            }

            //	assume the returned value is just the plain ID string, trim the potential "" characters
            Guid testGUID;
            // Only a GUID-shaped reply counts as success, and it is stored as OrderID while
            // ReferenceID stays unset. Any other non-empty text becomes Error. A null or empty
            // reply leaves both fields null.
            if (Guid.TryParse (responseString, out testGUID)) {
                bookRef = responseString;
            } else {
                errorMessage = responseString;
            }

            return new GMBookingResult {
                OrderID = bookRef,
                Error = errorMessage
            };
        }

        /// <summary>
        /// bool.ToString sends "True" or "False". Orders that GetOrderFromDictionary rejects are
        /// dropped from the list.
        /// </summary>
        public async Task<List<GMOrder>> GetAllOrders(bool active = false)
        {
            var result = new List<GMOrder> ();
            var getParams = new Dictionary<string,object> { { ActiveKey, active.ToString () } };
            var orders = await Get<List<Dictionary<string,object>>> (getParams);
            foreach (var order in orders) {
                var newOrder = GetOrderFromDictionary (order);
                if (newOrder != null)
                    result.Add (newOrder);
            }
            return result;
        }

        /// <summary>
        /// Uses the "history" sub-path with no parameters, filtered the same way as GetAllOrders.
        /// </summary>
        public async Task<List<GMOrder>> GetOrderHistory()
        {
            var result = new List<GMOrder> ();
            var orders = await Get<List<Dictionary<string,object>>> (null, "history");
            foreach (var order in orders) {
                var newOrder = GetOrderFromDictionary (order);
                if (newOrder != null)
                    result.Add (newOrder);
            }
            return result;
        }

        public async Task<GMOrder> GetOrderWithID(string orderID)
        {
            // The ID is put into the path as a query string instead of going through the parameter
            // dictionary, so it is concatenated exactly as given.
            var response = await Get<Dictionary<string,object>>(null, "?id=" + orderID);
            return GetOrderFromDictionary (response);
        }

        public async Task<GMTracking> GetTripStatus(string bookingRef)
        {
            var response = await Get<Dictionary<string,object>>(new Dictionary<string, object>{{OrderNumberKey, bookingRef}});
            var result = new GMTracking ();

            // Field names are matched in lower case here, for example "carid" and "latitude".
            // tripstatus is parsed as an int and cast to GMCarStatus.
            ParseUtils.ExtractValueFromServiceResult (response, CarIDKey.ToLower(), 
                (a) => result.CarID = a.ToString());
            // Status is set before extraction so that it stays Unknown when the reply has no
            // tripstatus key.
            result.Status = GMCarStatus.Unknown;
            ParseUtils.ExtractValueFromServiceResult (response, TripStatusKey, 
                (a) => result.Status = (GMCarStatus)int.Parse (a.ToString ()));
            ParseUtils.ExtractValueFromServiceResult (response, ErrorKey, 
                (a) => result.ErrorMessage = a.ToString());
            ParseUtils.ExtractValueFromServiceResult (response, LatitudeKey.ToLower (), 
                (a) => result.Latitude = ParseUtils.ParseDouble (a));
            ParseUtils.ExtractValueFromServiceResult (response, LongitudeKey.ToLower (), 
                (a) => result.Longitude = ParseUtils.ParseDouble (a));
                
            return result;
        }

        /// <summary>
        /// Sends a delete with no parameters, so the server alone decides which order counts as
        /// last.
        /// </summary>
        public async Task DeleteLastOrder()
        {
            await Delete<Dictionary<string,object>> (null);
        }

        public async Task DeleteOrder(string orderID)
        {
            // The order is keyed by IDParameter, not by this class's OrderIDParameter.
            var deleteParams = new Dictionary<string,object> {
                { IDParameter, orderID },
            };
            await Delete<Dictionary<string,object>> (deleteParams);
        }

        public async Task RemoveOrderFromHistory(string orderID)
        {
			// Hides an order by issuing a GET to hide/{orderID}. The byte reply is awaited but
			// ignored.
			await Get<byte []>(null, string.Format ("hide/{0}", orderID));
        }

        public async Task<GMCompany> GetOrderCompany(string orderID)
        {
            var getParams = new Dictionary<string,object> {
                { IDParameter, orderID }
            };
           
            // Company details are read from the receipt reply for the order. Name, phone and logo
            // URL stay at their defaults when a field is absent.
            var debug = await Get<Dictionary<string,object>>(getParams, "receipt", false, null, 3, TimeSpan.FromSeconds(15));
            var company = new GMCompany ();
            ParseUtils.ExtractValueFromServiceResult (debug, CompanyNameKey, (a) => company.Name = a.ToString ());
            ParseUtils.ExtractValueFromServiceResult (debug, CompanyPhoneKey, (a) => company.PhoneNumber = a.ToString ());
            ParseUtils.ExtractValueFromServiceResult (debug, CompanyLogoKey, (a) => company.LogoURL = a.ToString ());
            return company;
        }

        public async Task<GMReceipt> GetReceipt(string bookingRef)
        {
            var getParams = new Dictionary<string,object> {
                { OrderIDParameter, bookingRef }
            };

            // Uses the same receipt path as GetOrderCompany but with the "Id" key. GMReceipt fills
            // itself from the whole dictionary.
            var response = await Get<Dictionary<string,object>>(getParams, "receipt", false, null, 3, TimeSpan.FromSeconds(15));

            var result = new GMReceipt ();
            result.UpdateFromDictionary (response);
            return result;
        }

        public async Task EmailReceipt(string orderID)
        {
            var getParams = new Dictionary<string,object> {
                { OrderIDParameter, orderID }
            };
            // Asks the server to email the receipt, and the reply body is discarded.
            await Get<byte[]>(getParams, "EmailReceipt");
        }

        #region private methods

        /// <summary>
        /// Tries bookRef, then Id, then OrderId, and returns the first key that is present with a
        /// non-null value. Returns null when none of them qualify.
        /// </summary>
        string GetBookingRef(Dictionary<string, object> orderDict)
        {
            if (orderDict.ContainsKey (BookRefKey) && orderDict [BookRefKey] != null)
                return orderDict [BookRefKey].ToString ();
            else if (orderDict.ContainsKey (OrderIDParameter) && orderDict [OrderIDParameter] != null)
                return orderDict [OrderIDParameter].ToString ();
            else if (orderDict.ContainsKey (OrderIDKey) && orderDict [OrderIDKey] != null)
                return orderDict [OrderIDKey].ToString ();

            return null;
        }

        GMOrder GetOrderFromDictionary(Dictionary<string,object> orderDict)
        {
            //	new order status determines if the API returned a regular GMOrder
            //	or something like identity verification needed / etc...
            var order = new GMOrder ();
            ParseUtils.ExtractValueFromServiceResult (orderDict, StatusKey, 
                (statusObj) => order.Status = (GMOrderStatus)ParseUtils.ParseInt (statusObj));
            ParseUtils.ExtractValueFromServiceResult (orderDict, BookingReferenceKey, (a)=>order.ReferenceID = a.ToString());
            // Status is read first because it decides whether an entry without a BookingNumber is
            // kept. Only CustomerIdentificationNeeded and PrePayOrder entries survive without one,
            // and every other entry returns null.
            if (string.IsNullOrEmpty (order.ReferenceID) && order.Status != GMOrderStatus.CustomerIdentificationNeeded 
                && order.Status != GMOrderStatus.PrePayOrder) {
                return null;
            }

            order.ID = GetBookingRef (orderDict);
            // The dictionary indexer needs both From and To keys to exist. A null value, or a
            // value that is not a JSON object, just leaves that address unset.
            var fromDict = orderDict [FromKey] as Newtonsoft.Json.Linq.JObject;
            var toDict = orderDict [ToKey] as Newtonsoft.Json.Linq.JObject;
            if (fromDict != null) {
                // Newtonsoft hands back nested objects as JObject. Converting one to a
                // string-to-JToken dictionary gives GMOrderAddress.FromDictionary the shape it
                // reads.
                var pickupDict = fromDict.ToDictionary<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>, string, object> (o => o.Key, o => (object)o.Value);
                order.PickUpPoint = GMOrderAddress.FromDictionary (pickupDict).ToGMAddress ();
            }
            if (toDict != null ) {
                var destinationDict = toDict.ToDictionary<KeyValuePair<string, Newtonsoft.Json.Linq.JToken>, string, object> (o => o.Key, o => (object)o.Value);
                order.Destination = GMOrderAddress.FromDictionary (destinationDict).ToGMAddress ();
            }
            
            ParseUtils.ExtractValueFromServiceResult (orderDict, DateKey, (dateObj) => 
                order.Date = ParseUtils.DateFromServerValue (dateObj));
            ParseUtils.ExtractValueFromServiceResult (orderDict, OrderCanCancelKey, 
                (a) => order.CanCancel = ParseUtils.ParseBoolean (a));
            ParseUtils.ExtractValueFromServiceResult (orderDict, OrderIsFinishedKey, 
                (a) => order.IsFinished = ParseUtils.ParseBoolean (a));
            ParseUtils.ExtractValueFromServiceResult (orderDict, OrderHasReceiptKey, 
                (a) => order.HasReceipt = ParseUtils.ParseBoolean (a));
            // A canceled order is never offered for cancellation, even if the server reported
            // CanCancel as true.
            if (order.Status == GMOrderStatus.Canceled && order.CanCancel)
                order.CanCancel = false;
            return order;
        }
        #endregion 
    }
}
