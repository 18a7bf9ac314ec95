/*
 * Holds the state behind the map ordering screen: the pick-up point and destination address view
 * models, the tracked car, the user-action alert list and the visibility flags that drive the map
 * controls. The page must call SetUp, directly or through LoadDataCommand, before address edits
 * reach the order, because only then are the address view models subscribed. After that, an
 * Address change on either view model is copied into Order, and a Status change refreshes the
 * label bindings and calls the page's address handlers. SelectedAddressType decides which of the
 * two view models CurrentAddress points at, and the Set/Request address methods act on that one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;

using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Pages;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;

using static QUAVOVEL.Core.AppServiceAccessors;

using QUAVOVEL.Utils;

namespace QUAVOVEL.ViewModels
{
	public class GMMapOrderViewModel : GMOrderViewModel
	{
		GMCarTrackingViewModel currentCar;
		/// <summary>
		/// The change notifications are queued through Device.BeginInvokeOnMainThread, so the
		/// setter may run off the UI thread while bindings still update on it.
		/// </summary>
		public GMCarTrackingViewModel CurrentCar
		{
			get { return currentCar; }
			set
			{
				if (currentCar != value) {
					currentCar = value;
					Device.BeginInvokeOnMainThread (() => {
						NotifyPropertyChanged ("CurrentCar");
						NotifyPropertyChanged ("CurrentCarSummaryLabel");
					});
				}
			}
		}

		/// <summary>
		/// A non-null car reuses the existing tracking view model by replacing its TrackingData, so
		/// CurrentCar keeps the same instance and its setter does not fire. A null car clears
		/// CurrentCar. The tracking-button properties are renotified in every case.
		/// </summary>
		public void SetTrackingData(GMCar car)
		{
			if (car != null) {
				if (CurrentCar != null) {
					CurrentCar.TrackingData = car;
				} else {
					CurrentCar = new GMCarTrackingViewModel (car);
				}
			} else {
				CurrentCar = null;
			}

			Device.BeginInvokeOnMainThread (() => {
				NotifyPropertyChanged ("HasTrackingData");
				NotifyPropertyChanged ("ShouldShowTrackingButton");
				NotifyPropertyChanged ("TrackingButtonOpacity");
			});
		}

		public bool HasTrackingData
		{
			get { return CurrentCar != null && CurrentCar.TrackingData != null; }
		}

		public bool ShouldFollowCar
		{
			get;
			set;
		}

		/// <summary>
		/// The value is 0 or 1, so the button is hidden by transparency whenever
		/// ShouldShowTrackingButton is false.
		/// </summary>
		public double TrackingButtonOpacity
		{
			get
			{
				if (!ShouldShowTrackingButton) {
					return 0;
				}

				return 1;
			}
		}

		public bool ShouldShowTrackingButton
		{
			get { return HasTrackingData && !AreTrackingControlsVisible; }
		}

		/// <summary>
		/// Each field reads the app resource with the quoted key. The key strings don't always
		/// match the field names; for example, ConfirmPickUpPointButtonColor reads
		/// "FormButtonForegroundColor".
		/// </summary>
		GMResourceValue<Color>  TextColor = new GMResourceValue<Color>("TextColor");
		GMResourceValue<Color>  InactiveTextColor = new GMResourceValue<Color>("InactiveTextColor");
		GMResourceValue<double> SmallFontSize = new GMResourceValue<double>("SmallFontSize");
		GMResourceValue<Color>  ConfirmPickUpPointButtonColor = new GMResourceValue<Color>("FormButtonForegroundColor");
		GMResourceValue<Color>  ShowOffersButtonColor = new GMResourceValue<Color>("PrimaryAccentColor");

		/// <summary>
		/// The backing fields are assigned directly, so no change notifications are raised during
		/// construction. The pick-up point starts in Fetching state. The destination is built from
		/// Order.Destination when the order already has one.
		/// </summary>
		public GMMapOrderViewModel (MapOrderPage parentPage) : base (parentPage)
		{
			selectedAddressType = AddressType.PickUpPoint;
			AreDestinationControlsVisible = false;
			isOrderMode = true;
			areOrderControlsVisible = true;
			areTrackingControlsVisible = false;

			PickUpPoint = new GMAddressViewModel (GMAddressViewModel.FetchStatus.Fetching);
			if (Order.Destination != null) {
				Destination = new GMAddressViewModel (Order.Destination);
			} else {
				Destination = new GMAddressViewModel (GMAddressViewModel.FetchStatus.None);
			}

			// we start off showing pickup point
			CurrentAddress = PickUpPoint;
		}

		public override void TearDown () {
			PickUpPoint.PropertyChanged -= HandleAddressPropertyChanged;
			Destination.PropertyChanged -= HandleAddressPropertyChanged;
		}

		/// <summary>
		/// Subscriptions are moved from the old view models to the new ones before the pick-up
		/// address is assigned. This way the new instances are the ones the handler recognises by
		/// reference. Selection and CurrentAddress are then reset to the pick-up point.
		/// </summary>
		public void ResetAddresses ()
		{
			PickUpPoint.PropertyChanged -= HandleAddressPropertyChanged;
			Destination.PropertyChanged -= HandleAddressPropertyChanged;

			PickUpPoint = new GMAddressViewModel (GMAddressViewModel.FetchStatus.Success);
			Destination = new GMAddressViewModel (GMAddressViewModel.FetchStatus.None);

			PickUpPoint.PropertyChanged += HandleAddressPropertyChanged;
			Destination.PropertyChanged += HandleAddressPropertyChanged;

			PickUpPoint.Address = Order.PickUpPoint;

			SelectedAddressType = AddressType.PickUpPoint;
			CurrentAddress = PickUpPoint;

			NotifyPropertyChanged ("PickUpPointLabelString");
			NotifyPropertyChanged ("DestinationLabelString");
			NotifyPropertyChanged ("CanClearDestination");
		}

		/// <summary>
		/// The IsLoading/IsLoaded guard makes repeated calls, for example from LoadDataCommand
		/// firing twice, subscribe the address handlers only once.
		/// </summary>
		public override void SetUp ()
		{
			if (IsLoading || IsLoaded) {
				return;
			}

			IsLoading = true;

			PickUpPoint.PropertyChanged += HandleAddressPropertyChanged;
			Destination.PropertyChanged += HandleAddressPropertyChanged;

			TextColor.Cache();
			InactiveTextColor.Cache();

			IsLoading = false;
			IsLoaded = true;
		}

		/// <summary>
		/// Senders are compared by reference with the current PickUpPoint and Destination. Events
		/// from a view model that has since been replaced match neither branch and do not touch
		/// Order.
		/// </summary>
		private void HandleAddressPropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == "Address") {
				if (sender == PickUpPoint) {
					GMLog.Log ("{0}", "address changed, sender is pick up point");
					Order.PickUpPoint = PickUpPoint.Address;
				} else if (sender == Destination) {
					GMLog.Log ("{0}", "address changed, sender is destination");
					Order.Destination = Destination.Address;
				} else {
					GMLog.Log ("Address changed, sender is bollocks: {0}", sender);
				}
			} else if (args.PropertyName == "Status") {
				if (sender == PickUpPoint) {
					NotifyPropertyChanged ("PickUpPointLabelString");
					if (PickUpPointAddressHandler != null) {
						PickUpPointAddressHandler (PickUpPoint.Address, PickUpPoint.Status);
					}
				} else if (sender == Destination) {
					NotifyPropertyChanged ("DestinationLabelString");
					NotifyPropertyChanged ("CanClearDestination");
					if (DestinationAddressHandler != null) {
						DestinationAddressHandler (Destination.Address, Destination.Status);
					}
				}
			}
		}

		#region pickup/destination address handlers

		/// <summary>
		/// When the pick-up point's Status changes, this is called with its current address and
		/// status. It is null-checked, so it is optional.
		/// </summary>
		public Action<GMAddress, GMAddressViewModel.FetchStatus> PickUpPointAddressHandler
		{
			get;
			set;
		}

		public Action<GMAddress, GMAddressViewModel.FetchStatus> DestinationAddressHandler
		{
			get;
			set;
		}

		#endregion

		#region current car change handling

		private void HandleCurrentCarPropertyChanged(object sender, PropertyChangedEventArgs args) {
			NotifyPropertyChanged ("CurrentCar");
			NotifyPropertyChanged ("CurrentCarSummaryLabel");
		}

		#endregion

		public GMAddressViewModel PickUpPoint
		{
			get;
			private set;
		}

		public GMAddressViewModel Destination
		{
			get;
			private set;
		}

		/// <summary>
		/// This is either PickUpPoint or Destination, chosen by SelectedAddressType. It raises no
		/// change notification, so callers read it when they need it.
		/// </summary>
		public GMAddressViewModel CurrentAddress {
			get;
			private set;
		}

		AddressType selectedAddressType;
		public AddressType SelectedAddressType
		{
			get { return selectedAddressType; }
			set
			{
				// Only the PickUpPoint and Destination values move CurrentAddress; any other value
				// leaves it where it was. The next-button properties are not renotified here;
				// UpdateNextButton does that.
				if (selectedAddressType != value) {
					selectedAddressType = value;
					if (selectedAddressType == AddressType.PickUpPoint) {
						CurrentAddress = PickUpPoint;
					} else if (selectedAddressType == AddressType.Destination) {
						CurrentAddress = Destination;
					}

					NotifyPropertyChanged ("SelectedAddressType");
				}
			}
		}

		/// <summary>
		/// The as-cast gives null when ParentPage is not a MapOrderPage.
		/// </summary>
		private MapOrderPage MapPage {
			get { return ParentPage as MapOrderPage; }
		}

		List<GMUserAction> userActions;
		public List<GMUserAction> UserActions {
			get { return userActions; }
			set {
				if (userActions != value) {
					userActions = value;
					NotifyPropertyChanged ("UserActions");
					NotifyPropertyChanged ("AlertsCountLabel");
				}
			}
		}

		/// <summary>
		/// An order-summary action counts only when its order has a ReferenceID; every other action
		/// type counts. For example, one non-summary action, one summary with a ReferenceID and one
		/// summary without a ReferenceID give 2.
		/// </summary>
		public int RelevantActionsCount
		{
			get {
				if (UserActions != null && UserActions.Count > 0) {
					return UserActions.Where (a => (a is GMShowOrderSummaryUserAction && ((GMShowOrderSummaryUserAction)a).Order.ReferenceID != null) || (!(a is GMShowOrderSummaryUserAction))).Count();
				}
				return 0;
			}
		}

		/// <summary>
		/// The badge is decremented only when the action was actually in the list, so repeated or
		/// unknown actions do not lower the badge count.
		/// </summary>
		public void UserActionProcessed (GMUserAction action) {
			if (UserActions != null && UserActions.Contains (action)) {
				UserActions.Remove (action);
				PlatformHelper.DecrementAppBadgeNumber ();
				NotifyPropertyChanged ("AlertsCountLabel");
			}
		}

		/// <summary>
		/// Zero relevant actions give an empty string rather than "0", so the badge text
		/// disappears.
		/// </summary>
		public string AlertsCountLabel
		{
			get {
				int relevantActionsCount = RelevantActionsCount;
				if (relevantActionsCount > 0) {
					return relevantActionsCount.ToString ();
				}

				return string.Empty;
			}
		}

		public string PickUpPointLabelString
		{
			get { return PickUpPoint.AddressString; }
		}

		bool isOrderMode;
		public bool ShouldShowPin
		{
			get { return isOrderMode; }
		}

		public bool CanClearDestination
		{
			get { return Order.Destination != null; }
		}

		/// <summary>
		/// A destination in None status, as after ClearDestination or ResetAddresses, shows the
		/// localized "choose address" prompt instead of an address.
		/// </summary>
		public string DestinationLabelString
		{
			get
			{
				if (Destination.Status != GMAddressViewModel.FetchStatus.None) {
					return Destination.AddressString;
				} else {
					return LocalizationHelper.GetLocalizedString ("Label_ChooseAddress");
				}
			}
		}

		/// <summary>
		/// An address alone is not enough: its status must also be Success, so a point that is
		/// still Fetching counts as missing.
		/// </summary>
		public bool HasPickUpPoint
		{
			get { return PickUpPoint != null && PickUpPoint.Address != null && PickUpPoint.Status == GMAddressViewModel.FetchStatus.Success; }
		}

		public bool HasDestination
		{
			get { return Destination != null && Destination.Address != null && Destination.Status == GMAddressViewModel.FetchStatus.Success; }
		}

		bool areDestinationControlsVisible;
		public bool AreDestinationControlsVisible {
			get { return areDestinationControlsVisible; }
			set {
				if (areDestinationControlsVisible != value) {
					areDestinationControlsVisible = value;
					NotifyPropertyChanged ("AreDestinationControlsVisible");
					NotifyPropertyChanged ("AreDestinationControlsVisible");
				}
			}
		}

		/// <summary>
		/// Determines whether the page is in order mode.
		/// </summary>
		/// <value><c>true</c> if in order mode; otherwise, <c>false</c>.</value>
		public bool IsOrderMode {
			// ShouldShowPin returns this same flag, so both names are notified together.
			get { return isOrderMode; }
			set {
				if (isOrderMode != value) {
					isOrderMode = value;
					NotifyPropertyChanged ("IsOrderMode");
					NotifyPropertyChanged ("ShouldShowPin");
				}
			}
		}

		bool areOrderControlsVisible;
		public bool AreOrderControlsVisible {
			get { return areOrderControlsVisible; }
			set {
				if (areOrderControlsVisible != value) {
					areOrderControlsVisible = value;
					NotifyPropertyChanged ("AreOrderControlsVisible");
					NotifyPropertyChanged ("ShouldShowTrackingButton");
				}
			}
		}

		bool areTrackingControlsVisible;
		public bool AreTrackingControlsVisible {
			get { return areTrackingControlsVisible; }
			set {
				if (areTrackingControlsVisible != value) {
					areTrackingControlsVisible = value;
					NotifyPropertyChanged ("AreTrackingControlsVisible");
					NotifyPropertyChanged ("ShouldShowTrackingButton");
				}
			}
		}

		public Constraint AddButtonOffset
		{
			get
			{
				// The constraint is a fixed 80 and does not depend on any state.
				return Constraint.Constant (80);
			}
		}

		public Color NextButtonColor
		{
			get
			{
				if (SelectedAddressType == AddressType.PickUpPoint) {
					return (Color)ConfirmPickUpPointButtonColor;
				}
				return (Color)ShowOffersButtonColor;
			}
		}

		public string NextButtonLabelString
		{
			get
			{
				if (SelectedAddressType == AddressType.PickUpPoint) {
					return LocalizationHelper.GetLocalizedString ("Label_ConfirmPickUpPoint");
				}

				return LocalizationHelper.GetLocalizedString ("Label_ShowOffers");
			}
		}

		Command loadDataCommand;
		public override Command LoadDataCommand
		{
			get
			{
				// The command is created lazily on first access and reused after that. Its action
				// is SetUp, whose own guard stops repeated runs.
				return loadDataCommand ?? (loadDataCommand = new Command (SetUp));
			}
		}

		/// <summary>
		/// Sets the from address.
		/// </summary>
		/// <param name="address">Address.</param>
		public void SetFromAddress (GMAddress address)
		{
			// The address is assigned even when it is null. Status is forced to Success only for a
			// non-null address, so a null leaves the previous status in place.
			PickUpPoint.Address = address;

			if (address != null) {
				PickUpPoint.SetStatusWithForceNotify (GMAddressViewModel.FetchStatus.Success);
			}
		}

		public void SetDestinationAddress (GMAddress address)
		{
			Destination.Address = address;
			if (address != null) {
				Destination.SetStatusWithForceNotify (GMAddressViewModel.FetchStatus.Success);
			}
		}

		public void SetCurrentAddress (GMAddress address)
		{
			CurrentAddress.Address = address;

			if (address != null) {
				CurrentAddress.SetStatusWithForceNotify (GMAddressViewModel.FetchStatus.Success);
			}
		}

		/// <summary>
		/// This fetches into whichever view model is selected, so the same position fills the
		/// pick-up point or the destination depending on SelectedAddressType.
		/// </summary>
		public void RequestCurrentAddressWithPosition (GMPosition position, Action<GMAddress> callback)
		{
			CurrentAddress.FetchAddressForPositionWithCallback (position, callback);
		}

		public void RequestAddressFor (GMAddressViewModel vm, Action<GMAddress> callback)
		{
			vm.FetchAddressFromGPSCommand.Execute (callback);
		}

		public void RequestCurentAddress (Action<GMAddress> callback)
		{
			CurrentAddress.FetchAddressFromGPSCommand.Execute (callback);
		}

		/// <summary>
		/// The destination view model is replaced rather than emptied, and the handler subscription
		/// moves to the new instance. Order.Destination is cleared here directly because the new
		/// instance raises no Address change of its own.
		/// </summary>
		public void ClearDestination()
		{
			Destination.PropertyChanged -= HandleAddressPropertyChanged;
			Destination = new GMAddressViewModel (GMAddressViewModel.FetchStatus.None);
			Destination.PropertyChanged += HandleAddressPropertyChanged;
			if (SelectedAddressType == AddressType.Destination) {
				CurrentAddress = Destination;
			}

			Order.Destination = null;
			NotifyPropertyChanged ("Destination");
			NotifyPropertyChanged ("DestinationLabelString");
		}

		/// <summary>
		/// The request is made only when both addresses have positions; otherwise nothing happens
		/// and the handler is never called. The handler runs on a thread-pool thread and can
		/// receive null when the lookup fails, and in that case Order.RouteData is set to null as
		/// well.
		/// </summary>
		public void RequestRoute (Action<GMPosition[]> routeDataHandler)
		{
			if (PickUpPoint != null && PickUpPoint.Address != null && PickUpPoint.Address.Position != null &&
			    Destination != null && Destination.Address != null && Destination.Address.Position != null) {
				Task.Run (async () => {
					var routeData = await GetRouteData (PickUpPoint.Address.Position, Destination.Address.Position);

					Order.RouteData = routeData;

					if (routeDataHandler != null) {
						routeDataHandler (routeData);
					}
				});
			}
		}

		/// <summary>
		/// Any exception from the geo service is logged and reported, and the method returns null
		/// instead of throwing.
		/// </summary>
		private async Task<GMPosition[]> GetRouteData (GMPosition from, GMPosition to)
		{
			GMPosition[] result = null;

			try {
				var geoService = new GMGeoService ();
				var routeData = await geoService.GetRouteFor (from, to);
				result = routeData;
			} catch (Exception ex) {
				GMLog.Log ("Unable to get route between {0} and {1}: {2}", from, to, ex);
				InsightsHelper.ReportException (ex, false);
			}

			return result;
		}

		/// <summary>
		/// An existing entry is matched on both OrderID and ActionType and updated in place;
		/// otherwise the action is appended. UserActions must already be assigned. Because the list
		/// is changed in place, only AlertsCountLabel is renotified.
		/// </summary>
		public void UpdateUserAction(GMUserAction action)
		{
			GMUserAction actionToUpdate = UserActions.FirstOrDefault (a => a.OrderID == action.OrderID && a.ActionType == action.ActionType);
			if (actionToUpdate != null) {
				actionToUpdate.UpdateFrom(action);
			} else {
				UserActions.Add (action);
			}
			NotifyPropertyChanged("AlertsCountLabel");
		}


		/// <summary>
		/// The alert count is added to the base class's manual refresh because UserActions can
		/// change in place without raising a change notification.
		/// </summary>
		public override void NotifyChangesManual()
		{
			base.NotifyChangesManual();
			NotifyPropertyChanged ("AlertsCountLabel");
		}

		/// <summary>
		/// Call this after changing SelectedAddressType so the button colour and label follow the
		/// new selection.
		/// </summary>
		public void UpdateNextButton() {
			NotifyPropertyChanged ("NextButtonColor");
			NotifyPropertyChanged ("NextButtonLabelString");
		}
	}
}
