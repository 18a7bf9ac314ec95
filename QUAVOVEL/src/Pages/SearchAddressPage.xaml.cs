using System;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Location;
using QUAVOVEL.Pages.DataValidators;
using QUAVOVEL.UI;
using QUAVOVEL.Views;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages
{
	public partial class SearchAddressPage : GMResultPage
	{
		public string GeocodeID { get; private set; }
		public GMAddress Address { get; private set; }

		private bool isBeingDismissed = false;

		private bool textChangeHandlerRegistered;
		private bool isSetUp = false;

		private GMAddressSearchViewModel ViewModel
		{
			get { return BindingContext as GMAddressSearchViewModel; }
			set { BindingContext = value; }
		}

		[Obsolete("Do not use - for linker only")]
		public SearchAddressPage()
		{
		}

		/// <summary>
		/// initialSearchText and isForDestination are passed straight to the view model, which sets
		/// the page title.
		/// </summary>
		public SearchAddressPage(string initialSearchText, bool isForDestination)
		{
			InitializeComponent();

			// remove the toolbar items on platforms other than iOS
			if (Device.OS != TargetPlatform.iOS)
				ToolbarItems.Clear ();

			// handle taps on the list view to unfocus the address search bar and set up some other things
			ResultsListView.OnTouchDown = ListViewTouchHandler;

			// no template factory since this is a static representation of a GMListItem
			ResultsListView.ItemTemplate = new DataTemplate(typeof(GMSearchResultCell));

			// clear any remembered text in the search bar before we let the user start typing
			SearchManager.Clear();

			// set up the BindingContext
			ViewModel = new GMAddressSearchViewModel(initialSearchText, isForDestination, this);

			if (Device.OS != TargetPlatform.WinPhone)
			{
				// Windows Phone 8 won't properly render the list view with any non-empty text in the search bar
				RegisterTextChangeHandler();
			}
			else
			{
				AddressSearchBar.Focused += SearchBarFocusedWinPhone;
			}

			Title = ViewModel.PageTitle;
		}

		#region Event handlers

		private void ListViewTouchHandler (int rowHit)
		{
            GMLog.LogMethod(GetType(), "ListViewTouchHandler");
			bool shouldUnfocusSearchBar = true;

			RemoveHouseNumberPlaceholder();

			// A row index outside the current results counts as a tap on the list background,
			// which also clears the edited result.
			if (rowHit >= 0 && ViewModel.SearchResults.Count > rowHit)
			{
				// hit test inside the list view
				GMAddressItem row = ViewModel.SearchResults[rowHit] as GMAddressItem;

				// Only the row being completed with a house number stays cached; tapping any other
				// row drops it.
				if (row != null && row != ViewModel.EditedSearchResult)
				{
					// if they tapped a different search result row, clear the edited search result
					// so that we stop caching the tapped row in case the address is incomplete
					ViewModel.EditedSearchResult = null;
				}

				// let the ListView handle the selection, otherwise it
				// treats it as a tap during the search bar unfocusing
				shouldUnfocusSearchBar = false;
			}
			else
			{
				// not a hit test--this is the list view's background
				ViewModel.EditedSearchResult = null;
			}

			if (shouldUnfocusSearchBar)
			{
				// Windows Phone will raise the keyboard for the list view even though it's 
				// registered as a tap and not something like a swipe or a slide.
				SearchBarUnfocus();
			}
		}

		private void SearchBarUnfocus ()
		{
			AddressSearchBar.Unfocus();
		}

		// search result row was tapped, put address in search bar
		private void FillInAddress(string address)
		{
			// the street name is shown with a placeholder for the house number
			ViewModel.SearchTerm.IsPlaceholder = true;

			if (AddressSearchBar.SetStreetNameWithPlaceholder != null)
				AddressSearchBar.SetStreetNameWithPlaceholder(address);

			// automatically focus the search bar on Android so they know why the list shows up
			if (Device.OS == TargetPlatform.Android)
				AddressSearchBar.Focus();
		}

		// user tapped into the search bar and the placeholder should disappear
		private void RemoveHouseNumberPlaceholder()
		{
			ViewModel.SearchTerm.IsPlaceholder = false;

			if (AddressSearchBar.RemoveHouseNumberPlaceholder != null)
				AddressSearchBar.RemoveHouseNumberPlaceholder();
		}

		private void SearchBarFocusedWinPhone(object sender, FocusEventArgs args)
		{
			RegisterTextChangeHandler();
		}

		#endregion

		#region Overrides

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The delayed loading and focus run only on the first appearance, not when the page
			// shows again after being covered.
			if (isSetUp)
				return;

			// give the page a second to render - otherwise the search term label sometimes isn't in sync with the search text
			PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(500), () => ViewModel.GetRecentCommand.Execute(null));

			// focus the search bar once the page has rendered
			PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(500), () => FocusSearchBar());

			isSetUp = true;
		}

		private void OnDoneClicked (object sender, EventArgs args)
		{
			// The flag is set before OnDone and cleared after it, so a second Done or Cancel while
			// the first is running is ignored.
			if (isBeingDismissed)
				return;

			ViewModel.TearDown();
			isBeingDismissed = true;

			OnDone(this, args);

			isBeingDismissed = false;
		}

		protected override bool OnBackButtonPressed ()
		{
			// Back does not reset the flag, because the page is leaving for good; it also clears
			// GeocodeID so no address is returned.
			if (isBeingDismissed)
				return false;

			ViewModel.TearDown();
			isBeingDismissed = true;

			GeocodeID = null;

			return base.OnBackButtonPressed();
		}

		#endregion

		#region Event handlers

		private void OnCancelClicked (object sender, EventArgs args)
		{
			if (isBeingDismissed)
				return;

			ViewModel.TearDown();
			isBeingDismissed = true;

			// Cancel clears the result before finishing, so the caller gets no geocode.
			GeocodeID = null;
			OnDone(this, args);

			isBeingDismissed = false;
		}

		/// <summary>
		/// A typed search leaves the Recent and POI tabs, so later taps go through the
		/// search-result path.
		/// </summary>
		private void OnSearchButtonClicked (object sender, EventArgs args)
		{
			DeselectTab(sender, args);
			var searchText = (sender as GMSearchBar).Text;
			ViewModel.LoadDataCommand.Execute(searchText);
		}

		/// <summary>
		/// The selected tab decides how a tap is read: Recent and POI return a full address, and
		/// search results return a geocode ID.
		/// </summary>
		private void OnResultItemSelected(object sender, SelectedItemChangedEventArgs args)
		{
			if (ViewModel.SelectedTab == GMSearchTab.Recent)
			{
				OnRecentItemSelected(sender, args);
			}
			else if (ViewModel.SelectedTab == GMSearchTab.POI)
			{
				OnPOISelected(sender, args);
			}
			else
			{
				OnSearchResultSelected(sender, args);
			}
		}

		private void OnSearchResultSelected(object sender, SelectedItemChangedEventArgs args)
		{
			GMAddressItem item = args.SelectedItem as GMAddressItem;

			if (item != null)
			{
                GMLog.LogMethod(GetType(), "OnSearchResultSelected");

				// the geocodeID will be null if they selected the "Call in the address" row. we don't have any
				// geocodeID to validate for call-ins since it isn't geocodable

				if (item.GeocodeID != null)
				{
					// The title is trimmed before the house number check; a null or blank title is
					// passed on unchanged.
					string trimmedTitle = !string.IsNullOrWhiteSpace(item.Title) ? item.Title.Trim() : item.Title;

					// A street address without a house number is first put in the search bar so
					// one can be typed. Tapping the same cached row again returns it as it is.
					if (item.AddressType == GeoType.StreetAddress && 
						!GMInputValidator.HasHouseNumber(trimmedTitle) &&
						item != ViewModel.EditedSearchResult)
					{
						// deselect the row so it can be tapped again if they delete the placeholder in the search bar
						((ListView)sender).SelectedItem = null;

						// put it in the search bar with a placeholder next
						// to it so they can type a house number
						FillInAddress(trimmedTitle);

						// cache the row in case they put in a valid house number
						ViewModel.EditedSearchResult = item;
					}
					else
					{
						// return the selected address
						GeocodeID = item.GeocodeID;
						// This calls the Done handler directly, so it goes through the same
						// teardown and re-entry guard.
						OnDoneClicked(this, null);
					}
				}
			}
		}

		private void OnRecentItemSelected(object sender, SelectedItemChangedEventArgs args)
		{
			GMAddressItem item = args.SelectedItem as GMAddressItem;

			if (item != null)
			{
				Address = item.Address;
				OnDoneClicked(this, null);
			}
		}

		private void OnPOISelected(object sender, SelectedItemChangedEventArgs args)
		{
			GMAddressItem item = args.SelectedItem as GMAddressItem;

			if (item != null)
			{
				Address = item.Address;
				OnDoneClicked(this, null);
			}
		}

		private void SelectPOI(object sender, EventArgs args)
		{
			SearchBarUnfocus();
			ViewModel.SelectedTab = GMSearchTab.POI;
			ViewModel.GetPOICommand.Execute(null);
		}

		private void SelectRecent(object sender, EventArgs args)
		{
			SearchBarUnfocus();
			ViewModel.SelectedTab = GMSearchTab.Recent;
			ViewModel.GetRecentCommand.Execute(null);
		}

		private void DeselectTab(object sender, EventArgs args)
		{
			ViewModel.SelectedTab = GMSearchTab.None;
		}

		#endregion

		#region Private methods

		private void FocusSearchBar()
		{
			AddressSearchBar.Focus();
		}

		private void RegisterTextChangeHandler()
		{
			if (textChangeHandlerRegistered)
				return;

			// The anonymous handler can't be removed, so the flag makes sure it is attached only
			// once.
			AddressSearchBar.SearchTextChanged += (object sender, GMSearchTextChangedEventArgs args) =>
			{
                GMLog.LogMethod(GetType(), "RegisterTextChangeHandler");

				// typing in the search bar automatically means it isn't a placeholder
				ViewModel.SearchTerm.IsPlaceholder = false;

				// text change event only fires for the search term
				ViewModel.SearchTerm.SearchText = args.NewText;
			};

			// unregister this function if it was registered
			if (Device.OS == TargetPlatform.WinPhone)
			{
				// On Windows Phone, the focus hook has done its job once the text handler is
				// attached.
				AddressSearchBar.Focused -= SearchBarFocusedWinPhone;
			}

			textChangeHandlerRegistered = true;
		}

		#endregion
	}
}
