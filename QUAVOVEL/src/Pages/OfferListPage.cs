/*
 * Shows the trip offers for the current order and takes the user to an order confirmation page,
 * either automatically or when an offer is tapped. On its first appearance the page asks the view
 * model to load offers. The view model calls DisplayOffers with the list, or calls a loading
 * action that hides the list while it waits. DisplayOffers rebuilds the offer views and fades them
 * in if the list was hidden. On its first call only, it opens confirmation for a lone offer or a
 * lone favourite that can be ordered directly. The flags below link these steps: PageLoaded
 * controls reloading, and IgnoreNextSelectEvent stops a Windows button tap from also placing an
 * order.
 */
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QUAVOVEL.UI;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace QUAVOVEL.Pages
{
	public partial class OfferListPage : GMResultPage
	{
		public override bool NeedsLightStatusBar
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Set only on Windows by the call and favourite handlers. The next Order call or list
		/// selection clears it and returns early, so the same tap does not also start an order.
		/// </summary>
		bool IgnoreNextSelectEvent;
		/// <summary>
		/// Becomes true after the first DisplayOffers call and is never set back to false.
		/// Auto-selection therefore happens at most once per page instance, and not after a sort or
		/// reload.
		/// </summary>
		bool SuppressAutoSelect;
		/// <summary>
		/// The confirmation pages' closing actions clear this flag, so the next OnAppearing loads
		/// the offers again.
		/// </summary>
		bool PageLoaded;
		bool DelayReload;

		GMOffersListViewModel ViewModel 
		{ 
			get { return BindingContext as GMOffersListViewModel; }
			set { BindingContext = value; }
		}

		public OfferListPage()
		{
			InitializeComponent();
			SuppressAutoSelect = false;
			DisplayNavigationBarWithoutAnimation(false, true, false);

			BackButtonTouchView.AddTarget(BackButton);
			MoreOptionsTouchView.AddTarget(MoreOptionsButton);

			ViewModel = new QUAVOVEL.ViewModels.GMOffersListViewModel(this);
		}

		/// <summary>
		/// Only hides the list and shows the loading view; making the list visible again is left to
		/// the fade in DisplayOffers.
		/// </summary>
		void OrderPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "IsDirty" && ViewModel.Order.IsDirty)
			{
				ListContainer.Opacity = 0;
				LoadingViewContainer.Opacity = 1;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (!PageLoaded)
			{
				PageLoaded = true;
				LoadOffers();
			}
		}

		void LoadOffers()
		{
			// The second callback hides the list. DisplayOffers then finds opacity 0 and animates
			// the list back in.
			ViewModel.LoadOffers(
				DisplayOffers,
				() => {
					ListContainer.Opacity = 0;
					LoadingViewContainer.Opacity = 1;
				});
		}

		void DisplayOffers(List<GMTripOption> offers)
		{
			GMLog.LogMethod(GetType(), "DisplayOffers");
			IsBusy = false;
			GMTripOption autoselectedOption = null;

			// Example: one offer is auto-selected. Three offers with exactly one favourite
			// auto-select that favourite. Two favourites auto-select nothing.
			if (offers.Count == 1)
			{
				autoselectedOption = offers.First();
			}
			else
			{
				var favorites = offers.Where(o => o.Company.IsFavorite).ToList();
				if (favorites.Count == 1)
				{
					autoselectedOption = favorites.First();
				}
			}

			var isWindows = Device.OS == TargetPlatform.Windows;
			// Does nothing by default. It is replaced below when an offer is auto-selected, and
			// runs either as the animation's completion callback or directly.
			Action<double, bool> fadeInOffers = (d, b) => { };

			if (autoselectedOption != null && SuppressAutoSelect)
			{
				autoselectedOption = null;
			}

			SuppressAutoSelect = true;

			if (autoselectedOption != null && autoselectedOption.CanOrderDirectly)
			{
				fadeInOffers = async (d, b) =>
				{
					 ViewModel.Order.TripOption = autoselectedOption;

                    // Unlike the other two pages, this page gets no closing action, so PageLoaded
                    // stays true after it closes.
                    if (autoselectedOption.Company.IsFlexx)
                    {
                        await Navigation.PushAsync(new ConfirmFlexxOrderPage());
                    }
                    else if (isWindows)
                    {
                        var page = new ConfirmOrderPageWP(autoselectedOption.Company.SupportsInAppPayment)
                        {
                            PageClosingAction = () =>
                            {
                                PageLoaded = false;
                            }
                        };
                        await Navigation.PushAsync(page);
                    }
                    else
                    {
                        var page = new ConfirmOrderPage(autoselectedOption.Company.SupportsInAppPayment)
                        {
                            PageClosingAction = () =>
                            {
                                PageLoaded = false;
                            }
                        };
                        await Navigation.PushAsync(page);
                    }
				};
			}

			// Clears all current views so that a sort or reload rebuilds the list from scratch.
			while (OffersList.Children.Count > 0)
			{
				OffersList.Children.RemoveAt(0);
			}

			// The waiting time is shown for an order for now, whose date is DateTime.MinValue.
			var showWaitingTime = ViewModel.Order.Date == DateTime.MinValue;

			if (offers != null && offers.Count > 0)
			{
				// Walking backwards and inserting at index 0 keeps the views in the same order as
				// offers. As a result, OffersList.Children[i] matches offers[i], which
				// UpdateViewModel relies on.
				for (int i = offers.Count - 1; i >= 0; i--)
				{
					var offer = offers[i];

					var viewModel = new GMOfferViewModel(offer, showWaitingTime);
					var view = new GMOfferView();
					view.BindingContext = viewModel;
					view.CallClicked += CallClicked;
					view.FavoriteClicked += ToggleFavorite;
					view.OrderClicked += Order;

					OffersList.Children.Insert(0, view);
				}
			}

			// When the list is hidden, opacity goes from 0 to 1 over 250 ms in 16 ms steps, and
			// the auto-order runs when the fade finishes. Otherwise the auto-order runs at once.
			if (ListContainer.Opacity == 0)
			{
				this.Animate(
					"fadeInOffers",
					v =>
					{
						ListContainer.Opacity = v;
						LoadingViewContainer.Opacity = 1 - v;
					},
					0.0,
					1.0,
					16,
					250,
					Easing.Linear,
					fadeInOffers);
			}
			else
			{
				fadeInOffers(0.0, false);
			}
		}

		/// <summary>
		/// Rebinds one offer view after a favourite toggle. The index is read against the sorted
		/// offers, on the assumption that the children are in that same order. A missing list or an
		/// out-of-range index changes nothing.
		/// </summary>
		void UpdateViewModel(int index)
		{
			var offers = ViewModel.GetSortedOffers();

			if (offers == null || offers.Count == 0 || index < 0 || index > offers.Count - 1)
			{
				return;
			}

			var offer = offers[index];
			var showWaitingTime = ViewModel.Order.Date == DateTime.MinValue;
			OffersList.Children[index].BindingContext = new GMOfferViewModel(offer, showWaitingTime);
		}

		/// <summary>
		/// Clears the selection and extra order properties before leaving, the same as the hardware
		/// back button below.
		/// </summary>
		async void OnCancelClicked(object sender, EventArgs e)
		{
			ViewModel.ClearOfferSelection();
			ViewModel.ClearAdditionalProperties();

			await Navigation.PopAsync();
		}

		protected override bool OnBackButtonPressed()
		{
			ViewModel.ClearOfferSelection();
			ViewModel.ClearAdditionalProperties();
			return base.OnBackButtonPressed();
		}

		void SelectedFilterIndexChanged(object sender, int newIndex)
		{
			// The picker position is cast directly to SortOrder, so the picker items must be in
			// the same order as the enum values. The page stays busy until DisplayOffers rebuilds
			// the list.
			ViewModel.SortOffers((GMOffersListViewModel.SortOrder)newIndex, DisplayOffers,
				() =>
				{
					IsBusy = true;
				});
		}

		void FilterPickerIndexChanged(object sender, EventArgs e)
		{
			SelectedFilterIndexChanged(sender, FilterPicker.SelectedIndex);
		}

		void NoOffersViewClicked(object sender, EventArgs e)
		{
			Device.OpenUri(new Uri("http://offers.example/tellus"));
		}

		void ToggleFavorite(object sender, GMTripOption offerData)
		{
			if (Device.OS == TargetPlatform.Windows)
			{
				IgnoreNextSelectEvent = true;
			}

			IsBusy = true;
			// IsBusy is cleared again by either callback: the success callback refreshes a single
			// view, and the failure callback shows an alert.
			ViewModel.ToggleFavorite(offerData, ToggleFavoriteSuccess, ToggleFavoriteFailure);
		}


		void CallClicked(object sender, GMTripOption offerData)
		{	
			if (Device.OS == TargetPlatform.Windows)
			{
				IgnoreNextSelectEvent = true;
			}
			PlatformHelper.CallCompany(offerData.Company.PhoneNumber, offerData.Company.Name);
		}

		void ToggleFavoriteSuccess(int index)
		{
			IsBusy = false;
			UpdateViewModel(index);
		}

		async void ToggleFavoriteFailure()
		{
			IsBusy = false;
			await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
		}

		/// <summary>
		/// Offers that cannot be ordered directly fall back to calling the company, so a tap always
		/// gives the user some action.
		/// </summary>
		async void Order(object sender, GMTripOption offerData)
		{
			if (IgnoreNextSelectEvent)
			{
				IgnoreNextSelectEvent = false;
				return;
			}

			if (offerData == null)
			{
				return;
			}

			if (!offerData.CanOrderDirectly)
			{
				PlatformHelper.CallCompany(offerData.Company.PhoneNumber, offerData.Company.Name);
				return;
			}

			// The order takes the chosen offer before the confirmation page is pushed.
			ViewModel.Order.TripOption = offerData;

            if (offerData.Company.IsFlexx)
            {
                var page = new ConfirmFlexxOrderPage()
                {
                    PageClosingAction = () =>
                    {
                        PageLoaded = false;
                    }
                };
                await Navigation.PushAsync(page);
            }
            else if (Device.OS == TargetPlatform.Windows)
			{
				var page = new ConfirmOrderPageWP(offerData.Company.SupportsInAppPayment)
				{
					PageClosingAction = () =>
					{
						PageLoaded = false;
					}
				};
				await Navigation.PushAsync(page);
			}
			else
			{
				var page = new ConfirmOrderPage(offerData.Company.SupportsInAppPayment)
				{
					PageClosingAction = () =>
					{
						PageLoaded = false;
					}
				};
				await Navigation.PushAsync(page);
			}
		}

		void OfferListItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
			{
				return;
			}

			var ignore = false;
			if (IgnoreNextSelectEvent)
			{
				IgnoreNextSelectEvent = false;
				ignore = true;
			}

			var vm = e.SelectedItem as GMOfferViewModel;
			var listView = sender as ListView;
			// Clearing the selection lets the same row be tapped again. It also raises another
			// selection event with a null item, which the check at the top ignores.
			listView.SelectedItem = null;

			if (ignore)
			{
				return;
			}

			// IgnoreNextSelectEvent was already cleared above, so Order goes ahead instead of
			// skipping this tap.
			if (vm.Offer.CanOrderDirectly)
			{	
				Order(sender, vm.Offer);
			}
			else
			{
				PlatformHelper.CallCompany(vm.Offer.Company.PhoneNumber, vm.Offer.Company.Name);
			}

		}

		async void OnMoreOptionsClicked(object sender, EventArgs e)
		{
			// Saves the view model's state so that Cancel can restore it. Save keeps the edited
			// options.
			ViewModel.TakeSnapshot();

            // Android shows the options modally inside a navigation page and refreshes the status
            // bar after closing it. Other platforms push the page normally. On every platform,
            // both buttons reload the offers.
            if (Device.OS == TargetPlatform.Android)
			{
				var page = new OffersTabbedPage();
				page.Cancel += async (o, args) =>
				{					
					await Navigation.PopModalAsync();
					ViewModel.RestoreSnapshot();
					UpdateStatusBar();
					LoadOffers();
				};
				page.Save += async (o, args) =>
				{
					await Navigation.PopModalAsync();
					UpdateStatusBar();
					LoadOffers();
				};
				await Navigation.PushModalAsync(new GMModalNavigationPage(page));
			}
			else
			{
				var page = new OffersTabbedPage();
				page.Cancel += async (o, args) =>
				{
					await Navigation.PopAsync();
					ViewModel.RestoreSnapshot();
					LoadOffers();
				};
				page.Save += async (o, args) =>
				{
					await Navigation.PopAsync();
					LoadOffers();
				};
				await Navigation.PushAsync(page);
			}
		}
	}
}
