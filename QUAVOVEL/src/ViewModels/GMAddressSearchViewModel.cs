/*
 * Backs an address search screen with three lists: typed search results, recent addresses and
 * points of interest. Edits to SearchTerm start a search on a background thread through
 * LoadDataCommand. The answer comes back later as a "SearchResult" notification, and the handler
 * then reads the search manager's cache for the current text and publishes it. The recent and POI
 * lists are fetched on demand by their commands from a profile service, with IsLoading toggled on
 * the main thread. CurrentResults picks the list for SelectedTab and is re-notified whenever the
 * tab or any list changes. The constructor subscribes via SetUp, and TearDown unsubscribes.
 */
namespace QUAVOVEL.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using QUAVOVEL.Core;
    using QUAVOVEL.Location;
    using QUAVOVEL.Models;
    using QUAVOVEL.Search;
    using QUAVOVEL.Services;
    using QUAVOVEL.UI;

    using Xamarin.Forms;

	/// <summary>
	/// Holds the search box text and a placeholder flag. Each setter notifies only on a real
	/// change, so the view model's handler sees only actual edits.
	/// </summary>
	public class GMSearchTerm : GMBaseModel
    {
		private string searchText;

		private bool isPlaceholder;

		public string SearchText
		{
			get { 
				return searchText;
			}

			set
			{
				if (searchText != value) {
					searchText = value;
					this.NotifyPropertyChanged ("SearchText");
				}
			}
		}

		public bool IsPlaceholder
		{
			get
			{
				return isPlaceholder;
			}
			set
			{
				if(isPlaceholder != value){
					isPlaceholder = value;
					this.NotifyPropertyChanged ("IsPlaceholder");
				}
			}
		}

		public GMSearchTerm(){
		}

		/// <summary>
		/// Nothing is subscribed yet when these setters run, because the view model attaches its
		/// handler afterwards. The initial text therefore starts no search. IsPlaceholder is
		/// already false, so assigning false raises nothing.
		/// </summary>
		public GMSearchTerm(string searchTerm)
		{
			this.SearchText = searchTerm;
			this.IsPlaceholder = false;
		}
	}

    public class GMAddressSearchViewModel : GMBaseViewModel, IGMNotificationSubscriber
    {
		/// <summary>
		/// Set to the type's full name, so every instance reports the same subscriber name.
		/// </summary>
		private static readonly string SubscriberKey = typeof(GMAddressSearchViewModel).ToString ();

		public string SubscriberName { 
			get {
				return SubscriberKey;
			}
		}

        public void SetUpSubscriptions()
        {
			// Only a non-null Predictions triggers an update, and the list comes from the cache
			// keyed by SearchText at the moment the notification arrives. IsLoading is cleared in
			// every case.
			App.Services.NotificationManager.Subscribe<SearchResult>(this, "SearchResult", result =>
            {
                if (result.Predictions != null)
                {
					var resList = App.Services.SearchManager.GetCachedResults(SearchTerm.SearchText);
					if (resList != null) {

						// Renumbers the returned items 0..n-1 in cache order.
						int index = 0;
						foreach(var res in resList)
						{
							res.Index = index++;
						}

						// The list is copied into a new instance, so the reference check in the
						// SearchResults setter always sees a change and notifies.
						this.SearchResults = new List<GMListItem>(resList);
					}
                }
                
                IsLoading = false;
            });
        }

        public void TearDownSubscriptions()
        {
            App.Services.NotificationManager.UnsubscribeAll(this);
        }

        private GMSearchTab selectedTab;

		public GMSearchTab SelectedTab
		{
			get
			{
				return selectedTab;
			}
			set
			{
				if (selectedTab != value)
				{
                    selectedTab = value;
                    // HeaderLabelString and CurrentResults are both derived from the tab, so they
                    // are re-notified with it.
                    NotifyPropertyChanged("SelectedTab");
                    NotifyPropertyChanged("HeaderLabelString");

                    NotifyPropertyChanged("CurrentResults");
				}
			}
		}

        List<GMListItem> searchResults;

        IEnumerable<GMListItem> recentAddresses;

        IEnumerable<GMListItem> poi;

        private bool forDestination;

        private Command loadDataCommand;

        public IEnumerable<GMListItem> CurrentResults
        {
            get
            {
                GMLog.LogMethod (this.GetType (), "CurrentResults");

                // The None tab, and any tab other than Recent or POI, falls through to
                // SearchResults. POI stays null until it is first loaded.
                if (SelectedTab == GMSearchTab.Recent)
                {
                    return RecentAddresses;
                }
                else if (SelectedTab == GMSearchTab.POI)
                {
                    return POI;
                }
                return SearchResults;
            }
        }

        public GMSearchTerm SearchTerm { get; private set; }

		public List<GMListItem> SearchResults {
			get {
                return searchResults;
			}
            private set{
                // The comparison is by reference, so assigning a new list always notifies.
                // Changing the existing list's contents does not.
                if (!ReferenceEquals(searchResults, value))
                {
                    GMLog.LogMethod (this.GetType (), "SearchResults");
                    searchResults = value;
                    NotifyPropertyChanged ("SearchResults");
                    NotifyPropertyChanged ("CurrentResults");
                }
            }
		}

        public IEnumerable<GMListItem> RecentAddresses {
            get {
                return recentAddresses;
            }
            private set {
                if (!ReferenceEquals(recentAddresses, value))
                {
                    GMLog.LogMethod (this.GetType (), "RecentAddresses");
                    recentAddresses = value;
                    NotifyPropertyChanged ("RecentAddresses");
                    NotifyPropertyChanged ("CurrentResults");
                }
            }
        }

        public IEnumerable<GMListItem> POI {
            get {
                return poi;
            }
            private set {
                if (!ReferenceEquals(poi, value))
                {
                    GMLog.LogMethod (this.GetType (), "POI");
                    poi = value;
                    NotifyPropertyChanged ("POI");
                    NotifyPropertyChanged ("CurrentResults");
                }
            }
        }

        public GMAddressItem EditedSearchResult {get; set;}

        public string PageTitle { get; private set; }

        public string HeaderLabelString
        {
            get
            {
                switch(selectedTab)
                {
                    case GMSearchTab.None:
                        return LocalizationHelper.GetLocalizedString("Search_Results");
                    case GMSearchTab.Recent:
                        return LocalizationHelper.GetLocalizedString("Search_Recent");
                    // The POI tab has no header text.
                    default:
                        return string.Empty;
                }
            }
        }

        public GMAddressSearchViewModel(string initialSearchText, bool isForDestination, ContentPage parentPage) : base(parentPage)
		{
			SearchTerm = new GMSearchTerm (initialSearchText);

            this.forDestination = isForDestination;

			// The field is written directly, so no notifications fire during construction.
			selectedTab = GMSearchTab.Recent;

			SearchResults = new List<GMListItem>();
            // POI is left null, which lets the first GetPOI call pass its emptiness check.
            RecentAddresses = new List<GMListItem>();

            PageTitle = isForDestination ? LocalizationHelper.GetLocalizedString ("Title_DestinationSearch") :
												LocalizationHelper.GetLocalizedString ("Title_PickUpPointSearch");

			// If the text is a placeholder, the view switches to the None tab without searching.
			// Empty or whitespace text returns to Recent and clears the results. Any other text
			// selects None and starts a search.
			SearchTerm.PropertyChanged += (sender, e) => {
				if (e.PropertyName == "SearchText" || e.PropertyName == "IsPlaceholder") {
					if (!SearchTerm.IsPlaceholder) {
						if(string.IsNullOrWhiteSpace(SearchTerm.SearchText)){
							SelectedTab = GMSearchTab.Recent;
							SearchResults = new List<GMListItem>();
						}else{
							SelectedTab = GMSearchTab.None;

							// The search runs on the thread pool, and RequestSearch marshals
							// IsLoading back to the main thread itself.
							Task.Run(() => {
								LoadDataCommand.Execute(SearchTerm.SearchText);
							});
						}
					}else{
						SelectedTab = GMSearchTab.None;
					}
				}
			};

			this.SetUp ();
		}

        public override void SetUp()
        {
            base.SetUp();
			SetUpSubscriptions ();
        }

        public override void TearDown()
        {
            base.TearDown();
			TearDownSubscriptions ();
        }

        ~GMAddressSearchViewModel()
        {
            GMLog.LogMethod (this.GetType (), "Finalize");
        }

		/// <summary>
		/// The command is created once and reused, and it forwards its string parameter to
		/// RequestSearch.
		/// </summary>
		public override Command LoadDataCommand
		{
			get
			{
				return loadDataCommand ?? (loadDataCommand = new Command<string>(
                    (string text) =>
					{
                        RequestSearch(text);
                    }));
			}
		}

        private void RequestSearch(string text)
        {
            // Nulling SearchText re-enters the SearchTerm handler, which selects Recent and clears
            // the results before this method clears them too.
            if (text == null)
            {
                SearchTerm.SearchText = null;
                SearchResults = new List<GMListItem>();
            }
            else
            {
                Device.BeginInvokeOnMainThread (() => {
                    IsLoading = true;
                });

                // The search centres on the user's position unless the order already has a
                // matching point. For example, a destination search with an order destination that
                // has a position centres on that position instead.
                GMPosition loc = App.CurrentUser.CurrentPosition;
                if (!forDestination && App.CurrentUser.CurrentOrder.PickUpPoint != null && App.CurrentUser.CurrentOrder.PickUpPoint.Position != null)
                {
                    loc = App.CurrentUser.CurrentOrder.PickUpPoint.Position;
                }
                else if (forDestination && App.CurrentUser.CurrentOrder.Destination != null && App.CurrentUser.CurrentOrder.Destination.Position != null)
                {
                    loc = App.CurrentUser.CurrentOrder.Destination.Position;
                }

                // No result is returned here; the list arrives through the "SearchResult"
                // subscription.
                App.Services.SearchManager.RequestSearchFor(text, loc);
            }
        }

		private Command getRecentCommand;
        public Command GetRecentCommand
        {
            get
            {
                // The command starts the loader on the thread pool, and exceptions are caught
                // inside the loader.
                return getRecentCommand ?? (getRecentCommand = new Command(() => {
                    Task.Run(async () => {
                        await GetRecentAddresses();
                    });
                }));
            }
        }

        private async Task GetRecentAddresses(){
            // Need to have this check here to circumvent being regenerated after we already generated
            if (RecentAddresses == null || RecentAddresses.Count() == 0)
            {
                Device.BeginInvokeOnMainThread (() => {
                    IsLoading = true;
                }); 

                List<GMAddressItem> results = null;

                try{

                    GMProfileService profile = new GMProfileService();
                    // On failure, results stays null and RecentAddresses keeps its empty list, so
                    // the next command invocation tries again.
                    List<GMAddress> recentAddr = await profile.GetRecentAddresses (forDestination, 10);

                    int index = 0;
                    // ToList enumerates once, so the captured counter numbers the items 0..n-1 in
                    // service order.
                    results = recentAddr.Select(
                        a=>new GMAddressItem()
                        {
                                Title = a.GetDescriptionNoCity(),
                                Address = a,
                                Index = index++
                        }).ToList();

                }
                catch (Exception e)
                {
                    this.ReportAndShowError(e, 
                                            LocalizationHelper.GetLocalizedString ("Error_RecentAddresses"),
                                            null,
                                            true
                                            );
                }

                // Clearing IsLoading and assigning the list both happen on the main thread, where
                // the bound views update.
                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = false;
                    if (results != null)
                    {
                        RecentAddresses = results;
                    }
                });
            }
        }

		private Command getPOICommand;
        public Command GetPOICommand
        {
            get
            {
                return getPOICommand ?? (getPOICommand = new Command(() => {
                    Task.Run(async () => {
                        await GetPOI();
                    });
                }));
            }
        }

        private async Task GetPOI()
        {
            // An empty result leaves Count at 0, so every later call fetches again.
            if (POI == null || POI.Count() == 0)
            {
                Device.BeginInvokeOnMainThread (() => {
                    IsLoading = true;
                }); 

                List<GMAddressItem> results = null;

                try{

                    GMProfileService profile = new GMProfileService();
                    // Points of interest are always fetched around the user's current position,
                    // never the order's points.
                    List<GMAddress> poi = await profile.GetPOI(App.CurrentUser.CurrentPosition);

                    int index = 0;
                    results = poi.Select(
                        p=>new GMAddressItem()
                        {
                                Title = p.GetDescriptionNoCity(),
                                Address = p,
                                Index = index++
                        }).ToList();

                }
                catch (Exception e)
                {
                    this.ReportAndShowError(e, 
                                            LocalizationHelper.GetLocalizedString ("Error_POI"),
                                            null,
                                            true
                                            );
                }

                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = false;
                    if (results != null)
                    {
                        POI = results;
                    }
                });
            }
        }
	}
}
