using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	/// <summary>
	/// Rates, or skips rating, a finished trip the server asks the user to rate (the RateTrip
	/// action). Summary is the trip shown above the stars; callbacks run on the main thread.
	/// </summary>
	public class GMTripRatingViewModel : GMRatingViewModel
	{
		bool canSend;

		public GMRateTripUserAction Data { get; private set; }

		/// <summary>
		/// The action itself once it holds the trip's addresses and company; null until then.
		/// </summary>
		public GMRateTripUserAction Summary { get; private set; }

		public bool CanSend
		{
			get { return canSend; }
			set
			{
				if (canSend != value)
				{
					canSend = value;
					NotifyPropertyChanged(nameof(CanSend));
				}
			}
		}

		public GMTripRatingViewModel(GMRateTripUserAction data)
			: base(data.OrderID)
		{
			Data = data;
			if (!string.IsNullOrEmpty(data.FromAddress) || !string.IsNullOrEmpty(data.CompanyName))
				Summary = data;
		}

		/// <summary>
		/// Fills the trip details in from the order's receipt.
		/// </summary>
		public void LoadDetails(Action success, Action failure)
		{
			IsLoading = true;
			Task.Run(async () =>
			{
				GMReceipt receipt = null;
				try
				{
					receipt = await new GMOrdersService().GetReceipt(OrderID);
				}
				catch (Exception e)
				{
					InsightsHelper.ReportException(e);
					ErrorHelper.LogError("Rating error", "Unable to load the receipt of order {0}: {1}", OrderID, e);
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					IsLoading = false;
					if (receipt == null)
					{
						failure?.Invoke();
						return;
					}
					Data.FromAddress = receipt.FromAddress;
					Data.ToAddress = receipt.ToAddress;
					Data.CompanyName = receipt.CompanyName;
					Data.AmountPaid = receipt.Price;
					Summary = Data;
					NotifyPropertyChanged(nameof(Summary));
					success?.Invoke();
				});
			});
		}

		public void Rate(Action success, Action failure)
		{
			RateTrip(result => (result ? success : failure)?.Invoke());
		}

		/// <summary>
		/// Skipping is sent as a rating of 0 without text.
		/// </summary>
		public void SkipRating(Action success, Action failure)
		{
			Rating = 0;
			FeedbackText = null;
			Rate(success, failure);
		}
	}
}
