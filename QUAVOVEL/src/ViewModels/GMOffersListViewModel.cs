/*
 * Loads trip offers for the current order, keeps them in a chosen sort order, and lets the user
 * mark an offer's company as a favorite. LoadOffers runs FetchOffers on a background task, then
 * clears the order's dirty flag and passes the sorted offers to its callback on the main thread.
 * FetchOffers queries by route when a destination is set and by area otherwise. IsLoadingOffers
 * and FinishedLoadingOffers drive both label properties, so every change to them is followed by
 * notifications for both labels. RestoreSnapshot does nothing until TakeSnapshot has been called.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;

#endregion

namespace QUAVOVEL.ViewModels
{
	public class GMOffersListViewModel : GMOrderViewModel
	{
		private bool isLoadingOffers;
		public bool IsLoadingOffers
		{
			get { return isLoadingOffers; }
			set
			{
				if (isLoadingOffers != value)
				{
					isLoadingOffers = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool ShowLoadingOffersLabel
		{
			// The loading label also shows before the first fetch has finished, not only while a
			// fetch is running.
			get { return IsLoadingOffers || !FinishedLoadingOffers; }
		}

		public bool ShowNoOffersLabel
		{
			// Shows only after a fetch has finished and produced nothing; a failed fetch or a
			// missing pickup position leaves AvailableOptions null, which counts as empty.
			get { return !IsLoadingOffers && FinishedLoadingOffers && (AvailableOptions == null || AvailableOptions.Count == 0); }
		}

		/// <summary>
		/// Setting this field raises no notification, so each place that changes it notifies both
		/// label properties by hand.
		/// </summary>
		private bool FinishedLoadingOffers;
		public List<GMTripOption> AvailableOptions { get; private set; }
		private GMOrder Snapshot;
		private GMOfferViewModel selectedOffer;
		public SortOrder CurrentSortOrder { get; private set; }

		public GMOffersListViewModel(ContentPage parent) : base(parent)
		{
			CurrentSortOrder = SortOrder.Price;
		}

		public void TakeSnapshot()
		{
			// A later call replaces the earlier snapshot.
			Snapshot = Order.Copy();
		}

		public void RestoreSnapshot()
		{
			if (Snapshot != null)
				Order.OverwriteWith(Snapshot);
		}

		public List<GMTripOption> GetSortedOffers()
		{
			if (AvailableOptions == null)
				return new List<GMTripOption>();

			// Offers that can be ordered directly come first under every sort order, because true
			// sorts before false when ordering descending.
			IOrderedEnumerable<GMTripOption> offers = AvailableOptions.OrderByDescending(o => o.CanOrderDirectly);

			switch (CurrentSortOrder)
			{
				case SortOrder.Price:
					// A price of zero counts as unknown and goes after the priced offers; for
					// example, prices 0, 12, 8 come out as 8, 12, 0 within each group.
					offers = offers.ThenByDescending(o => o.Cost.Price != 0)
					               .ThenBy(o => o.Cost.Price);
					break;

				case SortOrder.WaitingTime:
					// Zero waiting time is treated as unknown and placed last; known values then
					// sort from shortest to longest.
					offers = offers.ThenByDescending(o => o.Cost.WaitingTimeValue != 0)
					               .ThenBy(o => o.Cost.WaitingTimeValue);
					break;

				case SortOrder.Rating:
					// The highest rating comes first, and zero ratings go last.
					offers = offers.ThenByDescending(o => o.Company.Rating != 0)
					               .ThenByDescending(o => o.Company.Rating);
					break;
			}

			return offers.ToList();
		}

		public void ToggleFavorite(GMTripOption offer, Action<int> successCallback, Action failureCallback)
		{
			// The offer is matched by company ID, so an offer object from another list still finds
			// the stored entry.
			GMTripOption existingOffer = AvailableOptions.FirstOrDefault(o => o.Company.ID.Equals(offer.Company.ID));
			if (existingOffer == null)
				return;

			if (IsLoading)
				return;

			bool newValue = !existingOffer.Company.IsFavorite;
			int index = -1;
			// The index is taken in the current sort order before the change and is -1 if the
			// offer is not in the sorted list.
			List<GMTripOption> sorted = GetSortedOffers();
			if (sorted != null && sorted.Count > 0)
				index = sorted.IndexOf(existingOffer);

			Task.Run(async () =>
			{
				bool success = await SetFavorite(existingOffer.Company, newValue);

				if (success)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// The flag changes only after the service call has succeeded.
						existingOffer.Company.IsFavorite = newValue;

						if (successCallback != null)
							successCallback(index);
					});
				}
				else
				{
					if (failureCallback != null)
						Device.BeginInvokeOnMainThread(failureCallback);
				}
			});
		}

		private async Task<bool> SetFavorite(GMCompany company, bool isFavorite)
		{
			bool success = false;
			// While IsLoading is set, LoadOffers and ToggleFavorite return without doing anything.
			Device.BeginInvokeOnMainThread(() => { IsLoading = true; });

			try
			{
				GMProfileService service = new GMProfileService();
				await service.SetFavorite(company, isFavorite);
				success = true;
			}
			catch (Exception ex)
			{
				// The failure is reported and logged but not rethrown, and the method returns
				// false.
				InsightsHelper.ReportException(ex, false);
				ErrorHelper.LogError("Offers list error", "Unable to set favorite value {0} for company {1}: {2}", isFavorite, company.Name, ex);
			}

			Device.BeginInvokeOnMainThread(() => { IsLoading = false; });

			return success;
		}

		public void SortOffers(SortOrder order, Action<List<GMTripOption>> callback, Action preSortCallback)
		{
			// Choosing the current order again returns without calling either callback.
			if (CurrentSortOrder == order)
				return;

			if (preSortCallback != null)
				preSortCallback();

			// This is set before the background sort so that GetSortedOffers reads the new order.
			CurrentSortOrder = order;

			Task.Run(() =>
			{
				List<GMTripOption> sorted = GetSortedOffers();

				Device.BeginInvokeOnMainThread(() =>
				{
					if (callback != null)
						callback(sorted);
				});
			});
		}

		public void LoadOffers(Action<List<GMTripOption>> callback, Action preLoadCallback)
		{
			// Offers are fetched again only if the order has changed or no fetch has finished yet.
			if (!Order.IsDirty && FinishedLoadingOffers)
				return;

			if (IsLoading)
				return;

			if (preLoadCallback != null)
				preLoadCallback();

			// Refreshes the labels so they show the loading state before the fetch starts.
			NotifyPropertyChanged("ShowLoadingOffersLabel");
			NotifyPropertyChanged("ShowNoOffersLabel");

			Task.Run(async () =>
			{
				await FetchOffers();

				// The dirty flag is cleared even when the fetch failed.
				Order.IsDirty = false;

				Device.BeginInvokeOnMainThread(() =>
				{
					if (callback != null)
						callback(GetSortedOffers());
				});
			});
		}

		private async Task FetchOffers()
		{
			if (IsLoadingOffers)
				return;

			Device.BeginInvokeOnMainThread(() => { IsLoadingOffers = true; });

			try
			{
				GMCompaniesService service = new GMCompaniesService();
				// Past dates are replaced by the current time; for example, an order dated
				// yesterday is searched for now.
				DateTime date = (Order.Date > DateTime.Now) ? Order.Date : DateTime.Now;

				if (Order.PickUpPoint != null && Order.PickUpPoint.Position != null)
				{
					// Without a destination, the area search uses the pickup coordinates and
					// passes no campaign code.
					if (Order.Destination != null)
						AvailableOptions = await service.GetOptions(Order.PickUpPoint, Order.Destination, date, Order.Passengers, Order.Properties, Order.CampaignCode);
					else
						AvailableOptions = await service.GetOptionsInArea(Order.PickUpPoint.Position.Latitude, Order.PickUpPoint.Position.Longitude, date, Order.Passengers, Order.Properties, null);
				}
				else
					AvailableOptions = null;
			}
			catch (Exception e)
			{
				AvailableOptions = null;
				ReportAndShowError(e, LocalizationHelper.GetLocalizedString("Error_GetCompanies"), null, true);
			}

			if (AvailableOptions != null)
			{
				// Each offer gets the order's properties.
				foreach (GMTripOption offer in AvailableOptions)
					offer.OrderProperties = Order.Properties;
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoadingOffers = false;
				// This is also set after a failed fetch, so the no-offers label can appear.
				FinishedLoadingOffers = true;
				NotifyPropertyChanged("ShowLoadingOffersLabel");
				NotifyPropertyChanged("ShowNoOffersLabel");
			});
		}

		public GMOfferViewModel SelectedOffer
		{
			get { return selectedOffer; }
			set
			{
				if (selectedOffer != value)
				{
					selectedOffer = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Returns to the state before any load, so the loading label shows again until the next
		/// fetch finishes.
		/// </summary>
		public void ClearCompanyList()
		{
			if (AvailableOptions != null)
				AvailableOptions.Clear();

			IsLoadingOffers = false;
			FinishedLoadingOffers = false;
			NotifyPropertyChanged("ShowLoadingOffersLabel");
			NotifyPropertyChanged("ShowNoOffersLabel");
		}

		public void ClearOfferSelection()
		{
			SelectedOffer = null;
			Order.TripOption = null;
			// Marking the order dirty makes the next LoadOffers fetch again.
			Order.IsDirty = true;
		}

		public enum SortOrder
		{
			Price,
			WaitingTime,
			Rating
		}
	}
}
