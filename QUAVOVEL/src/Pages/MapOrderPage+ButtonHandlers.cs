/*
 * Handles the map order page's buttons and address search. Each handler sets order data on the
 * view model, then pushes a confirmation, offer-list or search page, or switches editing between
 * pick-up point and destination. SearchClicked uses the shared isTransitioning flag so only one
 * search page opens at a time. When the search page finishes, it is popped and its result is
 * applied to the pick-up or destination view model: either an address directly, or a geocode ID
 * resolved asynchronously. The shouldMoveMapToNewPosition flag set there is later read by
 * OrderPropertyChanged to decide whether the map pans.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;
using QUAVOVEL.Views;
using System.Linq;
using QUAVOVEL.Maps;
using QUAVOVEL.Services;
using System.Diagnostics.CodeAnalysis;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
    public partial class MapOrderPage
    {
		private void GetMyPositionClicked(object sender, EventArgs e)
		{
			// The reply goes through DidReceiveCurrentAddress, which moves the map only while the
			// page is in order mode.
			FetchPositionAndAddress(ViewModel.PickUpPoint);
		}

		private void EnterTrackingModeClicked(object sender, EventArgs e)
		{
			EnterTrackingMode();
		}

		private void LeaveTrackingModeClicked(object sender, EventArgs e)
		{
			LeaveTrackingMode();
		}

		/// <summary>
		/// The offer is stored on the shared order before navigating, so the confirmation pages can
		/// read it from there. Flexx companies get their own confirm page. Windows Phone shows the
		/// standard page modally inside a NavigationPage, and other platforms push it onto the
		/// stack.
		/// </summary>
		private async void OfferSelected(object sender, GMTripOption offer)
		{
			ViewModel.Order.TripOption = offer;
			if (offer.Company.IsFlexx)
			{
				await Navigation.PushAsync(new ConfirmFlexxOrderPage());
			}
			else if (Device.OS == TargetPlatform.WinPhone)
			{
				await Navigation.PushModalAsync(new NavigationPage(new ConfirmOrderPageWP(offer.Company.SupportsInAppPayment)));
			}
			else
			{
				await Navigation.PushAsync(new ConfirmOrderPage(offer.Company.SupportsInAppPayment));
			}
		}

		private void NavigateToOffersList(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// On the pick-up step this advances the form to the destination step; on the destination
		/// step it opens the offer list. Any other address type does nothing.
		/// </summary>
		private async void NextClicked(object sender, EventArgs args)
		{
			if (ViewModel.SelectedAddressType == AddressType.PickUpPoint)
			{
				ConfirmPickUpPoint();
			}
			else if (ViewModel.SelectedAddressType == AddressType.Destination)
			{
                await ShowOffers();
			}
		}

		private async void NavigateFromAddressToOffersClicked(object sender, EventArgs e)
		{
			// A missing pick-up point is filled from the user's current GPS position first, then
			// from the pick-up view model's address. If both are missing it stays null and the
			// offer list still opens.
			if (ViewModel.Order.PickUpPoint == null)
			{
				if (App.CurrentUser.CurrentPosition != null)
				{
					ViewModel.Order.PickUpPoint = new GMAddress(App.CurrentUser.CurrentPosition);
				}
				else if (ViewModel.PickUpPoint != null && ViewModel.PickUpPoint.Address != null)
				{
					ViewModel.Order.PickUpPoint = ViewModel.PickUpPoint.Address;
				}
			}

			if (Device.OS == TargetPlatform.WinPhone)
			{
				await Navigation.PushModalAsync(new NavigationPage(new OfferListPage()));
			}
			else
			{
				await Navigation.PushAsync(new OfferListPage());
			}
		}

		/// <summary>
		/// Only shows the destination controls and marks destination as the active step; the order
		/// form itself is moved by ShowDestinationControls.
		/// </summary>
		private void AddDestinationClicked(object sender, EventArgs e)
		{
			GMLog.LogMethod(GetType(), "AddDestinationClicked");

			ViewModel.AreDestinationControlsVisible = true;
			HideAddDestinationToolbarItem();
			DestinationActivated();
		}

		private void RemoveDestinationClicked(object sender, EventArgs e)
		{
			ViewModel.AreDestinationControlsVisible = false;
			ShowAddDestinationToolbarItem();
			// Goes through ClearDestinationClicked, so the destination is cleared and the pick-up
			// point is reactivated with map animation.
			ClearDestinationClicked(sender, e);
		}

		private void SearchPickUpPointClicked(object sender, EventArgs e)
		{
			SearchClicked(AddressType.PickUpPoint, sender, e);
		}

		private void SearchDestinationClicked(object sender, EventArgs e)
		{
			SearchClicked(AddressType.Destination, sender, e);
		}

		private void OrderPropertiesSearchDestinationClicked(object sender, EventArgs e)
		{
			SearchClicked(AddressType.Destination, sender, e, true);
		}

		private void ClearDestinationClicked(object sender, EventArgs args)
		{
			ClearDestination(true);
		}

		private void ClearDestination(bool activatePickUpPoint, bool preventMapAnimation = false)
		{
			// The order matters: the destination marker and view-model destination are cleared
			// before DrawRouteIfPossible, so the route check sees no destination and clears the
			// drawn route. The next button is updated last, once the state has settled.
			HideDestinationControls();
			Map.ClearToAnnotation();
			ViewModel.ClearDestination();
			DrawRouteIfPossible();
			if (activatePickUpPoint)
			{
				// preventMapAnimation is inverted into PickUpPointActivated's shouldAnimate
				// argument.
				PickUpPointActivated(!preventMapAnimation);
			}
			UpdateNextButton();
		}

		private async void SearchClicked(AddressType addressType, object sender, EventArgs e, bool activateDestination = false)
		{
			// isTransitioning is shared with OpenMenuPage, so a search click during any page push
			// is dropped. It is reset once the push completes, not when the search page closes.
			if (isTransitioning)
			{
				return;
			}
			isTransitioning = true;
			IsPresentingModalView = true;

			// These snapshot the state at click time: which field is searched, whether the view
			// model is, or is about to be, on the destination step, and whether a destination
			// existed. The Done handler uses these values, not later ones.
			bool isDestination = addressType == AddressType.Destination;
			bool isVMDestination = ViewModel.SelectedAddressType == AddressType.Destination || activateDestination;
			bool hasDestination = ViewModel.HasDestination;

			var searchqueryaddress = isDestination ? ViewModel.Destination : ViewModel.PickUpPoint;
			// The search page is prefilled with the current address's short description, or with
			// an empty query when there is no address.
			string searchquery = searchqueryaddress != null && searchqueryaddress.Address != null ? searchqueryaddress.Address.ShortDescription : string.Empty;

			var page = new SearchAddressPage(searchquery, isDestination);

			// Android pushes onto the navigation stack, while other platforms present a modal
			// NavigationPage. The Done handler pops it the same way.
			bool useModal = !(Device.OS == TargetPlatform.Android);

			page.Done += async (o, args) =>
			{
				var searchPage = o as SearchAddressPage;
				if (useModal)
				{
					await Navigation.PopModalAsync();
				}
				else
				{
					await searchPage.Navigation.PopAsync();
				}

                // fake a delay as workaround hack for wp8 glitch 
                // causing the app to crash with nullref exception when
                // pushing a modal while a modal is popping off the stack 
                if(Device.OS == TargetPlatform.WinPhone) { 
                    await Task.Delay(350);
                }

				if (searchPage.GeocodeID != null)
				{
					// The map should pan when the searched field matches the active step, or when
					// pick-up is searched on the destination step while no destination exists.
					// Example: on the destination step with a destination set, searching pick-up
					// gives false and the map stays put.
					shouldMoveMapToNewPosition =
						isDestination == isVMDestination ||
						(isDestination == false && isVMDestination && hasDestination == false);

					var vm = isDestination ? ViewModel.Destination : ViewModel.PickUpPoint;
					// The address is resolved asynchronously, and SearchWorkaround receives only
					// the success flag.
					vm.FetchAddressForGeocodeWithCallback(searchPage.GeocodeID, SearchWorkaround);
				}
				else if (searchPage.Address != null)
				{
					bool triggerAddDestination = false;
					bool triggerNavigateToOffers = false;

                    GMLog.CP("after search: address picked from search");
					if (isDestination)
					{
						ViewModel.SetDestinationAddress(searchPage.Address);
					}
					else
					{
						ViewModel.SetFromAddress(searchPage.Address);
					}
                    // An address chosen directly is applied at once, but the map pans only when
                    // the searched field is the active step. Zoom is kept once HadStartingPosition
                    // is true.
                    if(isDestination == isVMDestination) {
					    GMLog.CP("after search: moving map to new position");
						MoveMapToPosition((isDestination ? ViewModel.Destination : ViewModel.PickUpPoint).Address.Position, HadStartingPosition);
                    }
					App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromSeconds(GMMapView.MapAnimationTime), () =>
					{
						if (triggerAddDestination)
						{
							AddDestinationClicked(this, new EventArgs());
						}
						else if (triggerNavigateToOffers)
						{
							NavigateFromAddressToOffersClicked(this, new EventArgs());
						}
					});

				}

				// Cleared after every Done, whether or not an address was chosen.
				IsPresentingModalView = false;
			};

			if (useModal)
			{
				await Navigation.PushModalAsync(new NavigationPage(page));
			}
			else
			{
				await Navigation.PushAsync(page);
			}

			isTransitioning = false;
		}

        /// <summary>
        /// Callback for FetchAddressForGeocodeWithCallback; a failed geocode lookup leads to
        /// nothing here.
        /// </summary>
        private void SearchWorkaround(bool success)
        {
            if (success)
            {
                GMLog.CP("after search: address picked from recent list");
                bool triggerAddDestination = false;
                bool triggerNavigateToOffers = false;
                App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromSeconds(GMMapView.MapAnimationTime), () =>
                {
                    if (triggerAddDestination)
                    {
                        AddDestinationClicked(this, new EventArgs());
                    }
                    else if (triggerNavigateToOffers)
                    {
                        NavigateFromAddressToOffersClicked(this, new EventArgs());
                    }
                });
            }
        }
    }
}
