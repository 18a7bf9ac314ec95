/*
 * Holds a trip receipt and fills it from a service result dictionary. UpdateFromDictionary hands
 * each server key to ExtractValueFromServiceResult with a callback that parses the value and
 * assigns one property. A property whose callback does not run keeps its earlier value. Money
 * fields are decimals parsed through ParseUtils, and GetFormattedAmount supplies text for Price
 * and Tax when the server sends none.
 */
using System;
using System.Collections.Generic;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Receipt of a trip as the Orders/receipt service returns it.
	/// </summary>
	public class GMReceipt : GMBaseModel
	{
		#region Properties

		public string OrderID { get; set; }
		public string ReferenceID { get; set; }
		public string CarID { get; set; }

		public string CompanyName { get; set; }
		public string CompanyPhone { get; set; }
		public string CompanyLogoURL { get; set; }
		public string CompanyOrganizationNumber { get; set; }

		/// <summary>
		/// The GMPaymentType value: 0 or 1 means paid in the car.
		/// </summary>
		public int PaymentMethod { get; set; }
		public string CreditCardType { get; set; }
		public string CardNumber { get; set; }
		public bool IsPaid { get; set; }

		public decimal Price { get; set; }
		public decimal Tax { get; set; }
		public decimal TaxPercentage { get; set; }
		public string FormattedPrice { get; set; }
		public string FormattedTax { get; set; }
		public decimal FerryCost { get; set; }
		public decimal TollRoadCost { get; set; }
		public decimal Tip { get; set; }
		public decimal Discount { get; set; }
		public decimal Extra { get; set; }
		public decimal CreditCardFee { get; set; }

		public string FromAddress { get; set; }
		public string FromAddressWithCity { get; set; }
		public string ToAddress { get; set; }
		public string ToAddressWithCity { get; set; }

		/// <summary>
		/// The destination; null when the trip had none.
		/// </summary>
		public string To { get { return ToAddress; } }

		public DateTime DepartureTime { get; set; }
		public DateTime PickupTime { get; set; }
		public DateTime ArrivalTime { get; set; }

		public float Rating { get; set; }
		public string UserFeedback { get; set; }

		#endregion

		/// <summary>
		/// This can be called again on an existing receipt. Only properties whose callbacks run
		/// change, except FormattedPrice and FormattedTax, which are reset on every call.
		/// </summary>
		public override void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
			base.UpdateFromDictionary(dictionary);

			dictionary.ExtractValueFromServiceResult("OrderId", a => OrderID = a.ToString());
			// Server keys do not always match the property names: BookingNumber fills ReferenceID,
			// and CompanyOrgnr, From and RatingFeedbackText fill CompanyOrganizationNumber,
			// FromAddress and UserFeedback.
			dictionary.ExtractValueFromServiceResult("BookingNumber", a => ReferenceID = a.ToString());
			dictionary.ExtractValueFromServiceResult("CarId", a => CarID = a.ToString());

			dictionary.ExtractValueFromServiceResult("CompanyName", a => CompanyName = a.ToString());
			dictionary.ExtractValueFromServiceResult("CompanyPhone", a => CompanyPhone = a.ToString());
			dictionary.ExtractValueFromServiceResult("CompanyLogoURL", a => CompanyLogoURL = a.ToString());
			dictionary.ExtractValueFromServiceResult("CompanyOrgnr", a => CompanyOrganizationNumber = a.ToString());

			dictionary.ExtractValueFromServiceResult("PaymentMethod", a => PaymentMethod = a.ParseInt());
			dictionary.ExtractValueFromServiceResult("CreditCardType", a => CreditCardType = a.ToString());
			dictionary.ExtractValueFromServiceResult("CardNumber", a => CardNumber = a.ToString());
			dictionary.ExtractValueFromServiceResult("IsPaid", a => IsPaid = a.ParseBoolean());

			dictionary.ExtractValueFromServiceResult("Price", a => Price = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("Tax", a => Tax = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("TaxPercentage", a => TaxPercentage = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("FerryCost", a => FerryCost = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("TollRoadCost", a => TollRoadCost = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("Tip", a => Tip = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("Discount", a => Discount = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("Extra", a => Extra = ParseUtils.ParseDecimal(a));
			dictionary.ExtractValueFromServiceResult("CreditCardFee", a => CreditCardFee = ParseUtils.ParseDecimal(a));
			// the server formats the amounts with their currency; without that, plain amounts
			FormattedPrice = GetFormattedAmount(Price, false);
			// These two defaults run on every call, even when Price or Tax is absent, so an older
			// formatted text is replaced by one built from the current amount. For example, under
			// an en-US culture a Price of 1234.5 gives "1,234.50".
			FormattedTax = GetFormattedAmount(Tax, false);
			// These reads must follow the defaults above; if they came first, the defaults would
			// overwrite the server's text.
			dictionary.ExtractValueFromServiceResult("FormattedPrice", a => FormattedPrice = a.ToString());
			dictionary.ExtractValueFromServiceResult("FormattedTax", a => FormattedTax = a.ToString());

			dictionary.ExtractValueFromServiceResult("From", a => FromAddress = a.ToString());
			dictionary.ExtractValueFromServiceResult("FromAddressWithCity", a => FromAddressWithCity = a.ToString());
			// ToAddress stays null unless the callback for the To key runs, and To reports that
			// null as no destination.
			dictionary.ExtractValueFromServiceResult("To", a => ToAddress = a.ToString());
			dictionary.ExtractValueFromServiceResult("ToAddressWithCity", a => ToAddressWithCity = a.ToString());

			// The three times go through ParseUtils.DateFromServerValue. On a new receipt, a time
			// whose callback does not run stays DateTime.MinValue.
			dictionary.ExtractValueFromServiceResult("DepartureTime", a => DepartureTime = ParseUtils.DateFromServerValue(a));
			dictionary.ExtractValueFromServiceResult("PickupTime", a => PickupTime = ParseUtils.DateFromServerValue(a));
			dictionary.ExtractValueFromServiceResult("ArrivalTime", a => ArrivalTime = ParseUtils.DateFromServerValue(a));

			dictionary.ExtractValueFromServiceResult("Rating", a => Rating = ParseUtils.ParseFloat(a));
			dictionary.ExtractValueFromServiceResult("RatingFeedbackText", a => UserFeedback = a.ToString());
		}

		/// <summary>
		/// The amount with two decimals; null for zero when omitZero is set, so the row is left out.
		/// </summary>
		public string GetFormattedAmount(decimal amount, bool omitZero)
		{
			// N2 uses the current culture's separators. GetFormattedAmount(0, true) gives null,
			// while GetFormattedAmount(0, false) gives "0.00" under en-US. With omitZero set, any
			// nonzero amount is still formatted.
			return omitZero && amount == 0 ? null : amount.ToString("N2");
		}
	}
}
