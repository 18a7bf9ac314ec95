/*
 * A Xamarin.Forms page for reviewing and editing a Flexx booking (pick-up stop, destination, date,
 * time, passengers, extras) before booking it or phoning the operator. The constructor keeps a
 * copy of the session's current order and builds the view model, handing it AfterFlexxReload and
 * AfterDatesReload as callbacks. Those callbacks refill the pickers and redraw the route map, and
 * the picker handlers write the chosen indices back into the view model. Leaving through cancel or
 * back restores the view model's order from the copy, keeps its dirty flag and fires
 * PageClosingAction. A successful booking queues a summary action, returns to the root page and
 * starts a fresh current order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Core;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Pages
{
    public partial class ConfirmFlexxOrderPage : GMBasePage
    {
        #region Private fields

        // NOTE: This is a snapshot of the order that this page was created with/refreshed from.
        // Any change the user makes here happens on the current order object in the session,
        // but we won't let that leak to the rest of the app unless they finish booking correctly
        GMOrder OrderSnapshot;

        // Since we remove those items if a special flow is needed
        // we need to manually keep track to add back when the special flow finishes
        List<ToolbarItem> OriginalToolbarItems;

        /// <summary>
        /// Only ever goes from false to true, because OnClosing ORs the order's IsDirty into it. A
        /// later close therefore still marks the order dirty after it has been overwritten with the
        /// snapshot.
        /// </summary>
        bool wasOrderDirty;

        /// <summary>
        /// Set back to false before each route redraw, after a Flexx reload or a change of stop.
        /// </summary>
        bool DidDisplayRoute;

        #endregion

        #region Private helpers

        /// <summary>
        /// The view model is stored as the BindingContext, so the XAML bindings and this code share
        /// one instance. The `as` cast makes the getter return null if the BindingContext holds
        /// another type.
        /// </summary>
        GMConfirmFlexxOrderViewModel ViewModel
        {
            get { return BindingContext as GMConfirmFlexxOrderViewModel; }
            set { BindingContext = value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Called at the end of OnClosing, after the order has been restored from the snapshot. It
        /// may be left null.
        /// </summary>
        public Action PageClosingAction { get; set; }

        #endregion

        #region Constructors

        public ConfirmFlexxOrderPage()
        {
            // On platforms other than WinPhone the cancel item is removed before the toolbar is
            // backed up, so RestoreToolbarItems never brings it back there.
            InitializeComponent();

            if (Device.OS != TargetPlatform.WinPhone)
            {
                ToolbarItems.Remove(CancelToolbarItem);
            }

            // Back up original toolbar items, so we can restore them later
            OriginalToolbarItems = ToolbarItems.ToList();

            // Work off a copy of the order, in case the user wants to cancel out
            OrderSnapshot = App.CurrentUser.CurrentOrder.Copy();

            // The view model gets the snapshot's date and two callbacks: AfterFlexxReload
            // refreshes every picker and the route, and AfterDatesReload refreshes only the time
            // and passenger state.
            ViewModel = new GMConfirmFlexxOrderViewModel(
                OrderSnapshot.Date > DateTime.MinValue ? OrderSnapshot.Date : DateTime.MinValue,
                AfterFlexxReload,
                AfterDatesReload,
                this
            );

            // Must come after the view model is assigned, because it reads
            // ViewModel.Order.TripOption.Company.
            HideMapIfNoRouteData();

            UpdateViewAfterOrderChange();
        }

        /// <summary>
        /// Sets the confirm button text from the trip option and shows or collapses the
        /// campaign-code rows. FixTouchViews reads the campaign row height set here, so this has to
        /// run before it.
        /// </summary>
        private void UpdateViewAfterOrderChange()
        {
            if (ViewModel.Order.TripOption.CanOrderDirectly)
            {
                ConfirmToolbarItem.Text = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_ConfirmOrderButton");
            }
            else
            {
                // For a company that can't take direct orders the button reads the "Call" label, a
                // space, then the company name.
                ConfirmToolbarItem.Text = string.Format("{0} {1}", QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Order.TripOption.Company.Name);
            }

            // With no destination, the campaign row and both of its spacing rows collapse to
            // height 0. That height is how FixTouchViews later decides to skip the campaign
            // overlays.
            if (ViewModel.Order.Destination == null)
            {
                OrderSummaryCampaignRowDef.Height = new GridLength(0);
                OrderSummaryCampaignSpacingDef.Height = new GridLength(0);
                OrderSummaryCampaignTopSpacingDef.Height = new GridLength(0);
            }
            else
            {
                OrderSummaryCampaignRowDef.Height = GridLength.Auto;
                OrderSummaryCampaignTopSpacingDef.Height = ResourceHelper.GetStaticResource<GridLength>("SummaryItemRowSpacing", this);
                OrderSummaryCampaignSpacingDef.Height = ResourceHelper.GetStaticResource<GridLength>("SummaryItemRowSpacing", this);
            }           
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs on every appearance, including the return from the date, passenger and extras pages
        /// pushed from here. The route is drawn first from cached data; a first visit then loads
        /// the Flexx data while busy, and a later visit with a dirty order only re-notifies seats
        /// and bindings.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            ShowFlexxRoute();

            if (!ViewModel.IsLoaded)
            {
                IsBusy = true;
                ViewModel.LoadFlexxData(GetFlexxDataSuccessCallback, GetFlexxDataFailureCallback);
            }
            else if (ViewModel.Order.IsDirty)
            {
                ViewModel.NotifyAvailableSeats();
                ViewModel.NotifyBaseChanges();
            }

            if (Device.OS != TargetPlatform.WinPhone)
            {
                // The overlays need the measured row height; until layout has run the height is
                // not positive, so the fix waits for SizeChanged.
                if (ReferenceRowElement.Height > 0)
                {
                    this.FixTouchViews();
                }
                else
                {
                    ReferenceRowElement.SizeChanged += delegate
                    {
                        this.FixTouchViews();
                    };
                }
            }
        }

        /// <summary>
        /// The reload goes through RebuildFlexxData, which finishes in AfterFlexxReload and fills
        /// the pickers.
        /// </summary>
        void GetFlexxDataSuccessCallback()
        {
            ReloadOrder();
            IsBusy = false;
        }

        async void GetFlexxDataFailureCallback()
        {
            // The busy indicator is cleared before the alert is awaited, so it is off while the
            // dialog shows.
            IsBusy = false;
            await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
        }

        /// <summary>
        /// Lays the tap overlays over the summary rows. On Android each touch view gets the
        /// reference row's height and each highlight view gets that height plus the row spacing
        /// above and below. Every touch view is then linked to its highlight, and the highlight is
        /// pushed behind its siblings. On iOS all ContentViews and the three pickers are lowered as
        /// well.
        /// </summary>
        void FixTouchViews()
        {
            var rowHeight = ReferenceRowElement.Height;
            // A non-positive height means the summary row was not laid out, so nothing is sized or
            // linked.
            var hasOutOfServices = rowHeight <= 0;

            if (hasOutOfServices)
            {
                return;
            }

            // The campaign row is shown exactly when UpdateViewAfterOrderChange set its height to
            // Auto.
            var hasCampaignCode = OrderSummaryCampaignRowDef.Height.IsAuto;

            if (Device.OS == TargetPlatform.Android)
            {
                var spacing = ResourceHelper.GetStaticResource<GridLength>("SummaryItemRowSpacing", this);
                FromTouchView.HeightRequest = rowHeight;
                FromTouchView.IsVisible = true;
                ToTouchView.HeightRequest = rowHeight;
                ToTouchView.IsVisible = true;
                DateTouchView.HeightRequest = rowHeight;
                DateTouchView.IsVisible = true;
                TimeTouchView.HeightRequest = rowHeight;
                TimeTouchView.IsVisible = true;
                PassengersTouchView.HeightRequest = rowHeight;
                PassengersTouchView.IsVisible = true;
                AdditionalPropertiesTouchView.HeightRequest = rowHeight;
                AdditionalPropertiesTouchView.IsVisible = true;
                MessageToCarTouchView.HeightRequest = rowHeight;
                MessageToCarTouchView.IsVisible = true;

                if (hasCampaignCode)
                {
                    CampaignCodeTouchView.HeightRequest = rowHeight;
                    CampaignCodeTouchView.IsVisible = true;
                }

                // For example, a 40-unit row with 8-unit spacing gives 40 + 2 × 8 = 56, so the
                // highlight covers the row and both of its gaps.
                FromHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                FromHighlightView.IsVisible = true;
                ToHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                ToHighlightView.IsVisible = true;
                DateHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                DateHighlightView.IsVisible = true;
                TimeHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                TimeHighlightView.IsVisible = true;
                PassengersHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                PassengersHighlightView.IsVisible = true;
                AdditionalPropertiesHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                AdditionalPropertiesHighlightView.IsVisible = true;
                MessageToCarHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                MessageToCarHighlightView.IsVisible = true;

                if (hasCampaignCode)
                {
                    CampaignCodeHighlightView.HeightRequest = rowHeight + 2 * spacing.Value;
                    CampaignCodeHighlightView.IsVisible = true;
                }

            }

            // LowerChild moves a view to the front of the grid's children, so it is drawn beneath
            // the row content it highlights.
            FromTouchView.AddTarget(FromHighlightView);
            SummaryItemsGrid.LowerChild(FromHighlightView);
            ToTouchView.AddTarget(ToHighlightView);
            SummaryItemsGrid.LowerChild(ToHighlightView);
            DateTouchView.AddTarget(DateHighlightView);
            SummaryItemsGrid.LowerChild(DateHighlightView);
            TimeTouchView.AddTarget(TimeHighlightView);
            SummaryItemsGrid.LowerChild(TimeHighlightView);
            PassengersTouchView.AddTarget(PassengersHighlightView);
            SummaryItemsGrid.LowerChild(PassengersHighlightView);
            AdditionalPropertiesTouchView.AddTarget(AdditionalPropertiesHighlightView);
            SummaryItemsGrid.LowerChild(AdditionalPropertiesHighlightView);
            MessageToCarTouchView.AddTarget(MessageToCarHighlightView);
            SummaryItemsGrid.LowerChild(MessageToCarHighlightView);

            if (hasCampaignCode)
            {
                CampaignCodeTouchView.AddTarget(CampaignCodeHighlightView);
                SummaryItemsGrid.LowerChild(CampaignCodeHighlightView);
            }

            if (Device.OS == TargetPlatform.iOS)
            {
                // ToList takes a copy because LowerChild reorders Children during the loop.
                foreach (var cv in SummaryItemsGrid.Children.OfType<ContentView>().ToList())
                {
                    SummaryItemsGrid.LowerChild(cv);
                }
                foreach (var picker in new Picker[] { PickUpPointPicker, DestinationPicker, TimePicker })
                {
                    // The pickers stay invisible but enabled, so the Choose and Change click
                    // handlers can still open them with Focus.
                    picker.IsVisible = false;
                    picker.IsEnabled = true;
                    (picker.Parent as Layout).LowerChild(picker);
                }
            }
        }

        // Hide the map when there's no route data in the cache
        void HideMapIfNoRouteData()
        {
            // Takes the first cached entry whose ID matches the trip option's company ID, ignoring
            // case.
            var data = App.Services.UserDataService.CachedFlexxData
                .FirstOrDefault(r => r.ID.ToLower() == ViewModel.Order.TripOption.Company.ID.ToLower());
            var count = data?.RoutePoints?.Count;

            // count is null when no entry matches or the entry has no point list; both cases and
            // an empty list hide the map.
            if (count == default(int?) || count == 0)
            {
                RouteMapView.IsVisible = false;
            }
        }

        /// <summary>
        /// Draws the cached route for the order's company, with markers on the selected stops, and
        /// fades the map in. It returns without drawing when no entry exists or the entry has no
        /// route points.
        /// </summary>
        void ShowFlexxRoute()
        {
            var data = App.Services.UserDataService.CachedFlexxData
                .FirstOrDefault(r => r.ID.ToLower() == ViewModel.Order.TripOption.Company.ID.ToLower());

            if (data != null)
            {
                var z = data?.RoutePoints?.Count;
                if (z == null || z == 0)
                {
                    return;
                }

                var fromStop = ViewModel.SelectedFromStop;
                if (fromStop?.Address?.Position != null)
                {
                    RouteMapView.SetFromMarker(fromStop.Address.Position);
                }

                var toStop = ViewModel.SelectedToStop;
                if (toStop?.Address?.Position != null)
                {
                    RouteMapView.SetToMarker(toStop.Address.Position);
                }

                // A route with no color of its own falls back to this fixed hex color.
                var routeColor = Color.FromHex(data.RouteColor ?? "#8799c2");
                RouteMapView.RouteColor = routeColor;

                // The pick-up point, and after it the destination, are added to the route points
                // passed to SetCurrentRoute. The destination is added only when a pick-up point
                // exists.
                var positions = data.RoutePoints as IEnumerable<GMPosition>;
                if (ViewModel.Order?.PickUpPoint?.Position != null)
                {
                    if (ViewModel.Order?.Destination?.Position != null)
                    {
                        positions = positions.Concat(new[] { ViewModel.Order.PickUpPoint.Position, ViewModel.Order.Destination.Position });
                    }
                    else
                    {
                        positions = positions.Concat(new[] { ViewModel.Order.PickUpPoint.Position });
                    }
                }

                RouteMapView.SetCurrentRoute(positions.ToArray(), true);

                // The fade from 0 to 1 runs only while the map is fully transparent, so later
                // redraws don't replay it.
                if (RouteMapView.Opacity == 0)
                {
                    this.Animate("revealMap", (o) => RouteMapView.Opacity = o, 0d, 1d);
                }
            }
        }

        /// <summary>
        /// Replaces whatever is in the toolbar with the items backed up in the constructor, for
        /// example after a failed booking.
        /// </summary>
        void RestoreToolbarItems()
        {
            ToolbarItems.Clear();
            foreach (var toolbarItem in OriginalToolbarItems)
            {
                ToolbarItems.Add(toolbarItem);
            }
        }

        async void OnCancelClicked(object sender, EventArgs args)
        {
            // The order is restored before the pop, so the previous page never sees the edits made
            // here.
            OnClosing();
            await Navigation.PopAsync();
        }

        async void OnDoneClicked(object sender, EventArgs args)
        {
            // For example, 3 passengers with 2 seats available shows the no-seats alert and books
            // nothing.
            if (ViewModel.Order.Passengers > ViewModel.AvailableSeats)
            {
                await DisplayAlert(String.Empty, LocalizationHelper.GetLocalizedString("Label_Flexx_NoSeatsAvailable"), LocalizationHelper.GetLocalizedString("OK"));
                return;
            }

            if (ViewModel.Order.TripOption.CanOrderDirectly)
            {
                // Disable menu items & back navigation
                ToolbarItems.Clear();
                // Removing the toolbar items and the back button keeps the user on the page until
                // BookOrderCallback runs.
                NavigationPage.SetHasBackButton(this, false);

                IsBusy = true;

                // The Flexx selections are confirmed into the order before it is booked; the
                // result arrives in BookOrderCallback.
                ViewModel.ConfirmFlexxData();

                ViewModel.BookOrder(BookOrderCallback);
            }
            else
            {
                var company = ViewModel.Order.TripOption.Company;
                App.Services.PlatformHelper.CallCompany(company.PhoneNumber, company.Name);
            }
        }

        void OnClosing()
        {
            // IsDirty is read before OverwriteWith replaces the order's contents with the
            // snapshot. It is then forced back to true if this close or any earlier one saw a
            // change, so other pages still know to refresh.
            wasOrderDirty = wasOrderDirty || ViewModel.Order.IsDirty;

            // NOTE: We need to make sure we're not going to show the page again in the same state
            ViewModel.Order.OverwriteWith(OrderSnapshot);

            if (wasOrderDirty)
            {
                ViewModel.Order.IsDirty = true;
            }

            // Make sure we notify the user page about the close event, so it can act accordingly when it's shown again
            if (PageClosingAction != null)
            {
                PageClosingAction();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // While the order is saving, the back press is answered with the shared prevent value
            // and the order is not restored.
            if (ViewModel.IsSaving)
            {
                return QUAVOVEL.UI.Constants.PreventBackButtonActionValue;
            }

            OnClosing();

            return base.OnBackButtonPressed();
        }

        #endregion

        #region Action handlers

        async void BookOrderCallback(bool success)
        {
            // On success the order is not restored from the snapshot: the booked order is handed
            // to the queued summary action instead.
            IsBusy = false;

            if (success)
            {
                App.Services.UserDataService.QueuedActions.Add(new GMShowOrderSummaryUserAction { Order = ViewModel.Order });

                // There is a fixed 750 ms pause before navigating to the root page.
                await Task.Delay(750);

                await this.NavigateToRootAsync(true);

                // The fresh order has one passenger and keeps the pick-up point just booked.
                var order = new GMOrder { Passengers = 1 };
                order.PickUpPoint = ViewModel.Order.PickUpPoint;

                // We reset the order so the next one can start fresh
                App.CurrentUser.CurrentOrder = order;
            }
            else
            {
                // On failure the toolbar and back button come back, so the user can retry or
                // leave.
                RestoreToolbarItems();
                NavigationPage.SetHasBackButton(this, true);
            }
        }

        void ReloadOrder()
        {
            ViewModel.RebuildFlexxData(AfterFlexxReload);
        }

        /// <summary>
        /// Refills the stop and time pickers and resets passengers to 1 after a full Flexx rebuild,
        /// then redraws the route.
        /// </summary>
        void AfterFlexxReload()
        {
            UpdatePickers(true, true, true, true);
            DidDisplayRoute = false;
            ShowFlexxRoute();
        }

        /// <summary>
        /// A date reload changes only the departure times, so the stop pickers are left as they
        /// are.
        /// </summary>
        void AfterDatesReload()
        {
            UpdatePickers(false, true, true, false);
        }

        /// <summary>
        /// Each picker's handler is detached while its items and index are set, so the code's own
        /// changes are not written back into the view model; it is reattached afterwards. The
        /// passengers flag resets the count to 1.
        /// </summary>
        void UpdatePickers(bool from, bool time, bool passengers, bool to)
        {
            if (time)
            {
                TimePicker.SelectedIndexChanged -= TimeIndexChanged;
                TimePicker.SetItems(ViewModel.DepartureTimeLabels);
                TimePicker.SelectedIndex = ViewModel.SelectedTimeIndex;
                TimePicker.SelectedIndexChanged += TimeIndexChanged;
            }

            if (from)
            {
                PickUpPointPicker.SelectedIndexChanged -= FromIndexChanged;
                PickUpPointPicker.SetItems(ViewModel.FromLabels);
                PickUpPointPicker.SelectedIndex = ViewModel.SelectedFromIndex;
                PickUpPointPicker.SelectedIndexChanged += FromIndexChanged;
            }

            if (passengers)
            {
                ResetPassengers();
            }

            if (to)
            {
                DestinationPicker.SelectedIndexChanged -= ToIndexChanged;
                DestinationPicker.SetItems(ViewModel.ToLabels);
                DestinationPicker.SelectedIndex = ViewModel.SelectedToIndex;
                DestinationPicker.SelectedIndexChanged += ToIndexChanged;
            }
        }

        /// <summary>
        /// The count is set back to 1, the smallest value.
        /// </summary>
        void ResetPassengers()
        {
            ViewModel.Order.Passengers = 1;
        }

        void FromIndexChanged(object sender, EventArgs args)
        {
            // Storing the index lets the view model update its selected stop, which ShowFlexxRoute
            // reads when it places the markers.
            ViewModel.SelectedFromIndex = PickUpPointPicker.SelectedIndex;
            DidDisplayRoute = false;
            ShowFlexxRoute();
        }

        void ToIndexChanged(object sender, EventArgs args)
        {
            ViewModel.SelectedToIndex = DestinationPicker.SelectedIndex;
            DidDisplayRoute = false;
            ShowFlexxRoute();
        }

        void TimeIndexChanged(object sender, EventArgs args)
        {
            // The time choice is only stored; the route does not depend on it.
            ViewModel.SelectedTimeIndex = TimePicker.SelectedIndex;
        }

        /// <summary>
        /// If the list is empty or null, or holds no option for the order's company, only the
        /// toolbar is restored. Otherwise the matching option replaces the trip option, and the
        /// button text and campaign rows are updated.
        /// </summary>
        void CompanyListCallback(List<GMTripOption> results)
        {
            IsBusy = false;

            if (results == null || results.Count == 0)
            {
                RestoreToolbarItems();
                return;
            }

            var company = results.FirstOrDefault(o => o.Company.ID == ViewModel.Order.TripOption.Company.ID);
            if (company == null)
            {
                RestoreToolbarItems();
                return;
            }

            ViewModel.Order.TripOption = company;
            ViewModel.NotifyChangesManual();
            RestoreToolbarItems();
            UpdateViewAfterOrderChange();
        }

        #endregion

        #region Events handlers

        async void ChangeDateClicked(object sender, EventArgs args)
        {
            // The calendar opens only when there are valid dates, and its choice comes back
            // through CalendarDateAccepted.
            if (ViewModel.ValidDates != null && ViewModel.ValidDates.Count > 0)
            {
                await Navigation.PushAsync(new FlexxDepartureDatePage(ViewModel.ValidDates, CalendarDateAccepted, ViewModel.SelectedDate));
            }
        }

        /// <summary>
        /// A new date reloads its time options, refreshes the time picker and resets passengers to
        /// 1 before the bindings are notified.
        /// </summary>
        void CalendarDateAccepted(DateTime newDate)
        {
            ViewModel.SelectedDate = newDate;
            ViewModel.ReloadTimeOptions(false);
            UpdatePickers(false, true, true, false);
            ViewModel.NotifyChangesManual();
        }

        void ChangeTimeClicked(object sender, EventArgs args)
        {
            // Opens the hidden time picker by focusing it when there are times to choose from.
            if (ViewModel.ValidDates != null && ViewModel.ValidTimes.Count > 0)
            {
                TimePicker.Focus();
            }
        }

        async void ChangePassengersClicked(object sender, EventArgs args)
        {
            // With 1 seat left, passengers is set to 1 without opening a page. With 0 seats, the
            // capacity alert shows with the 0 formatted in. With more seats, the passenger page is
            // opened with the available and maximum counts.
            var seats = ViewModel.AvailableSeats;
            if (seats == 1)
            {
                ResetPassengers();
            }
            else if (seats == 0)
            {
                await DisplayAlert(String.Empty, string.Format(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Flexx_CapacityLimit_Format"), seats), QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK"));
            }
            else
            {
                var max = ViewModel.MaxSeats;
                await Navigation.PushAsync(new AdditionalPropertiesNumberOfPassangersPage(true, true, seats, max));
            }
        }

        async void ChangeAdditionalPropertiesClicked(object sender, EventArgs args)
        {
            // Each extras page is pushed on the stack, and OnAppearing runs again when it returns.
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

        void ChoosePickUpPointClicked(object sender, EventArgs args)
        {
            // Focusing the hidden picker opens its native list; the choice arrives through
            // FromIndexChanged.
            PickUpPointPicker.Focus();
        }

        void ChooseDestinationClicked(object sender, EventArgs args)
        {
            DestinationPicker.Focus();
        }

        #endregion
    }
}
