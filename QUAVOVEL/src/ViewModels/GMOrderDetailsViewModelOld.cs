/*
 * A view model for one order's details screen: it keeps the order passed to its constructor,
 * fetches that order's company on a background task and exposes address, date and call labels for
 * binding. LoadDetails and CancelOrder set IsLoading before starting work, and GetDetails and
 * Cancel clear it on the main thread once the service call ends. Results reach the caller only
 * through callbacks posted to the main thread. NotifyChangesManual raises change events for the
 * order, the company and each derived label once the company arrives.
 */
using static QUAVOVEL.Core.AppServiceAccessors;
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using QUAVOVEL.Models;
using QUAVOVEL.Services;

using QUAVOVEL.UI;
using QUAVOVEL.Utils;

namespace QUAVOVEL.ViewModels
{
	public class GMOrderDetailsViewModelOld : GMBaseViewModel
	{
		public GMOrder Order { get; private set; } 
		public GMCompany Company { get; private set; }

		public GMOrderDetailsViewModelOld (GMOrder order)
		{
			Order = order;
		}

		public void LoadDetails(Action successCallback, Action failureCallback)
		{
			
			// Skips a request while one is running or after a successful load; IsLoaded is set
			// only when a company came back, so a failed load can be retried.
			if (IsLoading || IsLoaded)
				return;

			IsLoading = true;

			Task.Run (async () =>
			{
				var company = await GetDetails(Order.ID);

				if (company != null)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						Company = company;
						NotifyChangesManual();

						// The success callback is delayed 300 ms after the company is stored and
						// bound labels are notified.
						if (successCallback != null)
							PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300f), successCallback, true);
					});
				}
				else
				{
					if (failureCallback != null)
						Device.BeginInvokeOnMainThread(failureCallback);
				}
			});
		}

		async Task<GMCompany> GetDetails(string orderID)
		{
			GMCompany result = null;
			try
			{
				var service = new GMOrdersService();
				result = await service.GetOrderCompany(orderID);
			}
			catch (Exception ex)
			{
				InsightsHelper.ReportException(ex, true);

				ErrorHelper.LogError("Order details error", "Unable to get details for order {0}: {1}", orderID, ex);
			}

			// Flags change on the main thread; a null result, from an exception or the service,
			// leaves IsLoaded false.
			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;

				if (result != null)
				{
					IsLoaded = true;
				}
			});

			return result;
		}

		public String FromAddressHeaderString
		{
			get { return (Order.PickUpPoint != null) ? Order.PickUpPoint.GetDescriptionNoCity() : null; }
		}
		public String FromAddressFooterString
		{
			get { return (Order.PickUpPoint != null) ? Order.PickUpPoint.City : null; }
		}

		public String ToAddressHeaderString
		{
			get { return (Order.Destination != null) ? Order.Destination.GetDescriptionNoCity() : null; }
		}
		public String ToAddressFooterString
		{
			get { return (Order.Destination != null) ? Order.Destination.City : null; }
		}

		public String DateLabel
		{
			// DateTime.MinValue counts as no date and yields a null label.
			get { return (Order.Date > DateTime.MinValue) ? Order.Date.ToString (LocalizationHelper.GetFullDateFormat ()) : null; }
		}

		public String CallCompanyLabel
		{
			get { return (Company != null) ? String.Format ("{0} {1}", LocalizationHelper.GetLocalizedString ("Label_Call"), Company.Name) : null; }
		}

		public override void NotifyChangesManual ()
		{
			base.NotifyChangesManual ();
			NotifyPropertyChanged ("Order");
			NotifyPropertyChanged ("Company");
			NotifyPropertyChanged ("FromAddressHeaderString");
			NotifyPropertyChanged ("FromAddressFooterString");
			NotifyPropertyChanged ("ToAddressHeaderString");
			NotifyPropertyChanged ("ToAddressFooterString");
			NotifyPropertyChanged ("DateLabel");
			NotifyPropertyChanged ("CallCompanyLabel");
		}

		public void CancelOrder(Action<OrderCancelResult> callback)
		{
			// Only IsLoading is checked, so cancelling is allowed after details have loaded but
			// not while a load or cancel is still running.
			if (IsLoading)
				return;

			IsLoading = true;

			Task.Run (async () =>
			{
				var result = await Cancel ();

				if (result != null)
				{
					if (callback != null)
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							callback(result.Value);
						});
					}
				}
			});
		}

		async Task<OrderCancelResult?> Cancel()
		{
			var service = new GMOrdersService();

			// Unknown is only a starting value; the try or the catch always replaces it, so the
			// callback gets Success, TooCloseToPickupTime or OtherError.
			var result = OrderCancelResult.Unknown;

			try
			{
				await service.DeleteOrder (Order.ID);

				result = OrderCancelResult.Success;
			}
			catch (Exception ex)
			{
				result = OrderCancelResult.OtherError;
				// A service error response containing "close to pickup time", in any letter case,
				// maps to TooCloseToPickupTime, and that outcome is neither reported nor logged;
				// only OtherError is.
				if (service.LastServerErrorResponse != null && service.LastServerErrorResponse.ToLower ().Contains ("close to pickup time"))
					result = OrderCancelResult.TooCloseToPickupTime;

				if (result == OrderCancelResult.OtherError)
				{
					InsightsHelper.ReportException(ex, true);

					ErrorHelper.LogError("Cancel error", "Unable to cancel order {0}: {1}", Order.ID, ex);
				}
			}

			Device.BeginInvokeOnMainThread(() => 
			{
				IsLoading = false;
			});

			return result;
		}
	}
}
