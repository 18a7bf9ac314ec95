/*
 * Backs an order-details screen for the GMOrder given to the constructor. It fetches Receipt and
 * Company from GMOrdersService on a background task and assigns them on the main thread. Display
 * strings prefer receipt values and fall back to the order's pickup point and destination.
 * IsLoading blocks overlapping actions: each public action sets it, and the private helper that
 * calls the service clears it on the main thread when done. NotifyChangesManual refreshes the
 * computed strings once the fetched data lands.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using Xamarin.Forms;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Utils;

namespace QUAVOVEL.ViewModels
{
	public class GMOrderDetailsViewModel : GMBaseViewModel
	{
		public GMOrder Order { get; private set; }

		public GMReceipt Receipt { get; private set; }

		public GMCompany Company { get; private set; }

		public GMOrderDetailsViewModel(GMOrder order)
			: base()
		{
			// LoadDetails, Cancel and EmailReceipt read Order.HasReceipt or Order.ID without null
			// checks, so these actions need a non-null order.
			Order = order;
		}

		public string FromAddressHeaderString
		{
			get
			{
				// When the receipt has an address, the header shows it whole and the footer stays
				// empty. Otherwise the header gets the pickup point description without its city
				// and the footer gets the city alone.
				if (!string.IsNullOrEmpty(Receipt?.FromAddress))
				{
					return Receipt.FromAddress;
				}
				if (Order?.PickUpPoint != null)
				{
					return Order.PickUpPoint.GetDescriptionNoCity();
				}
				return string.Empty;
			}
		}

		public string FromAddressFooterString
		{
			get
			{
				if (string.IsNullOrEmpty(Receipt?.FromAddress))
				{
					if (!string.IsNullOrEmpty(Order?.PickUpPoint?.City))
					{
						return Order.PickUpPoint.City;
					}
				}
				return string.Empty;
			}
		}

		public string ToAddressHeaderString
		{
			get
			{
				if (!string.IsNullOrEmpty(Receipt?.ToAddress))
				{
					return Receipt.ToAddress;
				}
				if (Order?.Destination != null)
				{
					return Order.Destination.GetDescriptionNoCity();
				}
				return string.Empty;
			}
		}

		public string ToAddressFooterString
		{
			get
			{
				if (string.IsNullOrEmpty(Receipt?.ToAddress))
				{
					if (!string.IsNullOrEmpty(Order?.Destination?.City))
					{
						return Order.Destination.City;
					}
				}
				return string.Empty;
			}
		}

		public string PickUpTimeString
		{
			get
			{
				// A null order or an unset date of DateTime.MinValue yields an empty string rather
				// than a formatted minimum date.
				if ((Order?.Date ?? DateTime.MinValue) > DateTime.MinValue)
				{
					return Order.Date.ToString(LocalizationHelper.GetFullDateFormat());
				}
				return string.Empty;
			}
		}

		public string PriceValueString
		{
			get
			{
				return !string.IsNullOrEmpty(Receipt?.FormattedPrice) ? Receipt.FormattedPrice : string.Empty;
			}
		}

		public string CallCompanyString
		{
			get
			{
				if (!string.IsNullOrEmpty(Company?.Name))
				{
					// For example, the localized "Label_Call" text, a space, then the company
					// name.
					return string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), Company.Name);
				}
				return string.Empty;
			}
		}

		public void LoadDetails(Action successCallback, Action failureCallback)
		{
			// Runs once: it is ignored while a fetch is in flight or after one has succeeded.
			if (IsLoaded || IsLoading)
				return;

			// The fetch helper clears this on the main thread, whatever the outcome.
			IsLoading = true;

			if (Order.HasReceipt)
			{
				Task.Run(async () =>
				{
					var receipt = await GetReceiptForOrder(Order.ID);
					if (receipt != null)
					{
						// For orders with a receipt, the company is built from the receipt's own
						// fields instead of being fetched separately.
						var company = new GMCompany()
						{
							PhoneNumber = receipt.CompanyPhone,
							LogoURL = receipt.CompanyLogoURL,
							Name = receipt.CompanyName
						};

						// Properties are assigned and announced on the main thread because UI
						// bindings observe them. The success callback then runs 300 ms later
						// through PlatformHelper.InvokeAfter.
						Device.BeginInvokeOnMainThread(() =>
						{
							Receipt = receipt;
							Company = company;
							NotifyChangesManual();

							if (successCallback != null)
								PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), successCallback);
						});
					}
					else
					{
						// A null receipt covers both a thrown fetch error (already logged) and an
						// empty reply.
						if (failureCallback != null)
							Device.BeginInvokeOnMainThread(failureCallback);
					}
				});
			}
			else
			{
				Task.Run(async () =>
				{
					var company = await GetCompanyForOrder(Order.ID);
					if (company != null)
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							Company = company;
							NotifyChangesManual();

							if (successCallback != null)
								PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), successCallback);
						});
					}
					else
					{
						if (failureCallback != null)
							Device.BeginInvokeOnMainThread(failureCallback);
					}
				});
			}
		}

		public void SendReceipt(Action<bool> callback)
		{
			// A send is refused while any other load or action holds IsLoading.
			if (IsLoading)
				return;

			IsLoading = true;

			Task.Run(async () =>
			{
				// The callback gets true only if the service call returned without throwing;
				// failures were already shown to the user through ReportAndShowError.
				var success = await EmailReceipt();

				if (callback != null)
					Device.BeginInvokeOnMainThread(() => callback(success));
			});
		}

		public void CancelOrder(Action<OrderCancelResult> callback)
		{
			if (IsLoading)
				return;

			IsLoading = true;

			Task.Run(async () =>
			{
				var result = await Cancel();
				// The callback runs only when a result exists.
				if (result != null && callback != null)
				{
					Device.BeginInvokeOnMainThread(() => callback(result.Value));
				}
			});
		}

		private async Task<OrderCancelResult?> Cancel()
		{
			var service = new GMOrdersService();
			var result = OrderCancelResult.Unknown;
			try
			{
				await service.DeleteOrder(Order.ID);
				result = OrderCancelResult.Success;
			}
			catch (Exception e)
			{
				result = OrderCancelResult.OtherError;
				// A rejection for being too close to pickup is recognised by a case-insensitive
				// substring match on the server's last error text. Only the remaining OtherError
				// cases are reported and logged.
				if (service.LastServerErrorResponse != null && service.LastServerErrorResponse.ToLower().Contains("close to pickup time"))
				{
					result = OrderCancelResult.TooCloseToPickupTime;
				}
				if (result == OrderCancelResult.OtherError)
				{
					InsightsHelper.ReportException(e);
					ErrorHelper.LogError("Cancel error", "Unable to cancel order {0}: {1}", Order.ID, e);
				}
			}

			// Cleared after either outcome, so the screen can retry.
			Device.BeginInvokeOnMainThread(() => IsLoading = false);
			return result;
		}

		private async Task<GMCompany> GetCompanyForOrder(string orderID)
		{
			GMCompany result = null;
			try
			{
				result = await new GMOrdersService().GetOrderCompany(orderID);
			}
			catch (Exception e)
			{
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Order details error", "Unable to get details for order {0}: {1}", orderID, e);
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;
				// IsLoaded is set only on a non-null result, so a failed fetch leaves LoadDetails
				// able to run again.
				if (result != null)
					IsLoaded = true;
			});

			return result;
		}

		private async Task<GMReceipt> GetReceiptForOrder(string orderID)
		{
			GMReceipt result = null;
			try
			{
				result = await new GMOrdersService().GetReceipt(orderID);
			}
			catch (Exception e)
			{
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Receipt error", "Unable to fetch receipt for order {0}: {1}", orderID, e);
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;
				IsLoaded = result != null;
			});

			return result;
		}

		private async Task<bool> EmailReceipt()
		{
			var success = false;
			try
			{
				await new GMOrdersService().EmailReceipt(Order.ID);
				success = true;
			}
			catch (Exception e)
			{
				ReportAndShowError(e, LocalizationHelper.GetLocalizedString("Error_SendReceipt"));
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;
				if (success)
					NotificationManager.Send(new GMNotification(), "ReceiptSent");
			});

			return success;
		}

		/// <summary>
		/// The display strings are getters without backing fields, so their change must be
		/// announced explicitly after Receipt or Company is assigned.
		/// </summary>
		public override void NotifyChangesManual()
		{
			base.NotifyChangesManual();

			NotifyPropertyChanged("FromAddressHeaderString");
			NotifyPropertyChanged("FromAddressFooterString");
			NotifyPropertyChanged("ToAddressHeaderString");
			NotifyPropertyChanged("ToAddressFooterString");
			NotifyPropertyChanged("PickUpTimeString");
			NotifyPropertyChanged("PriceValueString");
			NotifyPropertyChanged("CallCompanyString");
			NotifyPropertyChanged("Company");
			NotifyPropertyChanged("Receipt");
		}
	}
}
