using System;
using QUAVOVEL.UI;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Represents the trip cost associated with a specific order
	/// </summary>
	public class GMTripCost : GMBaseModel
	{
		#region Properties

		private string passengers;
		/// <summary>
		/// Gets or sets the passengers allowed, as a string
		/// </summary>
		/// <value>The passengers.</value>
		public string Passengers {
			get
			{
				return passengers;
			}
			set
			{
				if (passengers != value) {
					passengers = value;

					if (!String.IsNullOrEmpty (passengers)) {

						// Splitting on '-' with empty entries removed means "2-4" gives min 2 and
						// max 4, while a single value like "3" gives min and max both 3.
						var split = passengers.Split (new char[] {
							'-'
						}, StringSplitOptions.RemoveEmptyEntries);

						// UInt16.Parse throws on non-numeric or negative parts, and on a string
						// made only of dashes split is empty, so split[0] throws as well.
						MinPassnegers = UInt16.Parse (split [0]);
						MaxPassengers = UInt16.Parse (split [split.Length - 1]);
					} else {

						// A null or empty string falls back to a range of 1 to 16 passengers.
						MinPassnegers = 1;
						MaxPassengers = 16;
					}

					NotifyPropertyChanged ("Passengers");
				}
			}
		}

		/// <summary>
		/// Gets the min allowed passnegers.
		/// </summary>
		/// <value>The min passnegers.</value>
		public UInt16 MinPassnegers
		{ get; private set; }

		/// <summary>
		/// Gets the max allowed passengers.
		/// </summary>
		/// <value>The max passengers.</value>
		public UInt16 MaxPassengers
		{ get; private set; }

		/// <summary>
		/// Gets or sets the campaign identifier.
		/// </summary>
		/// <value>The campaign identifier.</value>
		public string CampaignID {
			get;
			set;
		}

		private float price;

		/// <summary>
		/// Gets or sets the price.
		/// </summary>
		/// <value>The price.</value>
		public float Price {
			get
			{
				return price;
			}
			set
			{
				// Exact float comparison, so any tiny difference counts as a change and raises a
				// notification.
				if (price != value) {
					price = value;

					NotifyPropertyChanged ("Price");
				}
			}
		}

		private bool isFixed;

		/// <summary>
		/// Gets a value indicating whether this <see cref="QUAVOVEL.Models.GMTripCost"/> is fixed/estimated cost.
		/// </summary>
		/// <value><c>true</c> if is fixed; otherwise, <c>false</c>.</value>
		public bool IsFixed {
			get
			{
				return isFixed;
			}
			set
			{
				if (isFixed != value) {
					isFixed = value;

					NotifyPropertyChanged ("IsFixed");

					// PriceTypeLabel and PriceDescriptionString are derived from IsFixed, so
					// bindings to them must be refreshed here as well.
					NotifyPropertyChanged ("PriceTypeLabel");
					NotifyPropertyChanged ("PriceDescriptionString");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is a direct order to a specified driver.
		/// </summary>
		/// <value><c>true</c> if is direct order; otherwise, <c>false</c>.</value>
		public bool IsDirectOrder {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the distance in meters.
		/// </summary>
		/// <value>The distance.</value>
		public float Distance {
			get;
			set;
		}

		private float campaignDiscount;

		/// <summary>
		/// Gets or sets the campaign discount (in local currency).
		/// </summary>
		/// <value>The campaign discount.</value>
		public float CampaignDiscount {
			get
			{
				return campaignDiscount;
			}
			set
			{
				if (campaignDiscount != value) {
					campaignDiscount = value;

					NotifyPropertyChanged ("CampaignDiscount");
				}
			}
		}

		/// <summary>
		/// The estimated trip duration in minutes
		/// </summary>
		private string duration;
		public string Duration {
			get
			{
				return duration;
			}
			set
			{
				if (duration != value) {
					duration = value;

					NotifyPropertyChanged ("Duration");
					// DurationInMinutes only echoes Duration or a fallback, so it changes whenever
					// Duration does.
					NotifyPropertyChanged ("DurationInMinutes");
				}
			}
		}

		/// <summary>
		/// Gets or sets the waiting time value (in minutes).
		/// </summary>
		/// <value>The waiting time value.</value>
		public double WaitingTimeValue {
			get;
			set;
		}

		/// <summary>
		/// The estimated waiting time in minutes
		/// </summary>
		private string waitingTime;
		public string WaitingTime {
			get
			{
				return waitingTime;
			}
			set
			{
				if (waitingTime != value) {
					waitingTime = value;

					NotifyPropertyChanged ("WaitingTime");
					// WaitingTimeLabel is built from WaitingTime, so its binding needs refreshing
					// too.
					NotifyPropertyChanged ("WaitingTimeLabel");
				}
			}
		}

		public float DistanceInKm {
			get
			{
				// Distance is in meters, so 2500 gives 2.5 km.
				return Distance / 1000.0f;
			}
		}

		public string WaitingTimeLabel {
			get
			{
				var time = WaitingTime;
				if (String.IsNullOrEmpty (time)) {
					// An empty time shows the localized "Unknown" text in place of a number of
					// minutes.
					time = LocalizationHelper.GetLocalizedString ("Unknown");
				} else {
					time = String.Format (
						"{0} {1}",
						time,
						LocalizationHelper.GetLocalizedString ("Minutes"));
				}

				// Both branches above leave time non-empty unless the localized lookup returns
				// empty, so String.Empty is returned only in that case.
				if (!String.IsNullOrEmpty (time)) {
					return String.Format (
						LocalizationHelper.GetLocalizedString ("Format_WaitTime"),
						time);
				}

				return String.Empty;
			}
		}

		public string DurationInMinutes {
			get
			{
				if (!String.IsNullOrEmpty (Duration)) {
					return Duration;
				}

				return LocalizationHelper.GetLocalizedString ("Order_CostUnknown");
			}
		}

		public string PriceDescriptionString {
			get
			{
				// A price of zero or less is treated as not known yet and shows the "price
				// unknown" text.
				if (Price > 0) {
					// For example, a price of 12.5 with currency EUR and a fixed price gives "12.5
					// EUR (Fixed)", using the localized fixed label.
					return String.Format ("{0} {1} ({2})", Price, CurrencyLabel, PriceTypeLabel);
				}

				return LocalizationHelper.GetLocalizedString ("Order_PriceUnknown");
			}
		}

		/// <summary>
		/// Gets or sets the ID of the offer that generated this estimate.
		/// </summary>
		/// <value>The offer identifier.</value>
		public string OfferId
		{ get; set; }

		private float priceBeforeDiscount;
		/// <summary>
		/// Gets or sets the price of the trip before applying discounts.
		/// </summary>
		public float PriceBeforeDiscount {
			get
			{
				return priceBeforeDiscount;
			}
			set
			{
				if (priceBeforeDiscount != value) {
					priceBeforeDiscount = value;

					NotifyPropertyChanged ("PriceBeforeDiscount");
				}
			}
		}

		private byte discountPercentage;
		/// <summary>
		/// Gets or sets the discount percentage of the order.
		/// </summary>
		/// <value>The discount percentage.</value>
		public byte DiscountPercentage {
			get
			{
				return discountPercentage;
			}
			set
			{
				if (discountPercentage != value) {
					discountPercentage = value;

					NotifyPropertyChanged ("DiscountPercentage");
				}
			}
		}

		public string PriceTypeLabel {
			get
			{
				return (IsFixed) ?
					LocalizationHelper.GetLocalizedString ("Order_Price_Fixed") :
						LocalizationHelper.GetLocalizedString ("Order_Price_Estimated");
			}
		}

		/// <summary>
		/// Gets or sets the type of the currency.
		/// </summary>
		public Currency Currency {
			get;
			set;
		}

		public string CurrencyLabel {
			get
			{
				// The label is the enum member name itself, and Unknown gives an empty label.
				return Currency != Currency.Unknown ? Enum.GetName (typeof(Currency), Currency) : String.Empty;
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMTripCost"/> class.
		/// </summary>
		public GMTripCost ()
		{
			Currency = Currency.Unknown;
		}

		/// <summary>
		/// Raises change notifications for all price-related properties at once, for when values
		/// were changed without going through the notifying setters.
		/// </summary>
		public override void NotifyChangesManual ()
		{
			NotifyPropertyChanged ("Price");
			NotifyPropertyChanged ("PriceCurrency");
			NotifyPropertyChanged ("PriceTypeLabel");
			NotifyPropertyChanged ("PriceBeforeDiscount");
			NotifyPropertyChanged ("DiscountPercentage");
			NotifyPropertyChanged ("CampaignDiscount");
			NotifyPropertyChanged ("PriceDescriptionString");
			NotifyPropertyChanged ("CurrencyLabel");
		}

		public GMTripCost Copy ()
		{
			// CampaignID, WaitingTime and WaitingTimeValue are not copied, so the copy keeps their
			// defaults.
			var cost = new GMTripCost ()
			{
				Price = Price,
				Distance = Distance,
				Duration = this.duration,
				IsFixed = IsFixed,
				Passengers = passengers,
				OfferId = OfferId,
				IsDirectOrder = IsDirectOrder,
				PriceBeforeDiscount = PriceBeforeDiscount,
				DiscountPercentage = DiscountPercentage,
				CampaignDiscount = CampaignDiscount,
				Currency = Currency
			};

			return cost;
		}
	}
}
