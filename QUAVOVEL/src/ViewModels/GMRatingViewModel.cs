/*
 * Sends a rating and feedback text for one order to the companies service, then passes the outcome
 * to a callback on the UI thread.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMRatingViewModel : GMBaseViewModel
	{
		bool isSaving;
		public float Rating { get; set; }
		public string FeedbackText { get; set; }
		public string OrderID { get; private set; }

		public bool IsSaving {
			get { return isSaving; }
			set {
				if (isSaving != value)
				{
					isSaving = value;
					NotifyPropertyChanged("IsSaving");
				}
			}
		}

		/// <summary>
		/// The cast selects which base constructor overload receives the null page.
		/// </summary>
		public GMRatingViewModel(string orderID) : base((ContentPage)null)
		{
			OrderID = orderID;
		}

		/// <summary>
		/// The callback gets true on success and false on failure. It is not called at all when a
		/// save was already running.
		/// </summary>
		public void RateTrip(Action<bool> callback)
		{
			Task.Run(async delegate
			{
				var result = await RateTrip();
				if (result.HasValue && callback != null)
				{
					Device.BeginInvokeOnMainThread(()=> callback(result.Value));
				}
			});
		}

		async Task<bool?> RateTrip()
		{
			// A null here makes the public RateTrip skip the callback.
			if (IsSaving)
				return null;

			Device.BeginInvokeOnMainThread(() => IsSaving = true);
			bool result = false;
			try
			{
				var service = new GMCompaniesService();
				await service.RateTrip(OrderID, Rating, FeedbackText);
				result = true;
			}
			catch (Exception e)
			{
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Rating error", "Unable to rate order {0} with {1}: {2}", OrderID, Rating, e);
			}

			Device.BeginInvokeOnMainThread(() => IsSaving = false);

			return result;
		}
	}
}
