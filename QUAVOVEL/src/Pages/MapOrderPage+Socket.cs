/*
 * Handles check-in results, address replies, map movement and user-action dialogs, and switches
 * between order mode and tracking mode. Check-in results from UserDataService, whether from the
 * timer or a one-time check-in, reach OnCheckInSuccess. It chooses the mode by whether a tracked
 * car is present, updates the map and CurrentCar, and then, unless a dialog is already shown,
 * merges server and queued user actions and shows one. EnterTrackingMode and LeaveTrackingMode
 * share IsAnimatingControls with the transition animations, so only one runs at a time; each
 * cross-fades the order form against the tracking controls over 250 ms. Address replies come back
 * through DidReceiveCurrentAddress, which moves the map only in order mode.
 */
using System;
using QUAVOVEL.Location;
using QUAVOVEL.Maps;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
    public partial class MapOrderPage : IGMNotificationSubscriber
    {
        private void TriggerParseUpdate() {
            // Runs only on Android, and only when the app instance, services and platform helper
            // all exist. Push registration is dispatched to the main thread.
            if(Device.OS == TargetPlatform.Android &&
                App.CurrentInstance != null &&
                App.Services != null &&
                App.Services.PlatformHelper != null) {
                // update Parse data:
                // - user device token
                // - user device metadata (user id, timezone)
                // - session authentication data (user, secret)

                Device.BeginInvokeOnMainThread(App.Services.PlatformHelper.RegisterForPushNotifications);
            }
        }

        /// <summary>
        /// Success and failure handlers both clear the busy flag set here.
        /// </summary>
        private void OnBeginCheckIn() {
            IsBusy = true;
        }

        private void OnCyclicCheckInSuccess(GMNearbyData nearbyData) {
            OnCheckInSuccess(nearbyData, true);
        }

        private void OnOneTimeCheckInSuccess(GMNearbyData nearbyData) {
            OnCheckInSuccess(nearbyData, false);
        }

        private void OnCheckInSuccess(GMNearbyData nearbyData, bool isCyclic) {
            GMLog.LogMethod(GetType(), "OnCheckInSuccess");
            IsBusy = false;

            GMLog.CP("check in: before checking order mode");

            // In order mode, a tracked car switches to tracking mode and hides nearby cars and
            // routes; without one, nearby cars and routes are shown. EnterTrackingMode returns
            // without switching while a control animation runs, so the mode stays as it is until a
            // later check-in.
            if(ViewModel.IsOrderMode) {
                GMLog.CP("check in: is in order mode");
                if(nearbyData.TrackedCar != null) {
                    GMLog.CP("check in, order mode: tracking data found");
                    EnterTrackingMode();

                    Map.ClearNearbyCars();
                    Map.ShowFlexxData(null);
                } else {
                    GMLog.CP("check in, order mode: no tracking data");
                    Map.ClearCarAnnotation();
                    Map.SetNearbyCars(nearbyData.NearbyCars);
                    Map.ShowFlexxData(nearbyData.FlexxRoutes);
                }
            } else {
                // In tracking mode, losing the tracked car shows nearby cars and routes again and
                // leaves tracking mode.
                GMLog.CP("check in: is in tracking mode");
                if(nearbyData.TrackedCar == null) {
                    GMLog.CP("check in, tracking mode: no tracking data");
                    Map.ClearCarAnnotation();
                    Map.SetNearbyCars(nearbyData.NearbyCars);
                    Map.ShowFlexxData(nearbyData.FlexxRoutes);

                    LeaveTrackingMode();
                } else {
                    GMLog.CP("check in, tracking mode: tracking data found");
                    Map.ClearNearbyCars();
                    Map.ShowFlexxData(null);
                }
            }

            var trackingData = nearbyData.TrackedCar;
            if(trackingData != null) {
                GMLog.CP("check in, after mode check: tracking data present");
                // CurrentCar is set in both modes. Its change fires ViewModelPropertyChanged,
                // which moves the car marker, or leaves tracking mode when there is no car data.
                ViewModel.CurrentCar = new GMCarTrackingViewModel(trackingData);
                Map.SetTrackingMarkerPosition.Invoke(trackingData.CarID, trackingData.Position);
            } else {
                GMLog.CP("check in, after mode check: no tracking data");
                ViewModel.CurrentCar = null;
                Map.ClearCarAnnotation();
            }

			// only show action if nothing else is being displayed
			bool showActionAllowed = true;
            // A dialog page counts whether it sits directly on the modal stack or is the current
            // page of a modal NavigationPage. If one is found, UserActions keeps its previous list
            // this round.
            if(Navigation.ModalStack != null && Navigation.ModalStack.Count > 0) {
                foreach (var page in Navigation.ModalStack)	{
                    if(page is GMModalDialogPage) {
                        showActionAllowed = false;
                        break;
                    } else if(page is NavigationPage) {
                        var navPage = page as NavigationPage;
                        if(navPage.CurrentPage != null && navPage.CurrentPage is GMModalDialogPage) {
                            showActionAllowed = false;
                            break;
                        }
                    }
                }
            }

            if(!showActionAllowed) {
                GMLog.CP("Skipping modal dialog presentation - already showing one");
                return;
            }

            // Server actions come first, then queued ones. ShowRelevantAction takes the last
            // action of each type, so a queued action wins over a server action of the same type.
            ViewModel.UserActions = 
                nearbyData.UserActions.Concat(App.Services.UserDataService.QueuedActions).ToList();
            ShowRelevantAction();
        }

        /// <summary>
        /// Shows at most one dialog per call, by priority: payment, rating, order summary, then
        /// generic action. An empty list shows nothing.
        /// </summary>
        private void ShowRelevantAction()
        {
            var payForData = ViewModel.UserActions.OfType<GMPayForTripUserAction>().LastOrDefault();
			if (payForData != null)	{
				ShowPayForTripDialog(payForData);
				return;
			}
			var rateTripData = ViewModel.UserActions.OfType<GMRateTripUserAction> ().LastOrDefault ();
			if (rateTripData != null) {
				ShowRatingDialog (rateTripData);
				return;
			}
			var summaryData = ViewModel.UserActions.OfType<GMShowOrderSummaryUserAction> ().LastOrDefault ();
			if (summaryData != null) {
				ShowOrderSummary (summaryData);
                return;
            }
            var genericActionData = ViewModel.UserActions.OfType<GMGenericUserAction>().LastOrDefault();
            if(genericActionData != null) {
                ShowGenericUserAction(genericActionData);
                return;
            }
        }

        /// <summary>
        /// Clears the car and nearby-car markers but leaves the current mode unchanged.
        /// </summary>
        private void OnCheckInFailure() {
            IsBusy = false;
            Map.ClearCarAnnotation();
            Map.ClearNearbyCars();
        }

        /// <summary>
        /// CallerMemberName fills callingFunction for the log lines only. Zoom is preserved except
        /// on Windows Phone, where a received position zooms the map to level 13.
        /// </summary>
        private void FetchPositionAndAddress(GMAddressViewModel addressVM, bool isInitialLoad = false, 
            [CallerMemberName] string callingFunction = "") 
        {
			ViewModel.RequestAddressFor (addressVM, a => {
				GMLog.Log("Received address (called by {2}): {0} ({1})", a, a != null ? a.Position : null, callingFunction);
				GMLog.Log("is initial load? {0}", isInitialLoad);
                DidReceiveCurrentAddress(a, isInitialLoad, Device.OS != TargetPlatform.WinPhone);
			});
        }

        /// <summary>
        /// Fetches for the view model's current address.
        /// </summary>
        private void FetchPositionAndAddress(
            bool isInitialLoad = false,
            [CallerMemberName] string callingFunction = ""
        ) {
            FetchPositionAndAddress(ViewModel.CurrentAddress, isInitialLoad, callingFunction);
        }

        /// <summary>
        /// Uses a given position instead of requesting one. OnAppearing calls it once with
        /// StartingPosition and isInitialLoad set to true.
        /// </summary>
        private void FetchAddress(GMPosition position, bool isInitialLoad = false, [CallerMemberName] string callingFunction = "")
		{
			ViewModel.RequestCurrentAddressWithPosition (position, a => {
                GMLog.Log("Received address (called by {2}): {0} ({1})", a, a != null ? a.Position : null, callingFunction);
                GMLog.Log("is initial load? {0}", isInitialLoad);
                DidReceiveCurrentAddress(a, isInitialLoad, true);
			});
		}

		private void DrawRouteOnMap(GMPosition[] routeData)
		{
			Map.SetCurrentRoute(routeData);
		}

		private void DrawRouteIfPossible()
		{
			// A route is requested only when both order endpoints have positions; RequestRoute
			// hands its result to DrawRouteOnMap. Otherwise passing null clears the drawn route.
			if (ViewModel.Order.PickUpPoint != null && ViewModel.Order.PickUpPoint.Position != null &&
				ViewModel.Order.Destination != null && ViewModel.Order.Destination.Position != null)
			{
                ViewModel.RequestRoute(DrawRouteOnMap);
			}
            else
            {
                DrawRouteOnMap(null);
            }
		}

        /// <summary>
        /// Clears the route before dropping all notification subscriptions.
        /// </summary>
        public void OnBeforeLogOut() {
            Map.ClearRoute();

			// Drops all subscriptions, including the "CheckIn" one.
			App.Services.NotificationManager.UnsubscribeAll (this);
        }

        /// <summary>
        /// Requires the map's parent to be a Grid for the removal to work.
        /// </summary>
        public void DestroyMapControl() {
            Map.Destroy();
            (Map.Parent as Grid).Children.Remove(Map);
        }

        #region Map actions

        /// <summary>
        /// Moves the map.
        /// </summary>
        private void MoveMapToPosition(GMPosition position, bool preserveZoom, bool animate = true)
        {
            // With a position, zoom is kept when preserveZoom is true and set to 13 otherwise. A
            // null position moves to the default center at zoom 4 only when the previous call also
            // had no position. Example: P, then null leaves the map at P; a second null then jumps
            // to the default center.
            GMLog.Log("Moving map to position: {0}, {1} animation", position != null ? position.ToString() : "(null)", animate ? "with" : "without");
            if (position != null) {
				// Any real move sets this, and later callers pass it as preserveZoom.
				HadStartingPosition = true;
                float? zoomLevel = null;
                if(!preserveZoom) {
                    zoomLevel = 13;
                }
                Map.MoveToPosition(animate, position, zoomLevel);
            } else { 
				if (previouslyMovedTo == null) {
					Map.MoveToPosition(animate, GMMapView.DefaultMapCenter, 4);
				}
			}
			previouslyMovedTo = position;
        }
        #endregion

        #region Notification handling
        public void HandleReferenceNotification(string orderID, string referenceID)
        {
            // Finds the queued summary action for the order. If there is none, the notification is
            // ignored.
            var queuedSummaryAction = App.Services.UserDataService.QueuedActions.FirstOrDefault
                (a => a.ActionType == GMUserActionType.ShowOrderSummary && a.OrderID == orderID)
                    as GMShowOrderSummaryUserAction;
            if(queuedSummaryAction != null) {
                // update queued order with reference
                queuedSummaryAction.Order.ReferenceID = referenceID;

                // update current user data in VM
                ViewModel.UpdateUserAction(queuedSummaryAction);

                ShowOrderSummary(queuedSummaryAction);
            }
        }

        public async void ShowGenericUserAction(GMGenericUserAction action) {
            // An inactive page returns here, except on Windows Phone. There the dialog is skipped,
            // but the action is still removed from both lists below.
            if(!IsActive && Device.OS != TargetPlatform.WinPhone) {
                return;
            }

            // Actions without an ID are left untouched. Removal happens after the dialog push
            // returns, whether or not ShowGenericAction actually presented it.
            if(action.ID != null) {
                if(IsActive) {
                    await ShowGenericAction(action);
                }

                if(ViewModel.UserActions.Contains(action)) {
                    ViewModel.UserActions.Remove(action);
                    ViewModel.NotifyChangesManual();
                }

                if(App.Services.UserDataService.QueuedActions.Contains(action)) {
                    App.Services.UserDataService.QueuedActions.Remove(action);
                }
            }
        }

        public async void ShowOrderSummary(GMShowOrderSummaryUserAction userAction)
        {
            if(!IsActive && Device.OS != TargetPlatform.WinPhone) {
                return;
            }

            // Both an order ID and a reference ID are required, so the summary waits until
            // BookingRefReceived supplies the reference through HandleReferenceNotification.
            if(userAction.Order.ID != null && userAction.Order.ReferenceID != null) {
                if(IsActive) {
                    await ShowSummaryForOrder(userAction.Order);
                }

                if(ViewModel.UserActions.Contains(userAction)) {
                    ViewModel.UserActions.Remove(userAction);
                    ViewModel.NotifyChangesManual();
                }

                if(App.Services.UserDataService.QueuedActions.Contains(userAction)) {
                    App.Services.UserDataService.QueuedActions.Remove(userAction);
                }
            }
        }

        /// <summary>
        /// Presents only when the modal stack is empty, or holds a single page that is this page
        /// type, a MasterDetailPage, or a NavigationPage whose current page is this type. Otherwise
        /// nothing is shown, but ShowOrderSummary still removes the action.
        /// </summary>
        private async Task ShowSummaryForOrder(GMOrder order) {
            MapOrderPage modalNavSource = this;
            if(modalNavSource != null) {
                var modalStack = modalNavSource.Navigation.ModalStack;
                if(modalStack != null) {
                    // present modal only if there is nothing on top of the stack
                    bool canPresent = false;
                    if(modalStack.Count == 0) {
                        canPresent = true;
                    } else if(modalStack.Count == 1) { 
                        Page firstModalStackPage = modalStack.FirstOrDefault();
                        if(firstModalStackPage != null) {
                            if( firstModalStackPage.GetType() == GetType() ||
                                firstModalStackPage is MasterDetailPage) {
                                canPresent = true;
                            } else if(firstModalStackPage is NavigationPage) { // WP8 compat
                                var navigationPage = firstModalStackPage as NavigationPage;
                                if( navigationPage.CurrentPage != null &&
                                    navigationPage.CurrentPage.GetType() == GetType()) {
                                    canPresent = true;
                                }
                            }
                        }
                    }

                    if(canPresent) {
                        Page modalPage = null;
                        // Android wraps the summary in a NavigationPage; other platforms push it
                        // directly.
                        if(Device.OS == TargetPlatform.Android) {
                            modalPage = new NavigationPage(new OrderSummaryModalPage(order));
                        } else {
                            modalPage = new OrderSummaryModalPage(order);
                        }
                        await Navigation.PushModalAsync(modalPage);
                    }
                }
            }
        }

        /// <summary>
        /// Uses App.ModalNavigationSource, which OnAppearing sets, and applies the same stack check
        /// without the MasterDetailPage case. Nothing is shown when no source is set.
        /// </summary>
        private async Task ShowReceiptForOrder(string orderID) {
			GMBasePage modalNavSource = App.ModalNavigationSource;
			if (modalNavSource != null)
			{
				var modalStack = modalNavSource.Navigation.ModalStack;
                if(modalStack != null) {
                    // present modal only if there is nothing on top of the stack
                    bool canPresent = false;
                    if(modalStack.Count == 0) {
                        canPresent = true;
                    } else if(modalStack.Count == 1) { 
                        Page firstModalStackPage = modalStack.FirstOrDefault();
                        if(firstModalStackPage != null) {
                            if( firstModalStackPage.GetType() == GetType()) {
                                canPresent = true;
                            } else if(firstModalStackPage is NavigationPage) { // WP8 compat
                                var navigationPage = firstModalStackPage as NavigationPage;
                                if( navigationPage.CurrentPage != null &&
                                    navigationPage.CurrentPage.GetType() == GetType()) {
                                    canPresent = true;
                                }
                            }
                        }
                    }

                    if(canPresent) {
						await App.ModalNavigationSource.Navigation.PushModalAsync (new ReceiptPage(orderID));
					}
				}
			}
		}

        /// <summary>
        /// Same presentation rule as ShowReceiptForOrder, applied to the generic dialog.
        /// </summary>
        private async Task ShowGenericAction(GMGenericUserAction action) {
            GMBasePage modalNavSource = App.ModalNavigationSource;
            if(modalNavSource != null) {
                var modalStack = modalNavSource.Navigation.ModalStack;
                if(modalStack != null) {
                    // present modal only if there is nothing on top of the stack
                    bool canPresent = false;
                    if(modalStack.Count == 0) {
                        canPresent = true;
                    } else if(modalStack.Count == 1) { 
                        Page firstModalStackPage = modalStack.FirstOrDefault();
                        if(firstModalStackPage != null) {
                            if( firstModalStackPage.GetType() == GetType()) {
                                canPresent = true;
                            } else if(firstModalStackPage is NavigationPage) { // WP8 compat
                                var navigationPage = firstModalStackPage as NavigationPage;
                                if( navigationPage.CurrentPage != null &&
                                    navigationPage.CurrentPage.GetType() == GetType()) {
                                    canPresent = true;
                                }
                            }
                        }
                    }

                    if(canPresent) {
                        await App.ModalNavigationSource.Navigation.PushModalAsync(
                            new GenericModalDialogPage(action)
                        );
                    }
                }
            }
        }

        #endregion

        private void RevealMap()
        {
			// Only the first call has an effect. DidReceiveCurrentAddress schedules this call 1000
			// ms after the first position.
			if (mapRevealed)
			{
				return;
			}
			mapRevealed = true;
        }

		private void StartUserDataTimer()
		{
			GMLog.LogMethod (GetType (), "StartUserDataTimer");
            // The cyclic success handler is used here; one-time check-ins use
            // OnOneTimeCheckInSuccess instead.
            App.Services.UserDataService.StartCheckInTimer (QUAVOVEL.Core.Services.UserDataService.DefaultTimerInterval, OnCyclicCheckInSuccess, OnCheckInFailure, OnBeginCheckIn);
		}

		private void StopUserDataTimer()
		{
			GMLog.LogMethod (GetType (), "StopUserDataTimer");
            App.Services.UserDataService.StopCheckInTimer ();
		}

        private void AddExitTrackingToolbarItem() {
        }

        private void RemoveTrackingToolbarItem() {
        }

        private void RemovePrimaryToolbarItems() {
            // primary toolbar items is only windows phone now
            if(Device.OS != TargetPlatform.WinPhone) {
                return;
            }

            if(ToolbarItems.Contains(ProceedToolbarItem)) {
                ToolbarItems.Remove(ProceedToolbarItem);
            }
        }

        private void RestorePrimaryToolbarItems() {
            // primary toolbar items is only windows phone now
            if(Device.OS != TargetPlatform.WinPhone) {
                return;
            }

            if(!ToolbarItems.Contains(ProceedToolbarItem)) {
                ToolbarItems.Add(ProceedToolbarItem);
            }
        }

        private void ShowAddDestinationToolbarItem() {
        }

        private void HideAddDestinationToolbarItem() {
        }

        private void UpdateDestinationControls() {
            // On the pick-up step with a destination already set, this switches to the destination
            // step. Otherwise the destination controls are hidden on pick-up and always shown on
            // the destination step.
            if(ViewModel.SelectedAddressType == AddressType.PickUpPoint) {
                if(ViewModel.HasDestination) {
                    ViewModel.SelectedAddressType = AddressType.Destination;
                    ViewModel.AreDestinationControlsVisible = true;
                    HideAddDestinationToolbarItem();
                } else {
                    ViewModel.AreDestinationControlsVisible = false;
                    ShowAddDestinationToolbarItem();
                }
            } else if(ViewModel.SelectedAddressType == AddressType.Destination) { 
                ViewModel.AreDestinationControlsVisible = true;
                if(ViewModel.HasDestination) {
                    HideAddDestinationToolbarItem();
                } else {
                    ShowAddDestinationToolbarItem();
                }
            }
        }

        private void EnterTrackingMode() {
            // Ignored while an animation runs or when tracking mode is already on. IsOrderMode is
            // cleared before the animation starts, so repeated calls return early.
            if(IsAnimatingControls) {
                return;
            }
			if (!ViewModel.IsOrderMode)
			{
				return;
			}
            IsAnimatingControls = true;
            ViewModel.IsOrderMode = false;
            ViewModel.ShouldFollowCar = true;
            MapPin.Opacity = 1;
            OrderButtonContainer.Opacity = 1;
            ViewModel.AreTrackingControlsVisible = true;
            TrackingControls.Opacity = 0;
            TrackingControls.IsVisible = true;

            // Order markers, nearby cars and the route are removed before fading, so only tracking
            // data remains on the map.
            Map.ClearFromAnnotation();
            Map.ClearToAnnotation();
            Map.ClearNearbyCars();
            Map.SetRoute(null);

            AddExitTrackingToolbarItem();
            RemovePrimaryToolbarItems();

            OrderForm.Opacity = 1;
            // The value o runs from 1 to 0 over 250 ms in 16 ms steps. Order elements fade with o
            // while the tracking controls fade in as 1 - o.
            this.Animate("fadeOutOrderElements", (o) => {
                MapPin.Opacity = o;
                OrderForm.Opacity = o;
                OrderButtonContainer.Opacity = o;
                TrackingControls.Opacity = 1 - o;
            }, 1, 0, 16, 250, Easing.Linear, (d, b) => {
                Map.IsShowingUser = true;
                OrderForm.IsVisible = false;
                IsAnimatingControls = false;
                ViewModel.AreOrderControlsVisible = false;

                // The check-in timer is restarted, and the map centers on the known car while
                // keeping its zoom.
                StartUserDataTimer();

                var carData = ViewModel.CurrentCar != null && ViewModel.CurrentCar.TrackingData != null ?
                    ViewModel.CurrentCar.TrackingData : null;
                if(carData != null)
                {
                    MoveMapToPosition(carData.Position, true);
                }
            });
        }

		private void LeaveTrackingMode() {
            // The reverse of EnterTrackingMode: ignored while animating or when already in order
            // mode.
            if(IsAnimatingControls) {
                return;
            }
            if(ViewModel.IsOrderMode) {
                return;
            }

            RemoveTrackingToolbarItem();
            RestorePrimaryToolbarItems();
            UpdateDestinationControls();

            IsAnimatingControls = true;
            ViewModel.IsOrderMode = true;
            Map.IsShowingUser = false;
            MapPin.Opacity = 0;
            TrackingControls.Opacity = 1;
            OrderButtonContainer.Opacity = 0;
            OrderForm.Opacity = 0;
            OrderForm.IsVisible = true;
            ViewModel.AreOrderControlsVisible = true;

            // The value runs from 0 to 1, so order elements fade in while the tracking controls
            // fade out.
            this.Animate("fadeInOrderElements", (o) => {
                MapPin.Opacity = o;
                OrderForm.Opacity = o;
                OrderButtonContainer.Opacity = o;
                TrackingControls.Opacity = 1 - o;
            }, 0, 1, 16, 250, Easing.Linear, (d, b) => {
                IsAnimatingControls = false;
                SuppressAutomaticTrackingModeSwitch = true;
				ViewModel.AreTrackingControlsVisible = false;
                TrackingControls.IsVisible = false;

                // Once faded in, the order markers are restored and the address for the map center
                // is fetched again.
                if(ViewModel.HasPickUpPoint) {
                    Map.SetFromMarker(ViewModel.PickUpPoint.Address.Position);
                }
                if(ViewModel.HasDestination) {
                    Map.SetToMarker(ViewModel.Destination.Address.Position);
                }

                FetchAddressForCurrentMapPosition();
            });
        }

        private void FetchAddressForCurrentMapPosition() {
            GMPosition pos = Map.GetCurrentMapPosition();
            if(pos != null) { 
                // The command receives a fresh copy of the map center's coordinates.
                GMPosition newPos = new GMPosition(pos.Latitude, pos.Longitude);
                ViewModel.CurrentAddress.FetchAddressForPositionCommand.Execute(newPos);
            }
        }

        /// <summary>
        /// Pick up point was activated.
        /// </summary>
        public void PickUpPointActivated(bool shouldAnimate = true) {
            // Both markers are placed again when their addresses are non-empty. The map then pans
            // to the pick-up point, keeping its zoom.
            ViewModel.SelectedAddressType = AddressType.PickUpPoint;
            if (!GMAddress.IsNullOrEmpty (ViewModel.PickUpPoint.Address)) {
                Map.SetFromMarker (ViewModel.PickUpPoint.Address.Position);
            }
            if (!GMAddress.IsNullOrEmpty (ViewModel.Destination.Address)) {
                Map.SetToMarker (ViewModel.Destination.Address.Position);
            }
            if (ViewModel.PickUpPoint.Address != null && ViewModel.PickUpPoint.Address.Position != null) {
                GMLog.CP(string.Format("pick up point activated, should animate = {0}", shouldAnimate));
                MoveMapToPosition (ViewModel.PickUpPoint.Address.Position, true, shouldAnimate);
            }
        }

        /// <summary>
        /// Destination was activated.
        /// </summary>
        public void DestinationActivated() {
            ViewModel.SelectedAddressType = AddressType.Destination;
        }

        private void DidReceiveCurrentAddress(
            GMAddress address,
            bool initialFetch = false,
            bool preserveZoom = true
        ) {
            GMLog.LogMethod(GetType(), "DidReceiveCurrentAddress");
			
			GMPosition newPosition = null;

			// Outside order mode the map isn't moved, so tracking mode keeps following the car.
			// Animation is turned off for the initial fetch.
			if(ViewModel.IsOrderMode) {
				newPosition = address != null && address.Position != null ? address.Position : null;
				MoveMapToPosition(newPosition, preserveZoom, !initialFetch);
            }

            if(initialFetch) {
				// When PositionFetchCount is zero, or on Windows Phone with a position, this
				// resets the count, allows automatic mode switching, reveals the map after 1000 ms
				// and drops StartingPosition.
				if (PositionFetchCount == 0 || 
                    (Device.OS == TargetPlatform.WinPhone && newPosition != null)) {
					PositionFetchCount = 0;
					SuppressAutomaticTrackingModeSwitch = false;
					App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(1000), RevealMap);
					StartingPosition = null;
				}
			}
        }

        private void UpdateNextButton() {
            ViewModel.UpdateNextButton();
        }

        private void SetGoogleLogoOffsetAndroid(double value) {
            // On Android the logo container moves up by the value; on iOS the map handles the
            // offset itself.
            GoogleLogoContainer.TranslationY = -value;
        }

        private void SetGoogleLogoOffsetiOS(double value) {
            Map.SetGoogleLogoOffset(value);
        }

        private void ShowDestinationControls() {
            // Destination is selected only when the form actually moves forward.
            if (OrderForm.Forward())
            {
	            DestinationActivated();
	            UpdateNextButton();
            }
        }

        // animates back transition from the destination list control
        private void HideDestinationControls() {
			OrderForm.Back();
        }

        private void ResetAddressControls() {
            // Resets the form, then slides it back to the pick-up step.
            OrderForm.Reset();
			RemoveDestination ();
        }

        private void ConfirmPickUpPoint() { 
            GMLog.LogMethod(GetType(), "ConfirmPickUpPoint");
			ShowDestinationControls ();
        }

        private void RemoveDestination() {
            GMLog.LogMethod(GetType(), "RemoveDestination");
			HideDestinationControls ();
        }

		/// <summary>
		/// Uses the same pick-up fallback as NavigateFromAddressToOffersClicked. In addition, the
		/// check-in timer is stopped after the push; OnAppearing restarts it on return.
		/// </summary>
		private async Task ShowOffers() {
			if (ViewModel.Order.PickUpPoint == null) {
				if (App.CurrentUser.CurrentPosition != null) {
					ViewModel.Order.PickUpPoint = new GMAddress(App.CurrentUser.CurrentPosition);
				} else if (ViewModel.PickUpPoint != null && ViewModel.PickUpPoint.Address != null) {
					ViewModel.Order.PickUpPoint = ViewModel.PickUpPoint.Address;
				}
			}

            if (Device.OS == TargetPlatform.WinPhone) {
				await Navigation.PushModalAsync (new NavigationPage(new OfferListPage()));
			} else {
				await Navigation.PushAsync (new OfferListPage());
			}
            StopUserDataTimer();
		}
    }
}
