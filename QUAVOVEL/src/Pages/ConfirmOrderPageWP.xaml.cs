/*
 * Shows an order for confirmation: the constructor creates a GMConfirmOrderViewModel and removes
 * optional summary sections that the order's company does not allow, and each appearance draws
 * pickup and destination on the map and reloads offers. ReloadOrder hands LoadOffers two
 * callbacks. One marks the page dirty and busy and empties the toolbar. CompanyListCallback keeps
 * the trip option whose company ID matches the current one or nulls it, restores the toolbar, and
 * calls UpdateViewAfterOrderChange, which either labels the confirm button or alerts, leaves and
 * reports diagnostics. Cancel and back both run OnClosing, which passes the dirty state to the
 * order and calls PageClosingAction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.Views;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using Xamarin.Forms;


namespace QUAVOVEL.Pages
{
	public partial class ConfirmOrderPageWP : GMBasePage
	{
		/// <summary>
		/// Snapshot taken after the platform-specific removal of the cancel item;
		/// RestoreToolbarItems rebuilds the toolbar from it each time an operation has emptied it.
		/// </summary>
		List<ToolbarItem> OriginalToolbarItems;

		/// <summary>
		/// Set only by the LoadOffers callback; OnClosing copies it to Order.IsDirty only when
		/// true, so an IsDirty already set on the order is never cleared here.
		/// </summary>
		bool wasOrderDirty;
		bool RouteRequested;

		/// <summary>
		/// The page's BindingContext serves as the view model; the getter yields null if the
		/// context holds any other type.
		/// </summary>
		GMConfirmOrderViewModel ViewModel {
			get { return BindingContext as GMConfirmOrderViewModel; }
			set { BindingContext = value; }
		}

		/// <summary>
		/// Invoked from OnClosing, so it runs on cancel and on back, but not when back is blocked
		/// during a save.
		/// </summary>
		public Action PageClosingAction { get; set; }

		public ConfirmOrderPageWP(bool supportsInAppPayment)
		{
			InitializeComponent();

			if (Device.OS != TargetPlatform.WinPhone) {
				ToolbarItems.Remove (CancelToolbarItem);
			}

			OriginalToolbarItems = ToolbarItems.ToList ();

			// The view model receives the negation. For example, supportsInAppPayment true with
			// PaymentsEnabled false gives inAppPayments false, so true is passed.
			bool inAppPayments = supportsInAppPayment && App.Configuration.PaymentsEnabled;
			ViewModel = new GMConfirmOrderViewModel (!inAppPayments, this);

			// Set visibility of additional fields
			GMCompany c = ViewModel.Order?.TripOption?.Company;
			// A missing company or trip option yields false, so the matching container is removed
			// from SummaryItems.
			bool passengers = (c?.CanChooseNumberOfPassengers) ?? false;
			bool options = (c?.CanAddAdditionalProperties) ?? false;
			bool message = (c?.CanAddMessageToCar) ?? false;
			bool campaign = (c?.CanAddCampaignCode) ?? false;

			if (!passengers)
				SummaryItems.Children.Remove(PassengersContainer);

			if (!options)
				SummaryItems.Children.Remove(AdditionalOptionsContainer);

			if (!message)
				SummaryItems.Children.Remove(MessageToCarContainer);

			if (!campaign)
				SummaryItems.Children.Remove(CampaignCodeContainer);

			// This method is async void and is not awaited, so when the order lacks an offer, the
			// alert and navigation back start while construction continues.
			UpdateViewAfterOrderChange();
		}

		/// <summary>
		/// Sets the text of the confirm button, or leaves the page and reports the problem when the order has no offer
		/// </summary>
		/// <param name="nullReason"></param>
		async void UpdateViewAfterOrderChange(string nullReason = null)
		{
			// A missing link anywhere in Order, TripOption or Company counts as failure.
			if (ViewModel.Order == null || ViewModel.Order.TripOption == null || ViewModel.Order.TripOption.Company == null)
			{
				await DisplayAlert(LocalizationHelper.GetLocalizedString("Error_UnableToLoadOfferData"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
				// The user is navigated back before the exception is built; the exception is never
				// thrown, only filled with diagnostic lines and reported. The else-if chain
				// records only the outermost missing object.
				await this.NavigateBackAsync(true);

				ArgumentNullException e = new ArgumentNullException("confirm order page");
				if (ViewModel.Order == null)
				{
					e.AddDiagnosticData("order is null");
				}
				else if (ViewModel.Order.TripOption == null)
				{
					e.AddDiagnosticData("trip option is null");
				}
				else if (ViewModel.Order.TripOption.Company == null)
				{
					e.AddDiagnosticData("trip option company is null");
				}

				if (nullReason != null)
				{
					e.AddDiagnosticData(String.Format("null reason: {0}", nullReason));
				}

				if (ViewModel.Order != null)
				{
					e.AddDiagnosticData(String.Format("order date = {0}", ViewModel.Order.Date));
					e.AddDiagnosticData(String.Format("order addresses = {0}", ViewModel.Order.OrderDescription));
					e.AddDiagnosticData(String.Format("order properties = {0}", ViewModel.Order.Properties));
					e.AddDiagnosticData(String.Format("order passengers = {0}", ViewModel.Order.Passengers));
				}

				InsightsHelper.ReportException(e, true);
			}
			else
			{
                // Companies that cannot take direct orders get a "Call" label with their name,
                // which matches OnDoneClicked phoning them instead of booking.
                if (ViewModel.Order.TripOption.CanOrderDirectly)
				{
					ConfirmToolbarItem.Text = LocalizationHelper.GetLocalizedString("Label_ConfirmOrderButton");
				}
				else
				{
					ConfirmToolbarItem.Text = String.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Order.TripOption.Company.Name);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			RouteRequested = false;

			// SetMapRoute runs at once only when the map is laid out with a width and visible;
			// otherwise it waits for a SizeChanged that meets both conditions.
			if (RouteMapView.Width > 0 && RouteMapView.IsVisible)
			{
				SetMapRoute();
			}
			else
			{
				RouteMapView.SizeChanged += (sender, args) =>
				{
					if (RouteMapView.Width > 0 && RouteMapView.IsVisible)
					{
						SetMapRoute();
					}
				};
			}

			// The route is also set when the map's Renderer property changes, with no size check.
			RouteMapView.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName == "Renderer")
				{
					SetMapRoute ();
				}
			};

            // OnAppearing also runs when a pushed options, date or property page is popped, so
            // offers are reloaded after each such visit.
            ReloadOrder ();
		}

		void LoadPaymentOptionsSuccessallback()
		{
			// Do nothing
		}

		async void LoadPaymentOptionsFailureCallback()
		{
			await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_PaymentList"), LocalizationHelper.GetLocalizedString("OK"));
		}

		void SetMapRoute()
		{
			// PickUpPoint is dereferenced without a check. The destination marker is set only when
			// the destination and its position exist.
			RouteMapView.SetFromMarker(ViewModel.Order.PickUpPoint.Position);

			if (ViewModel.Order.Destination != null && ViewModel.Order.Destination.Position != null)
			{
				RouteMapView.SetToMarker(ViewModel.Order.Destination.Position);

				// With no route yet, both points are fitted after a 300 ms delay. Without a
				// destination, the map centres on the pickup at zoom 11 after the same delay.
				if (RouteMapView.HasRoute())
				{
					RouteMapView.DisplayRoute(true);
				}
				else
				{
					App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), () =>
					{
						RouteMapView.FitAndShowPoints(ViewModel.Order.PickUpPoint.Position, ViewModel.Order.Destination.Position);
					},
					   true);
				}
			}
			else
			{
				App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), () =>
				{
					RouteMapView.MoveToPosition(false, ViewModel.Order.PickUpPoint.Position, (float?)11);
				},
					true);
			}

			// At zero opacity the map fades from 0 to 1 over 250 ms at a 16 ms rate, and the
			// spinner is hidden when the fade ends. Otherwise the spinner is hidden at once.
			if (RouteMapView.Opacity == 0)
			{
				this.Animate("fadeInMap", (o) => { RouteMapView.Opacity = o; }, 0, 1, 16, 250, null, (d, b) =>
				{
					RouteActivityIndicator.IsVisible = false;
					RouteActivityIndicator.IsRunning = false;
				});
			}
			else
			{
				RouteActivityIndicator.IsVisible = false;
				RouteActivityIndicator.IsRunning = false;
			}
		}
        

		void RestoreToolbarItems()
		{
			ToolbarItems.Clear();

			foreach (var toolbarItem in OriginalToolbarItems)
				ToolbarItems.Add(toolbarItem);
		}

		async void OnCancelClicked(object sender, EventArgs args)
		{
			// OnClosing runs before the pop, so PageClosingAction fires while this page is still
			// on the stack.
			OnClosing ();

			await Navigation.PopAsync();
		}

		/// <summary>
		/// Creates the order or calls the company to order a taxi
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		void OnDoneClicked(object sender, EventArgs args)
		{
            if (ViewModel.Order.TripOption.CanOrderDirectly)
			{
				// The toolbar and back button stay hidden until BookOrderCallback, which restores
				// them only on failure, so confirm cannot be pressed again mid-booking.
				ToolbarItems.Clear();
				NavigationPage.SetHasBackButton(this, false);
				IsBusy = true;

				ViewModel.BookOrder(BookOrderCallback);
			}
			else
			{
				var company = ViewModel.Order.TripOption.Company;
				App.Services.PlatformHelper.CallCompany(company.PhoneNumber, company.Name);
			}
		}

		/// <summary>
		/// Runs when the page is closing. Used to determine if a change is made to the order
		/// </summary>
		void OnClosing()
		{
			if (wasOrderDirty)
			{
				ViewModel.Order.IsDirty = true;
			}

			if (PageClosingAction != null)
			{
				PageClosingAction();
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// While saving, back is blocked with the constant and OnClosing is skipped.
			if (ViewModel.IsSaving)
			{
				return Constants.PreventBackButtonActionValue;
			}

			OnClosing();

			return base.OnBackButtonPressed();
		}

		/// <summary>
		/// Called after an order has been booked. Navigates to the summary page
		/// </summary>
		/// <param name="success"></param>
		async void BookOrderCallback(bool success)
		{
			IsBusy = false;

			// On success the summary page is pushed on top, and this page keeps its empty toolbar
			// and hidden back button.
			if (success)
			{
				await Navigation.PushAsync(new OrderSummaryPage());
			}
			else
			{
				RestoreToolbarItems();
				NavigationPage.SetHasBackButton(this, true);
			}
		}


		/// <summary>
		/// On iOS the options page sits in a modal navigation page, so both Cancel and Save pop the
		/// modal.
		/// </summary>
		async void DismissOptionsiOS (object sender, EventArgs e)
		{
			await Navigation.PopModalAsync ();
		}

				/// <summary>
		/// Closes the options that a user sees after clicking on the separate options
		/// and returns to the confirm order page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		async void DismissOptions (object sender, EventArgs e)
		{
			// When the sender is not a Page, the top of this page's stack is popped, unless it has
			// this page's own type, which means the options page is already gone.
			Page p = sender as Page;
			if (p != null) 
			{
				await p.Navigation.PopAsync ();
			}
			else 
			{
				Page r = Navigation.NavigationStack.LastOrDefault<Page>();

				if (r != null && r.GetType() != this.GetType()) 
					await r.Navigation.PopAsync ();
			}
		}

		/// <summary>
		/// Navigates to the separate options page, these options are "separate" from the normal confirm order page
		/// and allow the user to add additional information/options to their upcoming taxi ride
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		async void OnMoreOptionsClicked(object sender, EventArgs e)
		{
            var optionsPage = new OffersTabbedPage();

			if (Device.OS != TargetPlatform.iOS) 
			{
                optionsPage.Cancel += DismissOptions;
                optionsPage.Save += DismissOptions;

				await Navigation.PushAsync(optionsPage);
			}
			else 
			{
				
                optionsPage.Cancel += DismissOptionsiOS;
				optionsPage.Save += DismissOptionsiOS;

				await Navigation.PushModalAsync (new GMModalNavigationPage(optionsPage, true, false, false));

			}
		}

		void ReloadOrder()
		{
			ViewModel.NotifyChangesManual ();
			// Returns immediately; the page changes state only through the two callbacks.
			ViewModel.LoadOffers(
			CompanyListCallback, 
			() =>
			{
				wasOrderDirty = true;
				IsBusy = true;
				ToolbarItems.Clear();
			});
		}

		void CompanyListCallback(List<GMTripOption> results, string error)
		{
			IsBusy = false;

			// Null or empty results clear the trip option and take the failure path. The reason
			// string records "0" or "null", e.g. "VM error = …\nreceived null trip options".
			if (results == null || results.Count == 0)
			{
				ViewModel.Order.TripOption = null;
				RestoreToolbarItems();
				UpdateViewAfterOrderChange(string.Format ("VM error = {0}\nreceived {1} trip options", error, results != null ? "0" : "null"));
				return;
			}

			// If the picked company went away, clear the selection.
			GMTripOption selectedOption = null;
			var tripOptionCompanyId = ViewModel.Order?.TripOption?.Company?.ID;

			// A match needs a current company ID and at least one result with a company. For
			// example, with current ID 7 and results with IDs 3 and 9, nothing matches, so the
			// trip option is nulled and the page alerts and leaves.
			bool noTripOptionHasCompany = results.All (o => o.Company == null);
			if (!noTripOptionHasCompany && tripOptionCompanyId != null)
			{
				// Try to keep the current company selected.
				selectedOption = results.FirstOrDefault (o => o.Company != null && o.Company.ID == tripOptionCompanyId);
			}

			if (selectedOption == null)
			{
				ViewModel.Order.TripOption = null;
				RestoreToolbarItems();
				UpdateViewAfterOrderChange(string.Format("VM error = {0}\ncould not find a trip option with the selected company ID", error));
				return;
			}

			// The fresh instance from results replaces the old one and bindings are refreshed. The
			// error text is still passed but is used only if a null check fails.
			ViewModel.Order.TripOption = selectedOption;
			ViewModel.NotifyChangesManual ();
			RestoreToolbarItems();
			UpdateViewAfterOrderChange(error);
		}

		async void ChangeDateClicked(object sender, EventArgs args)
		{
			// iOS gets its own date page; other platforms push a date-and-time page.
			if (Device.OS == TargetPlatform.iOS)
			{
				await Navigation.PushAsync(new AdditionalPropertiesDatePageiOS());
			}
			else
			{
				await Navigation.PushAsync(new AdditionalPropertiesDateAndTimePage());
			}
		}

		/// <summary>
		/// As with the other Change handlers, returning from the pushed page triggers OnAppearing
		/// and a fresh offer reload.
		/// </summary>
		async void ChangePassengersClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AdditionalPropertiesNumberOfPassangersPage());
		}

		async void ChangeAdditionalPropertiesClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AdditionalPropertiesExtraPage());
		}

		async void ChangeCampaignCodeClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AdditionalPropertiesCampainPage());
		}

		async void ChangeMessageToCarClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AdditionalPropertiesMessageToCarPage());
		}
	}
}
