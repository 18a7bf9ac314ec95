/*
 * Builds the map order page and drives its lifecycle. The constructor creates the view model,
 * menu, toolbar and platform-specific hooks, and registers a listener on the current user.
 * OnAppearing subscribes to app notifications, checks in and starts the check-in timer;
 * OnDisappearing removes everything except the check-in subscription. A drag on the map in order
 * mode fetches the address of the new center. Order and view-model property changes move the map,
 * redraw the route and switch tracking mode. The pages share three flags: isTransitioning guards
 * page pushes, IsAnimatingControls serializes transitions, and shouldMoveMapToNewPosition is a
 * one-shot pan request consumed by OrderPropertyChanged.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.Models;
using QUAVOVEL.Location;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QUAVOVEL.Maps;
using QUAVOVEL.Services;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
    public partial class MapOrderPage : GMBasePage, IGMNotificationSubscriber
    {
        /// <summary>
        /// A restore notification within 2 s of the previous one is ignored; MinValue makes sure
        /// the first one is handled.
        /// </summary>
        private DateTime lastRestoreNotificationTime = DateTime.MinValue;
        private TimeSpan restoreNotificationCooldown = TimeSpan.FromSeconds(2.0);


		/// <summary>
		/// NaN until the first OnAppearing with a positive size; the transition animations use them
		/// as slide distances.
		/// </summary>
		private double PageWidth = double.NaN;
		private double PageHeight = double.NaN;

        /// <summary>
        /// Records whether the timer ran when the app was minimized, so a restore restarts it only
        /// in that case.
        /// </summary>
        bool WasCheckInTimerRunning;

        /// <summary>
        /// Compared at touch-up to tell a drag from a tap.
        /// </summary>
        GMPosition touchDownPosition;
		private bool isSetUp;
		private bool shouldMoveMapToNewPosition;
		private bool IsMapInteractive;
        private bool isTransitioning;
		/// <summary>
		/// Starts true; DidReceiveCurrentAddress and ViewModelPropertyChanged set it to false.
		/// </summary>
		private bool SuppressAutomaticTrackingModeSwitch = true;      
        private bool IsAnimatingControls;
        private bool IsPresentingModalView;
		private ushort PositionFetchCount;
		private bool HadStartingPosition;
        private ToolbarItem ExitTrackingModeItem;
        private List<ToolbarItem> PrimaryItems;
        private GMPosition StartingPosition;
        private double PinTranslation;
        private double GoogleLogoOffset;
        private GMPosition previouslyMovedTo;
        private bool mapRevealed;
        private Action<double> SetGoogleLogoOffset;
        /// <summary>
        /// All instances share the same subscriber name.
        /// </summary>
        private static readonly string SubscriberKey = typeof(MapOrderPage).ToString();
        /// <summary>
        /// The instance whose UserPropertyChanged handler is attached to the current user.
        /// </summary>
        private static MapOrderPage userListenerPage;

        public string SubscriberName
        {
            get { return SubscriberKey; }
        }

		public override bool ClearsNavigationStack {
			get	{
				return true;
			}
		}

		/// <summary>
		/// Called on every OnAppearing and undone by TearDownSubscriptions. The tracking
		/// notifications don't switch mode directly: they run a one-time check-in, and
		/// OnCheckInSuccess decides the mode.
		/// </summary>
		public void SetUpSubscriptions()
		{
			App.Services.NotificationManager.Subscribe<GMNotification>(this, "EnterTrackingMode", (notification) => {
				App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
			});

			App.Services.NotificationManager.Subscribe<GMNotification>(this, "ExitTrackingMode", (notification) => {
                App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
			});

            // listen for 'application minimized',
            // stop tracking location
            App.Services.NotificationManager.Subscribe<GMNotification>(this, "ApplicationMinimized", (notification) => {
                WasCheckInTimerRunning = App.Services.UserDataService.IsCheckInTimerRunning;
                StopUserDataTimer();
            });

            // listen for 'application restored',
			// resume tracking location, do parse save and check if timer is running
			App.Services.NotificationManager.Subscribe<GMNotification>(this, "ApplicationRestored", (notification) => {
				// The timestamp is updated even when a notification is ignored, so a burst keeps
				// being ignored. Example: restores at 0 s, 1.5 s and 3.0 s handle only the first,
				// because 3.0 - 1.5 is less than 2.
				if ((DateTime.Now - lastRestoreNotificationTime) > restoreNotificationCooldown) {
					Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                        if (WasCheckInTimerRunning)
                        {
                            WasCheckInTimerRunning = false;
                            StartUserDataTimer();
                        }
                        App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
					});

					// Fetches the pick-up address again only on the pick-up step, and only when
					// the last fetch neither succeeded nor is still running.
					if (ViewModel.SelectedAddressType == AddressType.PickUpPoint && ViewModel.PickUpPoint != null
						&& ViewModel.PickUpPoint.Status != GMAddressViewModel.FetchStatus.Success
						&& ViewModel.PickUpPoint.Status != GMAddressViewModel.FetchStatus.Fetching)
					{
						Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
							FetchPositionAndAddress();
						});
					}

					TriggerParseUpdate();
				} else {
					GMLog.Log ("{0}", "Ignoring app resume notification");
				}

				lastRestoreNotificationTime = DateTime.Now;
			});

            App.Services.NotificationManager.Subscribe<GMNotification>(this, "ShowRating", async (notification) =>
			{
				// The user info is expected to be an order ID string; anything else is ignored.
				var numOrderID = notification.UserInfo as string;
                if (numOrderID != null) {
                    await ShowReceiptForOrder(numOrderID);
                }
			});

			App.Services.NotificationManager.Subscribe<GMNotification>(this, "BookingRefReceived", (notification) => 
			{
				// The user info carries the order ID and the reference ID, in that order.
				var paramTuple = notification.UserInfo as Tuple<string, string>;
				if (paramTuple != null) {
					HandleReferenceNotification(paramTuple.Item1, paramTuple.Item2);
				}
			});

            App.Services.NotificationManager.Subscribe<GMNotification>(this, "PerformUIAction", HandleUIActionNotification);
		}

        public void HandleUIActionNotification(GMNotification notification)
        {
            // Notifications whose user info isn't a UIAction are ignored.
            var uiAction = notification.UserInfo as UIAction;
            if(uiAction != null) {
                if((uiAction.ActionID & 0xFF) != 1) {
                    return;
                }
                UIEffect effectID = (UIEffect)(uiAction.ActionID & 0xFF);
                switch(effectID) {
                    case UIEffect.ScrollToPickUp: { 
                        SearchPickUpPointClicked(this, new EventArgs());
                        break;
                    }
                    case UIEffect.ScrollToDestination: {
                        AddDestinationClicked(this, new EventArgs());
                        break;
                    }
                    case UIEffect.ScrollToDestinationSearch: { 
                        SearchDestinationClicked(this, new EventArgs());
                        break;
                    }
                    case UIEffect.ScrollToOffers: {
                        NavigateFromAddressToOffersClicked(this, new EventArgs());
                        break;
                    }
                    default: { break; }
                }
            }
        }

		public void TearDownSubscriptions()
		{
			// This also drops the CheckIn subscription, which OnDisappearing adds back.
			App.Services.NotificationManager.UnsubscribeAll(this);
		}

		public override bool NeedsLightStatusBar 
		{ 
			get { return true; }
		}

        public List<GMMenuItem> MenuItems { get; set; }

        /// <summary>
        /// Returns null if the binding context is of another type.
        /// </summary>
        private GMMapOrderViewModel ViewModel { get { return BindingContext as GMMapOrderViewModel; } set { BindingContext = value; } }

        /// <summary>
        /// Passed to UserDataService as its position source. It returns null while the order has no
        /// pick-up point.
        /// </summary>
        private GMPosition GetCheckInPosition()
        {
            if(ViewModel != null && ViewModel.Order != null && ViewModel.Order.PickUpPoint != null) {
                return ViewModel.Order.PickUpPoint.Position;
            }
            return null;
        }

        public MapOrderPage() 
        {
			GMLog.LogMethod (GetType (), ".ctor");

            // HadStartingPosition starts true, so later pans from searches and order changes keep
            // the current zoom.
            StartingPosition = App.CurrentUser.CurrentPosition;
			HadStartingPosition = true;
			// The binding context is set before InitializeComponent loads the XAML. The named
			// views used below are null until that call.
			ViewModel = new GMMapOrderViewModel(this);

            App.Services.UserDataService.PositionProvider = GetCheckInPosition;

            MenuItems = new List<GMMenuItem>();
            AddMenuItem("Label_Profile", ShowProfileClicked);
            AddMenuItem("Label_OrderHistory", ShowOrderHistory);
            AddMenuItem("Label_Payment", ShowPaymentInfo);
            AddMenuItem("Label_Share", ShowSharingOptions);
            AddMenuItem("Label_Help", ShowHelp);
            AddMenuItem("Label_Privacy", ShowPrivacy);

			InitializeComponent ();

            SetOrderPropertyChangeListener();

            // The form stays invisible until its first layout with a positive height; see
            // AddressControlsSizeChanged.
            OrderForm.Opacity = 0;
            OrderForm.SizeChanged += AddressControlsSizeChanged;

            if(Device.OS == TargetPlatform.WinPhone) {
                MapPin.WidthRequest = ResourceHelper.GetStaticResource<double>("MapPinWidth", this);
                MapPin.HeightRequest = ResourceHelper.GetStaticResource<double>("MapPinHeight", this);
            }

            // OnPlatform takes the iOS, Android and Windows Phone values in that order, so only
            // Windows Phone shifts the pin by -48.
            MapPin.YOffsetFix = Device.OnPlatform<double>(0, 0, 0);
            PinTranslation = Device.OnPlatform<double>(0, 0, -48);
            MapPin.TranslationY = PinTranslation;

			ViewModel.PropertyChanged += ViewModelPropertyChanged;

            ViewModel.PickUpPointAddressHandler = HandlePickUpPointAddressChange;
            ViewModel.DestinationAddressHandler = HandleDestinationAddressChange;

			ViewModel.LoadIfNeeded (null);

			// Only one page instance listens to user changes. The previous page's handler is
			// detached first, so a new page doesn't leave two handlers running.
			if (userListenerPage != null) {
				App.CurrentUser.PropertyChanged -= userListenerPage.UserPropertyChanged;
			}
			userListenerPage = this;
			App.CurrentUser.PropertyChanged += UserPropertyChanged;

            if(Device.OS == TargetPlatform.iOS) {
                SetValue(NavigationPage.HasNavigationBarProperty, true);
            } else {
                NavigationPage.SetHasNavigationBar(this, true);
            }

            AlertsTouchView.AddTarget(AlertsIcon);

			IsMapInteractive = true;

            // Windows Phone shows the menu entries as secondary toolbar items.
            if(MenuItems != null && Device.OS == TargetPlatform.WinPhone) {
                // add menu items
                foreach(GMMenuItem item in MenuItems) {
                    // Items that are disabled or not marked for Windows Phone are skipped. Every
                    // selection handler of an item is attached to its toolbar item.
                    if(item.WinPhone && !item.Disabled) {
                        var toolbarItem = new ToolbarItem(item.Label, null, () => {}, ToolbarItemOrder.Secondary, 1);
                        foreach(EventHandler handler in item.SelectedHandlers) {
                            toolbarItem.Clicked += handler;
                        }
                        ToolbarItems.Add(toolbarItem);
                    }
                }
            }

            // The snapshot is taken after the secondary items were added and keeps only primary
            // items. Android then keeps only the messages item; the other platforms remove it.
            PrimaryItems = ToolbarItems.Where(i => i.Order == ToolbarItemOrder.Primary).ToList();

            if(Device.OS == TargetPlatform.Android) {
                RemoveToolbarItems(PrimaryItems.Where(i => i != MessagesToolbarItem));
            } else {
                RemoveToolbarItems(PrimaryItems.Where(i => i == MessagesToolbarItem));
                ShowAddDestinationToolbarItem();
            }

			Map.AnnotationSelected += DidSelectAnnotation;
            Map.AnnotationDeselected += DidDeselectAnnotation;

            DisplayNavigationBarWithoutAnimation(false, false, false);
            NavigationPage.SetHasBackButton(this, false);

            switch(Device.OS) {
                case TargetPlatform.iOS: {
                    // Every branch records the offset, so OrderForm can read it back through
                    // GetGoogleLogoOffset.
                    SetGoogleLogoOffset = offs => {
                        SetGoogleLogoOffsetiOS(offs);
                        GoogleLogoOffset = offs;
                    };
                    break;
                }
                case TargetPlatform.Android: {
                    SetGoogleLogoOffset = offs => {
                        SetGoogleLogoOffsetAndroid(offs);
                        GoogleLogoOffset = offs;
                    };
                    break;
                }
                default: {
                    SetGoogleLogoOffset = offs => {
                        GoogleLogoOffset = offs;
                    };
                    break;
                }
            }

            OrderForm.GoogleLogoAnimationAction = SetGoogleLogoOffset;
            OrderForm.GetGoogleLogoOffset = () => GoogleLogoOffset;
        }

        private void AddressControlsSizeChanged(object sender, EventArgs args)
        {
            // One-shot: the first layout with a positive height detaches this handler, shows the
            // form and resets it.
            if(OrderForm.Height > 0) {
                OrderForm.SizeChanged -= AddressControlsSizeChanged;
                OrderForm.Opacity = 1;
                ResetAddressControls();
            }
        }

        private void DidSelectAnnotation(object sender, GMAnnotation annotation)
        {
            if(!ViewModel.IsOrderMode) {
                return;
            }

            // In order mode, tapping a stop annotation hides the center pin and sets the pick-up
            // point to that stop, with the stop title as its name.
            if(annotation is GMFlexxStopAnnotation) {
                MapPin.IsVisible = false;

				GMFlexxStopAnnotation stopAnnotation = (GMFlexxStopAnnotation)annotation;
				GMAddress tempAddress = new GMAddress (stopAnnotation.Position);
				tempAddress.RouteStopName = stopAnnotation.Title;
				ViewModel.SetFromAddress (tempAddress);
            }
        }

        private void DidDeselectAnnotation(object sender, GMAnnotation annotation)
        {
            if(!ViewModel.IsOrderMode) {
                return;
            }
            // Deselecting shows the center pin again, but only in order mode.
            MapPin.IsVisible = true;
        }

		private bool IsMapTouchEventValid(GMMapTouchEventArgs args, bool isTouchDown) {
			if (args == null) {
				return false;
			}

			return true;
		}

        private void MapTouchDown(object sender, GMMapTouchEventArgs args)
        {
			if (!IsMapInteractive) {
				return;
			}

			// Any touch stops following the car, even in tracking mode; the touch position is
			// recorded only in order mode.
			ViewModel.ShouldFollowCar = false;

			if (!ViewModel.IsOrderMode || !IsMapTouchEventValid (args, true)) {
				return;
			}

			touchDownPosition = args.MapPosition;
        }

        private void MapTouchUp(object sender, GMMapTouchEventArgs args)
        {
            if(!IsMapInteractive) {
                return;
            }

			if (!ViewModel.IsOrderMode || !IsMapTouchEventValid (args, false)) {
				return;
			}

			GMLog.CP ("Map touch up");
			// A fetch happens only when the position changed since touch-down, so a plain tap
			// triggers nothing. Clearing shouldMoveMapToNewPosition keeps the resulting order
			// change from moving the map again.
			if(!args.MapPosition.Equals (touchDownPosition)) {
				GMLog.Log("Map position from user interaction: {0}", touchDownPosition);
				shouldMoveMapToNewPosition = false;
				HadStartingPosition = true;
				ViewModel.CurrentAddress.FetchAddressForPositionCommand.Execute(args.MapPosition);
            }
        }

        protected override void OnAppearing()
        {
            // The steps up to the isSetUp check run on every appearance: they resubscribe, check
            // in and restart the timer that ShowOffers and OpenMenuPage stop. Everything below
            // that check runs only on the first appearance.
            base.OnAppearing();

            ViewModel.ClearAdditionalProperties();
            SetUpSubscriptions();
            SubscribeToCheckInNotification();
            App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
            StartUserDataTimer();
            App.ModalNavigationSource = this;

			if (Device.OS == TargetPlatform.WinPhone) {
				MapPin.WidthRequest = ResourceHelper.GetStaticResource<double>("MapPinWidth", this);
				MapPin.HeightRequest = ResourceHelper.GetStaticResource<double>("MapPinHeight", this);
			}

			Map.AreTouchEventsEnabled = true;

            UpdateDestinationControls();
            App.Services.PlatformHelper.TrackPageInGA("map page");

			TriggerParseUpdate();

			if (isSetUp) {
				return;
			}
				
            if(MenuItems != null && Device.OS != TargetPlatform.WinPhone) {
                App.CurrentInstance.SetMenuItems(MenuItems);
            }

			isSetUp = true;
			// preserveZoom is false, so the map zooms to 13, or to the default center at zoom 4
			// when there is no starting position. Animation is off, and the address fetch that
			// follows counts as the initial fetch.
			MoveMapToPosition (StartingPosition, false, false);
			FetchAddress(StartingPosition, true);

			// Sizes are captured once, and only when positive; the page must have appeared before
			// the transition animations run.
			if(Width > 0.0 && double.IsNaN(PageWidth)) {
				PageWidth = Width;
			}

			if(Height > 0.0 && double.IsNaN(PageHeight)) {
				PageHeight = Height;
			}
        }

        private double GetSpaceAvailableForOffers() {
            double result = 0;
            return result;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
			TearDownSubscriptions();
            // Re-subscribes "CheckIn" right after TearDownSubscriptions removed everything, so
            // this page keeps receiving it while hidden.
            SubscribeToCheckInNotification();
			// Touch events are disabled while the page is hidden; OnAppearing enables them again.
			Map.AreTouchEventsEnabled = false;
        }

        private void SubscribeToCheckInNotification()
        {
			App.Services.NotificationManager.Subscribe<GMNotification>(this, "CheckIn", _ => 
				{
                    App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
				});
        }

        #region Menu actions

        private void MessagesClicked(object sender, EventArgs args)
        {
            // Shows a pending action when there is one; otherwise asks the server with a one-time
            // check-in.
            if(ViewModel.RelevantActionsCount > 0) {
                ShowRelevantAction();
            } else {
                App.Services.UserDataService.OneTimeCheckIn(OnOneTimeCheckInSuccess, OnBeginCheckIn, OnCheckInFailure, true);
            }
        }

        private void ShowMenuClicked(object sender, EventArgs args)
        {
            App.CurrentInstance.ShowMenuTray();
        }

        private void AddMenuItem(string labelKey, EventHandler handler)
        {
            // The label key is localized once, when the item is created.
            var item = new GMMenuItem { Label = LocalizationHelper.GetLocalizedString(labelKey) };
            item.Selected += handler;
            MenuItems.Add(item);
        }

		private async void ShowPayForTripDialog(GMPayForTripUserAction data)
		{
            // If the user's successful payments already contain this order ID, the action is only
            // marked as processed. A null user or list counts as not paid.
            bool? hasSucceeded = App.CurrentUser?.SuccessfulPayments?.Contains(data.ToFromOrderID);
            if(hasSucceeded ?? false) {
                ViewModel.UserActionProcessed(data);
                return;
            }

			// sometimes teststack passes modal +cg app not ready:
			await Task.Delay (500);
			var dialog = new ConfirmPaymentPage (data);
            // The action is marked as processed only when the dialog raises Processed. Android
            // wraps the dialog in a NavigationPage.
            dialog.Processed += (o, e) => ViewModel.UserActionProcessed(data);
            if(Device.OS == TargetPlatform.Android) {
                await Navigation.PushModalAsync(new NavigationPage(dialog));
            } else {
                await Navigation.PushModalAsync(dialog);
            }
		}

		private async void ShowRatingDialog(GMRateTripUserAction data)
		{
			// sometimes teststack passes modal +cg app not ready:
			await Task.Delay (500);
			var dialog = new RateTripModalPage (data);
			dialog.Processed += (o, e) => ViewModel.UserActionProcessed(data);
            if(Device.OS == TargetPlatform.Android) {
                await Navigation.PushModalAsync(new NavigationPage(dialog));
            } else {
                await Navigation.PushModalAsync(dialog);
            }
		}

		/// <summary>
		/// Dropped while another transition runs, since isTransitioning is shared with
		/// SearchClicked. iOS, or forceModal, shows the page modally inside a
		/// GMModalNavigationPage; otherwise it is pushed. Done and Cancel pop it the same way, then
		/// run their callback if one is given. The menu tray is hidden and the check-in timer
		/// stopped after the push; OnAppearing restarts the timer.
		/// </summary>
		private async Task OpenMenuPage<TPage>(Action cancelCallback, Action<object> doneCallback, bool forceModal = false) where TPage : GMResultPage, new() {
			if (isTransitioning) {
				return;
			}

            isTransitioning = true;
            var useModal = Device.OS == TargetPlatform.iOS || forceModal;
			var page = new TPage();
            if (useModal) {
				page.Done += async (sender, args) => {
					await Navigation.PopModalAsync();
					if (doneCallback != null) {
						doneCallback(sender);
					}
				};
				page.Cancel += async (sender, args) => {
					await Navigation.PopModalAsync();
					if (cancelCallback != null) {
						cancelCallback();
					}
				};
                await Navigation.PushModalAsync(new GMModalNavigationPage(page));
			} else {
				page.Done += async (sender, args) => {
					await page.Navigation.PopAsync();
					if (doneCallback != null) {
						doneCallback(sender);
					}
				};
				page.Cancel += async (sender, args) => {
					await page.Navigation.PopAsync();
					if (cancelCallback != null) {
						cancelCallback();
					}
				};
				await Navigation.PushAsync (page);
			}
            App.CurrentInstance.HideMenuTray();
            isTransitioning = false;    	
            StopUserDataTimer();
		}

		private async void ShowProfileClicked(object sender, EventArgs args)
		{
            // Windows Phone forces the modal path. On every platform, Done refreshes the menu
            // data.
            if(Device.OS == TargetPlatform.WinPhone) {
                await OpenMenuPage<UserProfilePage>(null, _ => App.CurrentInstance.RefreshMenuData(), true);
            } else {
                await OpenMenuPage<UserProfilePage>(null, _ => App.CurrentInstance.RefreshMenuData());
            }
		}

		private async void ShowOrderHistory(object sender, EventArgs args)
		{
			await OpenMenuPage<OrderHistoryPage>(null, null);
		}

		private async void ShowSharingOptions(object sender, EventArgs args)
		{
			await OpenMenuPage<SharingPage> (null, a => {
                // Sharing starts only when the page reports the exact string result ShareOnFB.
                if (a is string && (string)a == "ShareOnFB")
                {
					DependencyService.Get<Social.IFacebookClient>().BeginShare (LocalizationHelper.GetLocalizedString("Facebook_Share_Text"), new Uri("http://www.cityride.example/"));
                }
            });
		}

		private async void ShowPaymentInfo(object sender, EventArgs args)
		{
			await OpenMenuPage<PaymentInfoPage>(null, null);
		}

        private void ShowHelp(object sender, EventArgs args)
        {
            App.CurrentInstance.HideMenuTray();
			// The app version is appended as the v query parameter.
			Device.OpenUri (new Uri (string.Format ("{0}?v={1}", "https://appmaker.example/faq", App.Services.PlatformHelper.GetAppVersion ())));
        }

        private void ShowPrivacy(object sender, EventArgs args)
        {
            App.CurrentInstance.HideMenuTray();
            Device.OpenUri(new Uri(string.Format("{0}?v={1}", "https://appmaker.example/legal", App.Services.PlatformHelper.GetAppVersion())));
        }

		#endregion

        private void SetOrderPropertyChangeListener()
        {
            // Called again whenever the user's CurrentOrder changes, so the new order is observed.
            App.CurrentUser.CurrentOrder.PropertyChanged += OrderPropertyChanged;
		}

		private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// A car with tracking data places its marker, and the map follows it in tracking mode
			// unless a map touch turned following off. A car without data, or no car at all,
			// leaves tracking mode; only the null case also allows automatic mode switching.
			if (args.PropertyName == "CurrentCar") {
                var tracking = ViewModel.CurrentCar;
                if (tracking != null)
				{
                    var trackingData = tracking.TrackingData;
                    if (trackingData != null)
					{
						Map.SetCarMarker (trackingData.CarID, trackingData.Position);
						if (!ViewModel.IsOrderMode && ViewModel.ShouldFollowCar) {
							MoveMapToPosition (new GMPosition (trackingData.Position.Latitude, trackingData.Position.Longitude), true);
						}
					}
					else
					{
						Map.ClearCarAnnotation ();
						LeaveTrackingMode ();
					}
				}
				else
				{
					SuppressAutomaticTrackingModeSwitch = false;
					Map.ClearCarAnnotation ();
					LeaveTrackingMode ();
				}
			}
		}

		private void UserPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// A new order resets the form, clears the destination without map animation,
			// reattaches the order listener and updates the destination controls. On Android this
			// runs after a 300 ms delay.
			if (args.PropertyName == "CurrentOrder") {
                System.Action updateAction = () => {
                    ResetAddressControls();
                    ClearDestination(true, true);
                    SetOrderPropertyChangeListener();
                    UpdateDestinationControls();
                };

                if(Device.OS ==  TargetPlatform.Android) {
                    // fixes issue where map is not initialized on IDC even if address is available

                    App.Services.PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), updateAction, true);
                } else {
                    updateAction();
                }
            }
		}

        private void OrderPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(args.PropertyName == "PickUpPoint") {
                // The pan request is consumed once, even when the new point is null, while the
                // route is redrawn on every change.
                if(shouldMoveMapToNewPosition) {
                    if(App.CurrentUser.CurrentOrder.PickUpPoint != null) {
						MoveMapToPosition(App.CurrentUser.CurrentOrder.PickUpPoint.Position, HadStartingPosition);
                    }
                    shouldMoveMapToNewPosition = false;
                }
				DrawRouteIfPossible ();
            }
            else if(args.PropertyName == "Destination") {
                if(shouldMoveMapToNewPosition) {
                    if(App.CurrentUser.CurrentOrder.Destination != null) {
                        MoveMapToPosition(App.CurrentUser.CurrentOrder.Destination.Position, HadStartingPosition);
                    }
                    shouldMoveMapToNewPosition = false;
                }
                DrawRouteIfPossible();
            }
        }

		/// <summary>
		/// Outside order mode the marker is cleared. A successful fetch with a position places the
		/// marker and reloads offers; error and None statuses clear it; other statuses leave it as
		/// it is.
		/// </summary>
		private void HandlePickUpPointAddressChange(GMAddress address, GMAddressViewModel.FetchStatus status) {
			GMLog.LogMethod (GetType (), "HandlePickUpPointAddressChange");
			if (!ViewModel.IsOrderMode) {
				Map.ClearFromAnnotation ();
				return;
			}

			if(address != null && address.Position != null && status == GMAddressViewModel.FetchStatus.Success) {
				Map.SetFromMarker (address.Position);
                OrderForm.LoadOffers();
			} else if(status == GMAddressViewModel.FetchStatus.GPSError ||
				status == GMAddressViewModel.FetchStatus.InvalidAddress ||
				status == GMAddressViewModel.FetchStatus.None) {
				Map.ClearFromAnnotation ();
			}
		}

		/// <summary>
		/// Same rules as the pick-up handler, applied to the destination marker.
		/// </summary>
		private void HandleDestinationAddressChange(GMAddress address, GMAddressViewModel.FetchStatus status) {
			GMLog.LogMethod (GetType (), "HandleDestinationAddressChange");
			if (!ViewModel.IsOrderMode) {
				Map.ClearToAnnotation ();
				return;
			}

			if(address != null && address.Position != null && status == GMAddressViewModel.FetchStatus.Success) {
				Map.SetToMarker (address.Position);
                OrderForm.LoadOffers();
            } else if(status == GMAddressViewModel.FetchStatus.GPSError ||
                status == GMAddressViewModel.FetchStatus.InvalidAddress ||
                status == GMAddressViewModel.FetchStatus.None) {
                Map.ClearToAnnotation ();
            }
        }

        private void AnimateForwardTransition(
            bool horizontal,
            View presentedView,
            View dismissedView,
            View presentedNavView,
            View dismissedNavView,
            Action completionHandler,
            Action<double> additionalAnimationBlock = null,
            [CallerMemberName] string callerName = ""
        ) {
            // A call made while another animation runs does nothing, and its completion handler is
            // never called.
            if (IsAnimatingControls) {
                return;
            }
            IsAnimatingControls = true;

            // The presented view starts one page width, or height, off-screen. Over 300 ms, v runs
            // from 0 to 1. Example: with PageWidth 360 and v 0.5, the dismissed view sits at -180
            // and the presented one at 180. In the vertical case the nav views only fade.
            presentedView.IsVisible = true;
            presentedNavView.IsVisible = true;
            if(horizontal) {
                presentedView.TranslationX = PageWidth;
                presentedNavView.TranslationX = PageWidth;
            } else {
                presentedView.TranslationY = PageHeight;
            }
            presentedView.Opacity = 1;
            presentedNavView.Opacity = 1;

            if(horizontal) {
                this.Animate(callerName, (v) => {
                    if(additionalAnimationBlock != null) {
                        additionalAnimationBlock(v);
                    }
                    dismissedView.TranslationX = v * -PageWidth;
                    presentedView.TranslationX = PageWidth * (1 - v);

                    dismissedNavView.TranslationX = v * -PageWidth;
                    presentedNavView.TranslationX = PageWidth * (1 - v);

                    dismissedNavView.Opacity = 1 - v;
                    presentedNavView.Opacity = v;
                }, 0, 1, 16, 300,
                    Easing.CubicInOut, (v, complete) => {
                        dismissedView.IsVisible = false;
                        dismissedNavView.IsVisible = false;
                        if (completionHandler != null) {
                            completionHandler();
                        }
                        IsAnimatingControls = false;
                    });
            } else {
                this.Animate(callerName, (v) => {
                    if(additionalAnimationBlock != null) {
                        additionalAnimationBlock(v);
                    }
                    dismissedView.TranslationY = v * -PageHeight;
                    presentedView.TranslationY = PageHeight * (1 - v);

                    dismissedNavView.Opacity = 1 - v;
                    presentedNavView.Opacity = v;
                }, 0, 1, 16, 300,
                    Easing.CubicInOut, (v, complete) => {
                        dismissedView.IsVisible = false;
                        dismissedNavView.IsVisible = false;
                        if (completionHandler != null) {
                            completionHandler();
                        }
                        IsAnimatingControls = false;
                    });
            }
        }

        private void AnimateBackTransition(
            bool horizontal,
            View presentedView,
            View dismissedView,
            View presentedNavView,
            View dismissedNavView,
            Action completionHandler,
            Action<double> additionalAnimationBlock = null,
            [CallerMemberName] string callerName = ""
        ) {
            // Here v runs from 1 to 0, so the presented view slides back from -PageWidth to 0
            // while the dismissed view moves out to PageWidth. At the end the dismissed view is
            // made transparent rather than hidden.
            if (IsAnimatingControls) {
                return;
            }
            IsAnimatingControls = true;

            presentedView.IsVisible = true;
            presentedNavView.IsVisible = true;
            if(horizontal) {
                this.Animate(callerName, (v) => {
                    if(additionalAnimationBlock != null) {
                        additionalAnimationBlock(v);
                    }
                    presentedView.TranslationX = v * -PageWidth;
                    dismissedView.TranslationX = PageWidth * (1 - v);

                    presentedNavView.TranslationX = v * -PageWidth;
                    dismissedNavView.TranslationX = PageWidth * (1 - v);

                    presentedNavView.Opacity = 1 - v;
                    dismissedNavView.Opacity = v;
                }, 1, 0, 16, 300,
                    Easing.CubicInOut, (v, complete) => {
                        dismissedView.Opacity = 0;
                        if (completionHandler != null) {
                            completionHandler();
                        }
                        IsAnimatingControls = false;
                    });
            } else {
                this.Animate(callerName, (v) => {
                    if(additionalAnimationBlock != null) {
                        additionalAnimationBlock(v);
                    }
                    presentedView.TranslationY = v * -PageHeight;
                    dismissedView.TranslationY = PageHeight * (1 - v);

                    presentedNavView.Opacity = 1 - v;
                    dismissedNavView.Opacity = v;
                }, 1, 0, 16, 300,
                    Easing.CubicInOut, (v, complete) => {
                        dismissedView.Opacity = 0;
                        if (completionHandler != null) {
                            completionHandler();
                        }
                        IsAnimatingControls = false;
					});
            }
		}
    }
}
