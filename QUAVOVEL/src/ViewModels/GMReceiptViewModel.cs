/*
 * View model for an order receipt screen. It copies fields from an order at construction, then
 * LoadReceipt fetches the receipt on a background task (plus the full order when it lacks a pickup
 * point) and applies the results on the main thread. Setting Receipt raises change notifications
 * for the derived labels and row lengths, so the bound view re-reads them; each returns null or
 * empty while no receipt is set. LoadReceipt and SendReceipt share the IsLoading flag, so while
 * one is running the other returns at once.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using QUAVOVEL.Services;
using QUAVOVEL.Models;
using static QUAVOVEL.Core.AppServiceAccessors;
using System.Threading.Tasks;

namespace QUAVOVEL.ViewModels
{
	public class GMReceiptViewModel : GMBaseViewModel
	{
		string referenceID, titleLabel;
		bool IsCancelPossible;
		string orderID;
		GMReceipt receipt;
		/// <summary>
		/// Set when the order has no pickup point. GetReceipt then also fetches the order by ID, so
		/// UpdateOrderData can refresh these fields from it.
		/// </summary>
		bool shouldFetchOrder;
		GMOrderStatus orderStatus;

		public GMReceiptViewModel(GMOrder order, ContentPage parentPage)
			: base(parentPage)
		{
			UpdateOrderData(order, true);
		}

		/// <summary>
		/// Writes most values straight into backing fields, so only TitleLabel raises its own
		/// notification. The call to NotifyChangesManual at the end is what tells the view about
		/// the rest.
		/// </summary>
		void UpdateOrderData(GMOrder order, bool initial)
		{
			orderStatus = order.Status;
			shouldFetchOrder = order.PickUpPoint == null;
			orderID = order.ID;
			referenceID = order.ReferenceID;
			IsCancelPossible = order.CanCancel;
			// The title is shown only for finished orders; any other status gets an empty string.
			TitleLabel = order.Status == GMOrderStatus.Finished ?
				LocalizationHelper.GetLocalizedString("Label_ReceiptTitle") : string.Empty;

			NotifyChangesManual ();
		}

		public string ReferenceID
		{
			get { 
				return referenceID;
			}
			set { 
				if (referenceID != value) {
					referenceID = value;
					NotifyPropertyChanged("ReferenceID");
				}
			}
		}

		public string TitleLabel
		{
			get { 
				return titleLabel;
			}
			set { 
				if (titleLabel != value) {
					titleLabel = value;
					NotifyPropertyChanged("TitleLabel");
				}
			}
		}

		public string PaymentMethod
		{
			get { 
				if (Receipt != null) {
					// Values of 1 or below read as paid in the car. Any other value shows the card
					// type and number joined by a space, unmasked, unlike PaymentLabel.
					if (receipt.PaymentMethod <= 1) {
						return LocalizationHelper.GetLocalizedString ("Label_PaidInCar");
					} else {
						return Receipt.CreditCardType + " " + Receipt.CardNumber;
					}
				}
				return string.Empty;
			}
		}

		public string FromAddressHeaderString
		{
			get {
				if (Receipt != null) {
					return Receipt.FromAddress;
				}
				return null;
			}
		}

		public string FromAddressFooterString
		{
			get {
				if (Receipt != null) {
					if (Receipt.FromAddress != null
					    && Receipt.FromAddressWithCity != null
					    && Receipt.FromAddress != Receipt.FromAddressWithCity) {
						// Strips the street part from the full address to leave the city part. For
						// example, "Main St 5" and "Main St 5, Springfield" give ", Springfield",
						// which is trimmed, loses its leading comma, and becomes "Springfield".
						// The result is null when either value is null or the two are equal.
						string footerString = Receipt.FromAddressWithCity.Replace (Receipt.FromAddress, "");
						footerString = footerString.Trim ();
						if (footerString.StartsWith (",")) {
							footerString = footerString.Substring (1);
						}
						footerString = footerString.Trim ();
						return footerString;
					}
				}
				return null;
			}
		}

		public string ToAddressHeaderString
		{
			get {
				if (Receipt != null) {
					return Receipt.ToAddress;
				}
				return null;
			}
		}

		public string ToAddressFooterString
		{
			get {
				if (Receipt != null) {
					if (Receipt.ToAddress != null
						&& Receipt.ToAddressWithCity != null
						&& Receipt.ToAddress != Receipt.ToAddressWithCity) {
						// Same derivation as FromAddressFooterString, applied to the destination
						// address.
						string footerString = Receipt.ToAddressWithCity.Replace (Receipt.ToAddress, "");
						footerString = footerString.Trim ();
						if (footerString.StartsWith (",")) {
							footerString = footerString.Substring (1);
						}
						footerString = footerString.Trim ();
						return footerString;
					}
				}
				return null;
			}
		}

		public bool CanCancel
		{
			get
			{
				// Returns false in every state, whatever value the order's cancel flag holds.
				return false;
			}
		}

		public bool CanEmailReceipt
		{
			get
			{
				return Receipt != null;
			}
		}
			
		public string OrderID
		{
			get { 
				return orderID; 
			}
		}
			
		public GMReceipt Receipt
		{
			get { 
				return receipt;
			}
			set { 
				// Reference comparison, so assigning the same instance raises nothing. A new
				// instance refreshes each dependent binding listed below.
				if (receipt != value) {
					receipt = value;
					NotifyPropertyChanged ("Receipt");
					NotifyPropertyChanged ("FromAddressHeaderString");
					NotifyPropertyChanged ("FromAddressFooterString");
					NotifyPropertyChanged ("ToAddressHeaderString");
					NotifyPropertyChanged ("ToAddressFooterString");
					NotifyPropertyChanged ("ReferenceID");
					NotifyPropertyChanged ("PriceLabel");
					NotifyPropertyChanged ("CanCancel");
					NotifyPropertyChanged ("ToRowLength");
					NotifyPropertyChanged ("CarRowLength");
					NotifyPropertyChanged ("PriceRowLength");
					NotifyPropertyChanged ("PaymentMethod");
					NotifyPropertyChanged ("DateLabel");
					NotifyPropertyChanged ("PaymentLabel");
					NotifyPropertyChanged ("ReferenceLabel");
					NotifyPropertyChanged ("CarLabel");
					NotifyPropertyChanged ("TaxLabel");
					NotifyPropertyChanged ("CompanyTaxIDLabel");
					NotifyPropertyChanged ("FormattedTaxDescription");
					NotifyPropertyChanged ("CompanyPhoneLabel");
					NotifyPropertyChanged ("CanEmailReceipt");
					NotifyPropertyChanged ("CallCompanyLabel");
					NotifyPropertyChanged ("ArrivalDateLabel");
				}
			}
		}

		public string CompanyPhoneLabel
		{
			get {
				if (Receipt != null) {
					if (!string.IsNullOrEmpty(Receipt.CompanyPhone)) {
						return string.Format (LocalizationHelper.GetLocalizedString ("Format_Phone"), Receipt.CompanyPhone);
					}
				}
				return null;
			}
		}

		public string FormattedTaxDescription
		{
			get {
				if (Receipt != null) {
					// A zero percentage yields null, so the view has no tax description to show.
					if (Receipt.TaxPercentage != 0.0M) {
						return string.Format (LocalizationHelper.GetLocalizedString ("Format_Tax"), Receipt.TaxPercentage);
					}
				}
				return null;
			}
		}

		public string CompanyTaxIDLabel
		{
			get {
				if (Receipt != null) {
					if (!string.IsNullOrEmpty (Receipt.CompanyOrganizationNumber)) {
						return string.Format ("{0} {1}", LocalizationHelper.GetLocalizedString ("Label_ReceiptOrgNumber"), Receipt.CompanyOrganizationNumber);
					}
				}
				return null;
			}
		}

		public string CarLabel
		{
			get {
				if (Receipt != null) {
					if (!string.IsNullOrEmpty (Receipt.CarID)) {
						return string.Format ("{0} {1}", LocalizationHelper.GetLocalizedString("Car"), Receipt.CarID);
					}
				}
				return null;
			}
		}
			
		public string ReferenceLabel 
		{ 
			get { 
				if (Receipt != null) {
					if (!string.IsNullOrEmpty (Receipt.ReferenceID)) {
						return Receipt.ReferenceID;
					}
				}
				return null;
			}
		}

		public string PaymentLabel 
		{ 
			get { 
				if (Receipt != null) {
					if (Receipt.PaymentMethod == 1) {
						return LocalizationHelper.GetLocalizedString ("Label_PaidInCar");
					} else if (Receipt.IsPaid) {
						// Only paid card payments get a masked card string, such as "Visa ****
						// 1234". Unpaid payments not made in the car give null.
						return string.Format("{0} **** {1}", Receipt.CreditCardType, Receipt.CardNumber);
					}
				}
				return null;
			}
		}

		public string PriceLabel
		{
			get { 
				if (receipt != null) {
					if (receipt.Price != 0.0M) {
						return Receipt.FormattedPrice;
					}
				}
				return null;
			}
		}

		public string TaxLabel
		{
			get
			{
				if (Receipt != null) {
					// Requires both the amount and the percentage to be nonzero, so a zero rate
					// never produces a tax line.
					if (Receipt.Tax != 0.0M && Receipt.TaxPercentage != 0.0M) {
						return Receipt.FormattedTax;
					}
				}
				return null;
			}
		}

		public string DateLabel
		{
			get {
				if (Receipt != null) {
					// Departure time wins over pickup time. DateTime.MinValue counts as unset for
					// both.
					if (Receipt.DepartureTime > DateTime.MinValue) {
						return Receipt.DepartureTime.ToString (LocalizationHelper.GetFullDateFormat ());
					} else if (Receipt.PickupTime > DateTime.MinValue) {
						return Receipt.PickupTime.ToString (LocalizationHelper.GetFullDateFormat ());
					}
				}
				return null;
			}
		}

		public string ArrivalDateLabel
		{
			get {
				if (Receipt != null) {
					if (Receipt.ArrivalTime != DateTime.MinValue) {
						return Receipt.ArrivalTime.ToString (LocalizationHelper.GetFullDateFormat ());
					}
				}
				return null;
			}
		}
			
		public GridLength ToRowLength
		{ 
			get { 
				// A zero GridLength collapses the row, while Auto sizes it to its content. The
				// destination row therefore appears only once a receipt with a To value exists.
				if (receipt == null || receipt.To == null) {
					return new GridLength (0);
				} else {
					return GridLength.Auto;
				}
			}
		}

		public GridLength CarRowLength
		{ 
			get { 
				if (receipt == null || receipt.CarID == null) {
					return new GridLength (0);
				} else {
					return GridLength.Auto;
				}
			}
		}

		public GridLength PriceRowLength
		{
			get { 
				// Collapses on a zero price, matching PriceLabel returning null in that case.
				if (receipt == null || receipt.Price == 0.0M) {
					return new GridLength (0); }
				else {
					return GridLength.Auto;
				}
			}
		}

		public string CallCompanyLabel
		{
			get {
				if (Receipt != null) {
					return string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), Receipt.CompanyName);
				}
				return null;
			}
		}
			
		string companyName;

		public string CompanyName {
			get { 
				return companyName;
			}
			set { 
				if (companyName != value) {
					companyName = value;
					NotifyPropertyChanged ("CompanyName");
				}
			}
		}

		bool isSaving;

		public bool IsSaving 
		{
			get { 
				return isSaving;
			}
			set { 
				if (isSaving != value) {
					isSaving = value;
					NotifyPropertyChanged ("IsSaving");
				}
			}
		}

		public void LoadReceipt (Action successCallback, Action failureCallback)
		{
			// Guards against overlapping loads. The flag is cleared later inside GetReceipt, not
			// here.
			if (IsLoading) {
				return;
			}
			IsLoading = true;

			// Network work runs off the UI thread. Every property assignment is marshalled back
			// with BeginInvokeOnMainThread because setters raise binding events.
			Task.Run (async () => {
				var tuple = await GetReceipt (OrderID);
				// A null tuple means GetReceipt caught an exception. If the service instead
				// returns a null receipt, neither callback runs.
				if (tuple != null) {
					Device.BeginInvokeOnMainThread (() => {
						Receipt = tuple.Item1;
						if (tuple.Item2 != null) {
							// An order comes back only when shouldFetchOrder was set. Refreshing
							// from it can clear that flag if the fetched order now has a pickup
							// point.
							UpdateOrderData (tuple.Item2, false);
						}
						if (Receipt != null && successCallback != null) {
							successCallback ();
						}
					});
				}

				else if (failureCallback != null) {
					Device.BeginInvokeOnMainThread (failureCallback);
				}
					
				return;
			});
		}

		async Task<Tuple<GMReceipt, GMOrder>> GetReceipt (string orderID)
		{
			Tuple<GMReceipt, GMOrder> result = null;
			
			try {
				GMOrder order = null;
					
				// This extra request exists only to obtain the pickup point missing from the order
				// passed to the constructor.
				if (shouldFetchOrder) {
					var ordersService = new GMOrdersService ();
					order = await ordersService.GetOrderWithID (orderID);
				}

				var service = new GMOrdersService ();
				var newReceipt = await service.GetReceipt (orderID);
				result = new Tuple<GMReceipt, GMOrder> (newReceipt, order);
			} catch (Exception ex) {
				InsightsHelper.ReportException (ex, true);
				ErrorHelper.LogError ("Receipt error", "Unable to fetch receipt for order {0}: {1}", orderID, ex);
			}

			// This is posted before LoadReceipt posts the Receipt assignment, so the main thread
			// sees loading end just before the new receipt arrives. IsLoaded is true whenever no
			// exception occurred, even if the receipt itself is null.
			Device.BeginInvokeOnMainThread (() => {
				IsLoading = false;
				IsLoaded = result != null;
			});

			return result;
		}

		public void SendReceipt (Action <bool> callback)
		{
			// Uses the same IsLoading guard as LoadReceipt, so a send is silently dropped while a
			// load is in progress, and the reverse.
			if (IsLoading) {
				return;
			}
			IsLoading = true;

			Task.Run (async () => {
				var success = await EmailReceipt ();
				
				if (callback != null) {
					Device.BeginInvokeOnMainThread (() => {
						callback (success);
					});
				}
			});
		}

		async Task<bool> EmailReceipt ()
		{
			bool success = false;

			try {
				var service = new GMOrdersService ();
				await service.EmailReceipt (orderID);
				success = true;
			} catch (Exception ex) {
				// Shows the localized error through the base class. Success stays false, which
				// SendReceipt hands to its callback.
				ReportAndShowError (ex, LocalizationHelper.GetLocalizedString ("Error_SendReceipt"), null, true);
			}
				
			Device.BeginInvokeOnMainThread (() => {
				IsLoading = false;
				if (success) {
					// The "ReceiptSent" notification goes out only after a successful send, once
					// IsLoading has already been cleared.
					NotificationManager.Send<GMNotification> (new GMNotification (), "ReceiptSent");
				}
			});

			return success;
		}

		/// <summary>
		/// Adds the two capability flags to the base notifications. UpdateOrderData depends on this
		/// to refresh CanCancel and CanEmailReceipt.
		/// </summary>
		public override void NotifyChangesManual ()
		{
			base.NotifyChangesManual ();

			NotifyPropertyChanged ("CanCancel");
			NotifyPropertyChanged ("CanEmailReceipt");
		}
	}
}
