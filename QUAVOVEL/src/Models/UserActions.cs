/*
 * Models user actions that arrive from a service as key/value dictionaries, plus an order address
 * that converts between a dictionary, a location address and its own fields. Each action subclass
 * fixes its action type through the base constructor and fills its properties in
 * UpdateFromDictionary, which runs the base chain first so the order ID and booking reference are
 * read before the subclass's own keys. Values are pulled out by key through ParseUtils, with
 * numeric and date fields passed through its parse helpers. GMOrderAddress marks a missing
 * coordinate with NaN and leaves null fields out when it builds a dictionary, using the same key
 * names that FromDictionary reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Shared base for all user actions: it holds the action type and the order and booking
	/// identifiers that every subclass reads from the same dictionary keys.
	/// </summary>
	public abstract class GMUserAction: GMBaseModel
	{
		protected const string OrderIDKey = "OrderId";
		protected const string BookingReferenceKey = "BookingNumber";

		/// <summary>
		/// Set only by the constructor, so a subclass picks its type once through its base call and
		/// UpdateFrom never changes it.
		/// </summary>
		public GMUserActionType ActionType { get; private set; }
		public string OrderID { get; protected set; }
		public string BookingReference { get; protected set; }

		public GMUserAction(GMUserActionType actionType)
		{
			ActionType = actionType;
		}

		public override void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
			// The base model is updated first, then the two shared identifiers; subclasses call
			// this before reading their own keys.
			base.UpdateFromDictionary(dictionary);

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				OrderIDKey,
				a => OrderID = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				BookingReferenceKey,
				a => BookingReference = a.ToString());
		}

		public override string GetDiagnosticData()
		{
			// Starts from the base model's diagnostic text and appends one line per identifier, so
			// subclasses can extend the same report in turn.
			var sb = new StringBuilder(base.GetDiagnosticData());

			sb.AppendLine(string.Format("order ID: {0}", OrderID));
			sb.AppendLine(string.Format("booking ref: {0}", BookingReference));

			return sb.ToString();
		}

		/// <summary>
		/// Copies only the two identifiers from another action; the action type and any subclass
		/// fields stay as they are unless an override copies them.
		/// </summary>
		public virtual void UpdateFrom(GMUserAction otherAction)
		{
			OrderID = otherAction.OrderID;
			BookingReference = otherAction.BookingReference;
		}
	}


	/// <summary>
	/// Trip data shown when rating a ride: addresses, amounts, tax, currency, company branding and
	/// the pick-up time, all filled from the service dictionary.
	/// </summary>
	public class GMRateTripUserAction: GMUserAction
	{
		private const string FromKey = "From";
		private const string ToKey = "To";
		private const string AmountKey = "Amount";
		private const string TaxAmountKey = "Tax";
		private const string TaxPercentageKey = "TaxPercent";
		private const string CurrencyKey = "Currency";
		private const string CompanyLogoURLKey = "LogoUrl";
		private const string CompanyNameKey = "CompanyName";
		private const string DateKey = "Date";

		public string CompanyName { get; set; }
		public string CompanyLogoURL { get; set; }
		public System.Decimal AmountPaid { get; set; }
		public System.Decimal TaxAmount { get; set; }
		public System.Decimal TaxPercent { get; set; }
		public string Currency { get; set; }
		public string FromAddress { get; set; }
		public string ToAddress { get; set; }
		public System.DateTime PickUpTime { get; set; }

		public GMRateTripUserAction()
			: base(GMUserActionType.RateTrip)
		{ }

		public override void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			// Both addresses go through ProcessAddressString so the comma spacing is uniform
			// before display.
			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				FromKey,
				a => FromAddress = ProcessAddressString(a.ToString()));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ToKey,
				a => ToAddress = ProcessAddressString(a.ToString()));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				AmountKey,
				a => AmountPaid = QUAVOVEL.Utils.ParseUtils.ParseDecimal(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				TaxAmountKey,
				a => TaxAmount = QUAVOVEL.Utils.ParseUtils.ParseDecimal(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				TaxPercentageKey,
				a => TaxPercent = QUAVOVEL.Utils.ParseUtils.ParseDecimal(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CurrencyKey,
				a => this.Currency = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CompanyNameKey,
				a => CompanyName = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CompanyLogoURLKey,
				a => CompanyLogoURL = a.ToString());

			// The Date key is converted with the server date helper, not a plain string parse.
			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				DateKey,
				a => PickUpTime = QUAVOVEL.Utils.ParseUtils.DateFromServerValue(a));
		}

		/// <summary>
		/// Trims an address and rewrites its comma-separated parts with a single ", " between them.
		/// Example: " Main St ,12 ,, Town " is trimmed, split into "Main St ", "12 " and " Town"
		/// (the empty part between the two commas is dropped), and joined as "Main St, 12, Town".
		/// </summary>
		private string ProcessAddressString(string addressString)
		{
			// Null or empty input is returned unchanged, so a missing address stays null instead
			// of becoming an empty string.
			if(string.IsNullOrEmpty(addressString))
			{
				return addressString;
			}

			addressString = addressString.Trim();

			// RemoveEmptyEntries drops only zero-length parts; a part made of spaces, as in "a,
			// ,b", survives as an empty entry after trimming and gives "a, , b".
			var components = addressString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

			// Zero parts only happens when the trimmed text is nothing but commas, such as ",,,",
			// which is returned as is.
			if(components.Length == 0)
			{
				return addressString;
			}
			else if(components.Length == 1)
			{
				// A single part, as in "Oslo,", is returned trimmed without any comma: "Oslo".
				return components[0].Trim();
			}

			for(int i = 0; i < components.Length; i++)
			{
				components[i] = components[i].Trim(); 
			}

			addressString = string.Join(", ", components);

			return addressString;
		}
	}


	/// <summary>
	/// Payment details for a trip: amount, tax, tax rate, currency, company, the payment method ID
	/// and a masked card string.
	/// </summary>
	public class GMPayForTripUserAction: GMUserAction
	{
		private const string AmountKey = "Amount";
		private const string TaxAmountKey = "Tax";
		private const string TaxRateKey = "TaxPercent";
		private const string CurrencyKey = "Currency";
		private const string CompanyNameKey = "CompanyName";
		private const string CompanyLogoURLKey = "LogoUrl";
		private const string PaymentIDKey = "PaymentId";
		private const string PaymentCardKey = "PaymentCardMasked";
		private const string ToFromOrderIDKey = "Id";


		public decimal Amount { get; private set; }
		public decimal Tax { get; private set; }
		/// <summary>
		/// Unlike the decimal amounts, the tax rate is held and parsed as a float.
		/// </summary>
		public float TaxRate { get; private set; }
		public string Currency { get; private set; }
		public string CompanyName { get; private set; }
		public string CompanyLogoURL { get; private set; }
		public int PaymentMethodID { get; private set; }
		public string PaymentCardMasked { get; private set; }
		public string ToFromOrderID { get; private set; }

		public GMPayForTripUserAction()
			: base(GMUserActionType.PayForTrip)
		{ }

		public override void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				AmountKey,
				a => Amount = QUAVOVEL.Utils.ParseUtils.ParseDecimal(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CurrencyKey,
				a => this.Currency = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CompanyNameKey,
				a => CompanyName = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CompanyLogoURLKey,
				a => CompanyLogoURL = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				TaxAmountKey,
				a => Tax = QUAVOVEL.Utils.ParseUtils.ParseDecimal(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				TaxRateKey,
				a => TaxRate = QUAVOVEL.Utils.ParseUtils.ParseFloat(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				PaymentIDKey,
				a => PaymentMethodID = QUAVOVEL.Utils.ParseUtils.ParseInt(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				PaymentCardKey,
				a => PaymentCardMasked = a.ToString());

			// Reads the OrderId key again after the base has already read it, so the result is the
			// same value parsed through the same key.
			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				OrderIDKey,
				a => OrderID = a.ToString());

			// The "Id" key feeds ToFromOrderID, which is kept apart from the OrderId value above.
			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ToFromOrderIDKey,
				a => ToFromOrderID = a.ToString());
		}

		public override string GetDiagnosticData()
		{
			// Only amount, currency, payment method ID and company name are added to the base
			// report; tax, tax rate and card data are not written.
			var sb = new StringBuilder(base.GetDiagnosticData());

			sb.AppendLine(string.Format("amount: {0}", Amount));
			sb.AppendLine(string.Format("currency: {0}", this.Currency));
			sb.AppendLine(string.Format("payment method: {0}", PaymentMethodID));
			sb.AppendLine(string.Format("company name: {0}", CompanyName));

			return sb.ToString();
		}
	}


	/// <summary>
	/// Action that carries a whole order object to display, either passed to the constructor or
	/// copied from another action.
	/// </summary>
	public class GMShowOrderSummaryUserAction: GMUserAction
	{
		public GMOrder Order { get; set; }

		public GMShowOrderSummaryUserAction()
			: base(GMUserActionType.ShowOrderSummary)
		{ }

		/// <summary>
		/// Chains to the parameterless constructor so the ShowOrderSummary type is set before the
		/// order is stored.
		/// </summary>
		public GMShowOrderSummaryUserAction(GMOrder order)
			: this()
		{
			this.Order = order;
		}

		public override void UpdateFrom(GMUserAction otherAction)
		{
			base.UpdateFrom(otherAction);

			// The order is copied only when the other action is the same type; for any other
			// action type the current Order is kept and only the base identifiers change.
			if(otherAction is GMShowOrderSummaryUserAction)
			{
				this.Order = ((GMShowOrderSummaryUserAction) otherAction).Order;
			}
		}
	}


	/// <summary>
	/// Free-form prompt action: a title, content text, a list of action labels and optional indices
	/// marking the default and the destructive choice.
	/// </summary>
	public class GMGenericUserAction: GMUserAction
	{
		private const string IDKey = "Id";
		private const string TitleKey = "Title";
		private const string ContentKey = "Content";
		private const string ActionsKey = "Actions";
		private const string DefaultActionIndexKey = "DefaultActionIndex";
		private const string DestructiveActionIndexKey = "DestructiveActionIndex";
		private const string NeedsResponseKey = "NeedsResponse";

		public string ID { get; set; }
		public string Title { get; set; }
		public string Content { get; set; }
		public string[] Actions { get; set; }
		public int DestructiveActionIndex { get; set; }
		public int DefaultActionIndex { get; set; }
		public bool NeedsResponse { get; set; }

		public GMGenericUserAction()
			: base(GMUserActionType.Generic)
		{
			// Both indices start at -1, which is outside any array index, so an index the
			// dictionary never sets cannot point at the first label by accident.
			this.DestructiveActionIndex = -1;
			this.DefaultActionIndex = -1;
		}

		public override void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				IDKey,
				a => ID = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				TitleKey,
				a => Title = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ContentKey,
				a => Content = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				DefaultActionIndexKey,
				a => DefaultActionIndex = QUAVOVEL.Utils.ParseUtils.ParseInt(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				DestructiveActionIndexKey,
				a => DestructiveActionIndex = QUAVOVEL.Utils.ParseUtils.ParseInt(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ActionsKey,
				a =>
				{
					// Only a JSON array is accepted; any other value leaves Actions as it was,
					// which is null on a new instance. Each element is turned into a string with
					// ToString.
					if(a is JArray)
					{
						var actionsArray = (JArray) a;
						this.Actions = actionsArray.Select(x => x.ToString()).ToArray();
					}
				});

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				NeedsResponseKey,
				a => NeedsResponse = QUAVOVEL.Utils.ParseUtils.ParseBoolean(a));
		}
	}


	/// <summary>
	/// Address of an order in the service's flat field layout, with conversions to and from a
	/// dictionary and to and from the location GMAddress type.
	/// </summary>
	public class GMOrderAddress
	{
		private const string IDKey = "Id";
		private const string StreetNameKey = "StreetName";
		private const string HouseNumberKey = "HouseNumber";
		private const string HouseLetterKey = "HouseLetter";
		private const string CityAreaKey = "CityArea";
		private const string MunicipalityKey = "Municipality";
		private const string ZipCodeKey = "ZipCode";
		private const string LatitudeKey = "Latitude";
		private const string LongitudeKey = "Longitude";
		private const string ZoneKey = "Zone";
		private const string SpecificAddressKey = "SpecificAddress";
		private const string RouteStopKey = "RouteStop";

		public string ID { get; set; }
		public string SpecificAddress { get; set; }
		public string StreetName { get; set; }
		public string HouseNumber { get; set; }
		public string HouseLetter { get; set; }
		public string CityArea { get; set; }
		public string Municipality { get; set; }
		public string ZipCode { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string Zone { get; set; }
		public string RouteStop { get; set; }

		public GMOrderAddress()
		{
			// NaN stands for "no coordinate"; ToDictionary skips NaN values and ToGMAddress needs
			// both coordinates to be set before it uses a position.
			this.Latitude = double.NaN;
			this.Longitude = double.NaN;
		}

		/// <summary>
		/// Builds a dictionary with only the fields that are set: a null string or a NaN coordinate
		/// is left out, while an empty string is still written.
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			var dict = new Dictionary<string, object>();

			if(this.ID != null)
			{
				dict.Add(IDKey, this.ID);
			}

			if(this.StreetName != null)
			{
				dict.Add(StreetNameKey, this.StreetName);
			}

			if(this.HouseNumber != null)
			{
				dict.Add(HouseNumberKey, this.HouseNumber);
			}

			if(this.HouseLetter != null)
			{
				dict.Add(HouseLetterKey, this.HouseLetter);
			}

			if(this.CityArea != null)
			{
				dict.Add(CityAreaKey, this.CityArea);
			}

			if(this.Municipality != null)
			{
				dict.Add(MunicipalityKey, this.Municipality);
			}

			if(this.ZipCode != null)
			{
				dict.Add(ZipCodeKey, this.ZipCode);
			}

			if(! double.IsNaN(this.Latitude))
			{
				// Invariant culture keeps a dot as the decimal mark, so 59.91 is sent as "59.91"
				// under any device locale.
				dict.Add(LatitudeKey, this.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if(! double.IsNaN(this.Longitude))
			{
				dict.Add(LongitudeKey, this.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if(this.Zone != null)
			{
				dict.Add(ZoneKey, this.Zone);
			}

			if(this.SpecificAddress != null)
			{
				dict.Add(SpecificAddressKey, this.SpecificAddress);
			}

			if(this.RouteStop != null)
			{
				dict.Add(RouteStopKey, this.RouteStop);
			}

			return dict;
		}

		/// <summary>
		/// Reverses ToDictionary using the same keys; a null dictionary gives a null address, and
		/// coordinates start as NaN until the Latitude and Longitude keys are parsed.
		/// </summary>
		public static GMOrderAddress FromDictionary(Dictionary<string, object> dictionary)
		{
			if(dictionary == null)
			{
				return null;
			}

			var address = new GMOrderAddress();

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				IDKey,
				a => address.ID = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				StreetNameKey,
				a => address.StreetName = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				HouseNumberKey,
				a => address.HouseNumber = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				HouseLetterKey,
				a => address.HouseLetter = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				CityAreaKey,
				a => address.CityArea = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				MunicipalityKey,
				a => address.Municipality = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ZipCodeKey,
				a => address.ZipCode = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				LatitudeKey,
				a => address.Latitude = QUAVOVEL.Utils.ParseUtils.ParseDouble(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				LongitudeKey,
				a => address.Longitude = QUAVOVEL.Utils.ParseUtils.ParseDouble(a));

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				ZoneKey,
				a => address.Zone = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				SpecificAddressKey,
				a => address.SpecificAddress = a.ToString());

			QUAVOVEL.Utils.ParseUtils.ExtractValueFromServiceResult(dictionary,
				RouteStopKey,
				a => address.RouteStop = a.ToString());

			return address;
		}

		/// <summary>
		/// Maps a location address onto order fields, splitting the street number into a numeric
		/// house number and an optional letter; a null input gives null.
		/// </summary>
		public static GMOrderAddress FromGMAddress(QUAVOVEL.Location.GMAddress address)
		{
			if(address == null)
			{
				return null;
			}

			var result = new GMOrderAddress();

			if(address.StreetName != null)
			{
				result.StreetName = address.StreetName;
			}

			if(address.StreetNumber != null)
			{
				// Captures leading digits and at most one following letter from the first match in
				// the street number.
				var matchEvaluator = new System.Text.RegularExpressions.Regex("([0-9]+)([a-zA-Z]?)", System.Text.RegularExpressions.RegexOptions.CultureInvariant);
				var matches = matchEvaluator.Match(address.StreetNumber);

				int houseNumber = -1;
				string houseLetter = string.Empty;

				// Groups come in order: the whole match, the digits, then the letter. For "12B"
				// the whole match "12B" fails the int parse and is briefly stored as the letter,
				// "12" sets the number, and "B" then overwrites the letter. For "12" the whole
				// match sets the number, the digit group is ignored because a number is already
				// set, and the empty letter group leaves an empty letter.
				foreach(System.Text.RegularExpressions.Group @group in matches.Groups)
				{
					var str = @group.Value;

					int @int;

					if(int.TryParse(str, out @int))
					{
						if(houseNumber < 0)
						{
							houseNumber = @int;
						}
					}
					else
					{
						houseLetter = str;
					}
				}

				// Only a positive number is written, so "0" or a street number with no digits
				// leaves HouseNumber null.
				if(houseNumber > 0)
				{
					result.HouseNumber = houseNumber.ToString();
				}

				if(! string.IsNullOrEmpty(houseLetter))
				{
					result.HouseLetter = houseLetter;
				}
			}

			result.Municipality = address.City;
			result.Latitude = address.Position.Latitude;
			result.Longitude = address.Position.Longitude;

			// SpecificAddress takes the establishment name first, then a route stop name (which
			// also fills RouteStop), and a display name only when the address is flagged as
			// specific.
			if(! string.IsNullOrEmpty(address.EstablishmentName))
			{
				result.SpecificAddress = address.EstablishmentName;
			}
			else if(! string.IsNullOrEmpty(address.RouteStopName))
			{
				result.RouteStop = address.RouteStopName;
				result.SpecificAddress = address.RouteStopName;
			}
			else if(! string.IsNullOrEmpty(address.DisplayName) && address.IsSpecific)
			{
				result.SpecificAddress = address.DisplayName;
			}

			if(! string.IsNullOrEmpty(address.PostalCode))
			{
				result.ZipCode = address.PostalCode;
			}

			return result;
		}

		/// <summary>
		/// Rebuilds a location address from the order fields; a position is attached only when both
		/// coordinates are real numbers, otherwise the address is created without one.
		/// </summary>
		public QUAVOVEL.Location.GMAddress ToGMAddress()
		{
			QUAVOVEL.Location.GMAddress result = null;

			if(! double.IsNaN(this.Latitude) && !double.IsNaN(this.Longitude))
			{
				result = new QUAVOVEL.Location.GMAddress(new QUAVOVEL.Location.GMPosition {
					Latitude = this.Latitude,
					Longitude = this.Longitude
				});
			}
			else
			{
				result = new QUAVOVEL.Location.GMAddress();
			}

			result.StreetName = this.StreetName;

			// House number and letter are joined when both are present, so "12" and "B" give
			// "12B"; with no number the letter alone is not carried over.
			if(this.HouseNumber != null && this.HouseLetter != null)
			{
				result.StreetNumber = string.Format("{0}{1}", this.HouseNumber, this.HouseLetter);
			}
			else
			{
				result.StreetNumber = this.HouseNumber;
			}

			result.City = this.Municipality;

			// SpecificAddress always becomes the establishment name here, so an address built from
			// a route stop comes back with both EstablishmentName and RouteStopName set to the
			// stop name.
			if(! string.IsNullOrEmpty(this.SpecificAddress))
			{
				result.EstablishmentName = this.SpecificAddress;
			}

			if(! string.IsNullOrEmpty(this.ZipCode))
			{
				result.PostalCode = this.ZipCode;
			}

			if(! string.IsNullOrEmpty(this.RouteStop))
			{
				result.RouteStopName = this.RouteStop;
			}

			return result;
		}
	}
}
