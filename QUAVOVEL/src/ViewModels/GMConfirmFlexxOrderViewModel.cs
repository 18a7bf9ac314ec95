/*
 * Lets the user choose a pickup stop, a destination, a date and a departure time from route data
 * fetched in the background, then writes the choice into the order. LoadFlexxData runs
 * GetFlexxData off the main thread and assigns FlexxRouteData on the main thread; its setter calls
 * RebuildFlexxData, which picks the pickup stop and fills ToStops, ValidDates, ValidTimes and
 * SelectedDate. Each later pick cascades: a new pickup reloads destinations and then dates, a new
 * destination reloads dates, and a new time only moves SelectedDate. Seat figures come from the
 * departure that matches SelectedDate and both stops, and ConfirmFlexxData copies the selection
 * into Order.
 */
using Flurl;
using Newtonsoft.Json;
using QUAVOVEL.Models;
using QUAVOVEL.Pages;
using QUAVOVEL.Resources;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
    public class GMConfirmFlexxOrderViewModel : GMConfirmOrderViewModel
    {
        /// <summary>
        /// Read from the page's resources; it decides whether a destination with more than one
        /// choice gets a disclosure row or a picker.
        /// </summary>
        private bool ShowDisclosureImages;
        private Color NoSeatsLabelColor, SeatsSubtitleColor;
        /// <summary>
        /// Passed by the FlexxRouteData setter to RebuildFlexxData, which runs it on the main
        /// thread before raising the batch of change notifications.
        /// </summary>
        private Action AfterFlexxRebuildCallback = null;
        /// <summary>
        /// Run on the main thread by ReloadAllDates and ReloadTimeOptions, only when they are
        /// called with notify true, before their label notifications.
        /// </summary>
        private Action AfterDateRebuildCallback = null;

        /// <summary>
        /// parentPage must be a GMBasePage, because the disclosure flag is read through that cast.
        /// </summary>
        public GMConfirmFlexxOrderViewModel(DateTime refDate, Action afterFlexxRebuildCallback, Action afterDatesRebuildCallback, ContentPage parentPage)
            : base(inCarPaymentOnly: false, parentPage: parentPage)
        {
            ReferenceDate = refDate;
            AfterFlexxRebuildCallback = afterFlexxRebuildCallback;
            AfterDateRebuildCallback = afterDatesRebuildCallback;
            NoSeatsLabelColor = ResourceHelper.GetStaticResource<Color>("DestructiveForegroundColor");
            SeatsSubtitleColor = ResourceHelper.GetStaticResource<Color>("LightForegroundColor");
            ShowDisclosureImages = ((GMBasePage)parentPage).GetStaticResource<bool>("DisclosureImageVisible");
        }

        protected override bool IsFlexxOrder => true;

        private FlexxData flexxRouteData;
        public FlexxData FlexxRouteData
        {
            get { return flexxRouteData; }
            set {
                // A rebuild happens only when a different reference is assigned, so assigning the
                // same FlexxData object again leaves the stops and dates as they are.
                if (flexxRouteData != value)
                {
                    flexxRouteData = value;
                    RebuildFlexxData(AfterFlexxRebuildCallback);
                }
            }
        }

        public List<FlexxStop> FromStops { get; set; }
        public List<FlexxStop> ToStops { get; set; }
        public FlexxStop ToStop { get; set; }

        public List<DateTime> ValidDates { get; set; }
        public List<TimeSpan> ValidTimes { get; set; }

        private FlexxStop selectedFromStop;
        public FlexxStop SelectedFromStop
        {
            get { return selectedFromStop; }
            set
            {
                // Destinations are reloaded before dates because the date list is filtered by the
                // destination that ReloadDestinations has just picked.
                if (selectedFromStop != value)
                {
                    selectedFromStop = value;
                    ReloadDestinations(notify: true);
                    ReloadAllDates(notify: true);
                }
            }
        }

        private FlexxStop selectedToStop;
        public FlexxStop SelectedToStop
        {
            get { return selectedToStop; }
            set
            {
                if (selectedToStop != value)
                {
                    selectedToStop = value;
                    ReloadAllDates(notify: true);
                }
            }
        }

        /// <summary>
        /// Sent to the route data service as the date for which departures are requested.
        /// </summary>
        private DateTime ReferenceDate;
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// With no matching departure, AvailableSeats is ushort.MaxValue, so this is true even
        /// before a departure is found.
        /// </summary>
        public bool CanPickPassengers => AvailableSeats > 1;

        public FormattedString PassengersLabelFormattedString
        {
            get
            {
                var result = new FormattedString();
                if (SelectedDeparture != null)
                {
                    if (AvailableSeats > 0)
                    {
                        // The shown count is capped at the departure's maximum; for example, 20
                        // available seats with a maximum of 16 shows 16.
                        ushort displayedAvailableSeats = Math.Min(AvailableSeats, MaxSeats);
                        result.Spans.Add(new Span { Text = Order.Passengers + " " });
                        result.Spans.Add(new Span { ForegroundColor = SeatsSubtitleColor, Text = String.Format(LocalizationHelper.GetLocalizedString("Label_Flexx_SeatsFormat"), displayedAvailableSeats) });
                    }
                    else
                    {
                        result.Spans.Add(new Span { Text = LocalizationHelper.GetLocalizedString("Label_Flexx_NoSeatsAvailable"), ForegroundColor = NoSeatsLabelColor });
                    }
                }
                else
                {
                    result.Spans.Add(new Span { Text = "-" });
                }
                return result;
            }
        }

        /// <summary>
        /// A null ToStops counts as zero destinations, so both destination controls stay hidden.
        /// </summary>
        public bool HasMultipleDestinations => (ToStops?.Count ?? 0) > 1;
        public bool IsDestinationPickerVisible => !ShowDisclosureImages && HasMultipleDestinations;
        public bool IsDestinationDisclosureVisible => ShowDisclosureImages && HasMultipleDestinations;

        #region Indexed labels

        public List<string> DepartureTimeLabels
        {
            get
            {
                if (ValidTimes != null)
                {
                    // TimeSpan formatting needs lowercase hour specifiers and escaped colons; for
                    // example, a format of "HH:mm" becomes "hh\:mm".
                    return ValidTimes.Select(x => x.ToString(LocalizationHelper.GetTimeFormat().ToLower().Replace(":", @"\:"))).ToList();
                }
                else
                {
                    // A single "-" entry gives the picker something to show, and the index getter
                    // then returns 0, which points at it.
                    return new List<string>() { "-" };
                }
            }
        }

        public List<string> FromLabels
        {
            get
            {
                if ((ToStops?.Count ?? 0) > 0)
                {
                    return FromStops.Select(x => x.Address.RouteStopName).ToList();
                }
                else
                {
                    return new List<string>() { "-" };
                }
            }
        }
        public List<string> ToLabels
        {
            get
            {
                if ((ToStops?.Count ?? 0) > 0)
                {
                    return ToStops.Select(x => x.Address.RouteStopName).ToList();
                }
                else
                {
                    return new List<string>() { "-" };
                }
            }
        }

        public int SelectedFromIndex
        {
            // Returns 0 when no stop is selected or the stop is not in the list, so the picker
            // falls back to its first row.
            get {
                if (SelectedFromStop != null)
                {
                    int index = FromStops.IndexOf(SelectedFromStop);
                    if (index >= 0)
                    {
                        return index;
                    }
                }
                return 0;
            }
            set {
                // A value of -1 is ignored. A value past the end of FromStops throws. The backing
                // field is written directly, so the SelectedFromStop setter's cascade is repeated
                // here, with a passenger reset and a label notification added.
                if (FromStops != null && value >= 0 && selectedFromStop != FromStops[value])
                {
                    selectedFromStop = FromStops[value];
                    Order.Passengers = 1;
                    ReloadDestinations(notify: true);
                    ReloadAllDates(notify: true);
                    NotifyPropertyChanged("FromStationLabelString");
                }
            }
        }

        public int SelectedToIndex
        {
            get {
                if (SelectedToStop != null)
                {
                    int index = ToStops.IndexOf(SelectedToStop);
                    if (index >= 0)
                    {
                        return index;
                    }
                }
                return 0;
            }
            set {
                // The same rules apply as for the pickup index: -1 is ignored, the passenger count
                // goes back to 1, and only the dates are reloaded, because the pickup is
                // unchanged.
                if (ToStops != null && value >= 0 && selectedToStop != ToStops[value])
                {
                    selectedToStop = ToStops[value];
                    Order.Passengers = 1;
                    ReloadAllDates(notify: true);
                    NotifyPropertyChanged("ToStationLabelString");
                }
            }
        }

        public int SelectedTimeIndex
        {
            get {
                // Finds the index by looking up the time of day of SelectedDate in ValidTimes, and
                // returns 0 when there is no date or no matching time.
                if (SelectedDate != DateTime.MinValue && ValidTimes != null)
                {
                    TimeSpan timespan = SelectedDate.TimeOfDay;
                    int index = ValidTimes.IndexOf(timespan);
                    if (index >= 0)
                    {
                        return index;
                    }
                }
                return 0;
            }
            set {
                if (ValidTimes != null && SelectedDate != DateTime.MinValue && 0 <= value)
                {
                    // Keeps the selected day and swaps in the chosen time; for example, a day at
                    // 08:30 with ValidTimes [08:30, 10:00] and value 1 becomes that day at 10:00.
                    DateTime newDate = SelectedDate.Date.GetMidnight() + ValidTimes[value];
                    if (SelectedDate != newDate)
                    {
                        SelectedDate = newDate;
                        NotifyPropertyChanged("TimeOnlyLabelString");
                        Order.Passengers = 1;
                        NotifyAvailableSeats();
                    }
                }
            }
        }
        #endregion

        #region Strings for the time and date pickers
        public string DateOnlyLabelString
        {
            get
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    return SelectedDate.ToString(LocalizationHelper.GetDateFormat());
                }
                return "-";
            }
        }

        public string TimeOnlyLabelString
        {
            get
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    return SelectedDate.ToString(LocalizationHelper.GetTimeFormat());
                }
                return "-";
            }
        }

        public string FromStationLabelString
        {
            get
            {
                if (SelectedFromStop != null)
                {
                    return SelectedFromStop.Address.RouteStopName;
                }
                return "-";
            }
        }

        public string ToStationLabelString
        {
            get
            {
                if (SelectedToStop != null)
                {
                    return SelectedToStop.Address.RouteStopName;
                }
                return "-";
            }
        }
        #endregion

        #region Flexx route data building

        /// <summary>
        /// Does nothing until route data exists. An existing pickup choice is kept; otherwise the
        /// order's pickup is matched by stop name, and failing that the first stop is used. The
        /// reloads run with notify false, and one batch of notifications follows on the main thread
        /// after the callback.
        /// </summary>
        public void RebuildFlexxData(Action callback)
        {
            if (FlexxRouteData == null)
            {
                return;
            }

            FromStops = FlexxRouteData.AllFromStops.ToList();
            ToStop = FlexxRouteData.AllToStops.FirstOrDefault();

            if (selectedFromStop == null)
            {
                if (Order.PickUpPoint != null && Order.PickUpPoint.RouteStopName != null)
                {
                    string orderFromStopName = Order.PickUpPoint.RouteStopName;
                    selectedFromStop = FromStops.FirstOrDefault(s => GMRouteStop.AreStopNamesEqual(s.Address.RouteStopName, orderFromStopName));
                }
            }
            if (selectedFromStop == null)
            {
                selectedFromStop = FromStops.FirstOrDefault();
            }

            ReloadDestinations(notify: false);
            ReloadAllDates(notify: false);

            Device.BeginInvokeOnMainThread(delegate ()
            {
                if (callback != null)
                {
                    callback();
                }
                NotifyChangesManual();
            });
        }

        /// <summary>
        /// The departure time must match SelectedDate exactly, the departure stop must be the same
        /// object as SelectedFromStop, and the destination check applies only when a destination is
        /// selected. The result is null when nothing matches.
        /// </summary>
        public FlexxDeparture SelectedDeparture => FlexxRouteData?.AllDepartures?.FirstOrDefault(d => d.DepartureDate == SelectedDate && d.DepartureStop == SelectedFromStop && (SelectedToStop != null ? d.Destinations.Contains(SelectedToStop) : true));
        /// <summary>
        /// These fall back to ushort.MaxValue and 16 when no departure matches, and
        /// PassengersLabelFormattedString then shows "-" regardless.
        /// </summary>
        public ushort AvailableSeats => SelectedDeparture?.AvailableSeats ?? ushort.MaxValue;
        public ushort MaxSeats => SelectedDeparture?.MaximumSeats ?? 16;

        public void ReloadDestinations(bool notify = true)
        {
            // FlexxRouteData must already be set. The destination always resets to the first
            // reachable stop, or to null when the pickup reaches none.
            ToStops = FlexxRouteData.GetDestinationsFromStop(selectedFromStop);
            selectedToStop = ToStops.FirstOrDefault();

            if (notify)
            {
                NotifyPropertyChanged("SelectedToStop");
                NotifyPropertyChanged("SelectedToIndex");
                NotifyPropertyChanged("ToStops");
                NotifyPropertyChanged("ToStationLabelString");
                NotifyPropertyChanged("HasMultipleDestinations");
                NotifyPropertyChanged("IsDestinationDisclosureVisible");
                NotifyPropertyChanged("IsDestinationPickerVisible");
                NotifyAvailableSeats();
            }
        }

        public void ReloadTimeOptions(bool notify = true)
        {
            // Keeps the selected day, or uses the earliest departure when nothing is selected yet.
            // It then rebuilds that day's times and moves SelectedDate to the earliest of them;
            // for example, 10:00 on a day with [08:30, 10:00] becomes 08:30. If the day has no
            // departures, the time falls to TimeSpan.Zero.
            var dates = FlexxRouteData.GetValidDeparturesFromStop(SelectedFromStop, SelectedToStop).Select(d => d.DepartureDate).OrderBy(x => x).ToList();
            var selectedDate = (SelectedDate != DateTime.MinValue) ? SelectedDate : dates.FirstOrDefault();
            ValidTimes = dates.Where(d => d.Date == selectedDate.Date).Select(d => d.TimeOfDay).OrderBy(x => x).ToList();
            selectedDate = selectedDate.GetMidnight() + ValidTimes.FirstOrDefault();
            SelectedDate = selectedDate;

            if (notify)
            {
                Device.BeginInvokeOnMainThread(delegate ()
                {
                    if (AfterDateRebuildCallback != null)
                    {
                        AfterDateRebuildCallback();
                    }
                    NotifyPropertyChanged("TimeOnlyLabelString");
                    NotifyPropertyChanged("SelectedTimeIndex");
                    NotifyAvailableSeats();
                });
            }
        }

        public void ReloadAllDates(bool notify = true)
        {
            // Always jumps to the earliest valid departure. ValidDates holds distinct days, and
            // ValidTimes holds only the times on that first day. With no departures, SelectedDate
            // becomes DateTime.MinValue, so the date and time labels show "-".
            var dates = FlexxRouteData.GetValidDeparturesFromStop(SelectedFromStop, SelectedToStop).Select(d => d.DepartureDate).OrderBy(x => x).ToList();
            var selectedDate = dates.FirstOrDefault();
            ValidDates = dates.Select(x => x.GetMidnight()).Distinct().ToList();
            ValidTimes = dates.Where(d => d.Date == selectedDate.Date).Select(d => d.TimeOfDay).OrderBy(x => x).ToList();
            SelectedDate = selectedDate;

            if (notify)
            {
                // The notifications are queued to the main thread, so they run after any
                // notifications the caller raises synchronously.
                Device.BeginInvokeOnMainThread(delegate ()
                {
                    if (AfterDateRebuildCallback != null)
                    {
                        AfterDateRebuildCallback();
                    }
                    NotifyPropertyChanged("DateOnlyLabelString");
                    NotifyPropertyChanged("TimeOnlyLabelString");
                    NotifyPropertyChanged("SelectedTimeIndex");
                    NotifyAvailableSeats();
                });
            }
        }

        #endregion

        /// <summary>
        /// Loads only once: after the first fetch finishes, IsLoaded stays true even if the fetch
        /// failed. On success the data is assigned on the main thread, which triggers the rebuild,
        /// and then successCallback runs. A null result, which includes a fetch that threw, calls
        /// failureCallback on the main thread.
        /// </summary>
        public void LoadFlexxData(Action successCallback, Action failureCallback)
        {
            if (IsLoaded)
            {
                return;
            }

            if (!IsLoading)
            {
                Task.Run(async () =>
                {
                    var result = await GetFlexxData();
                    if (result != null)
                    {
                        Device.BeginInvokeOnMainThread(delegate ()
                        {
                            FlexxRouteData = result;
                            if (successCallback != null)
                            {
                                successCallback();
                            }
                        });
                    }
                    else
                    {
                        if (failureCallback != null)
                        {
                            Device.BeginInvokeOnMainThread(failureCallback);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Exceptions from the service are reported and logged, then swallowed, and the method
        /// returns null. The loading flags are updated through the main thread queue, not at once.
        /// </summary>
        private async Task<FlexxData> GetFlexxData()
        {
            // This is never called from the main thread so set value using UI thread
            Device.BeginInvokeOnMainThread(delegate ()
            {
                IsLoading = true;
            });

            FlexxData result = null;
            try
            {
                GMFlexxService service = new GMFlexxService();
                var response = await service.GetDataForRoute(Order.TripOption.Company.ID, ReferenceDate);
                result = response;
            }
            catch (Exception ex)
            {
                InsightsHelper.ReportException(ex, true);
                ErrorHelper.LogError("Flexx order error", "Unable to fetch flexx data for route {0}: {1}", Order.TripOption.Company.ID, ex);
            }

            Device.BeginInvokeOnMainThread(delegate ()
            {
                IsLoading = false;
                IsLoaded = true;
            });
            return result;
        }

        public void ConfirmFlexxData()
        {
            // The pickup and the date are written only together, when both are set, while the
            // destination is written on its own.
            if (SelectedFromStop != null)
            {
                if (SelectedDate != DateTime.MinValue)
                {
                    Order.PickUpPoint = SelectedFromStop.Address;
                    Order.Date = SelectedDate;
                }
            }

            if (SelectedToStop != null)
            {
                Order.Destination = SelectedToStop.Address;
            }
        }

        /// <summary>
        /// Adds the flexx-specific properties to the base notifications; RebuildFlexxData calls
        /// this after a full rebuild.
        /// </summary>
        public override void NotifyChangesManual()
        {
            base.NotifyChangesManual();

            NotifyPropertyChanged("DateOnlyLabelString");
            NotifyPropertyChanged("TimeOnlyLabelString");
            NotifyPropertyChanged("SelectedTimeIndex");
            NotifyPropertyChanged("SelectedFromIndex");
            NotifyPropertyChanged("SelectedToIndex");
            NotifyPropertyChanged("FromStationLabelString");
            NotifyPropertyChanged("ToStationLabelString");
            NotifyPropertyChanged("HasMultipleDestinations");
            NotifyPropertyChanged("IsDestinationDisclosureVisible");
            NotifyPropertyChanged("IsDestinationPickerVisible");
            NotifyAvailableSeats();
        }

        /// <summary>
        /// Groups the properties derived from SelectedDeparture, which change whenever the date,
        /// time or either stop changes.
        /// </summary>
        public void NotifyAvailableSeats()
        {
            NotifyPropertyChanged("AvailableSeats");
            NotifyPropertyChanged("MaxSeats");
            NotifyPropertyChanged("CanPickPassengers");
            NotifyPropertyChanged("PassengersLabelFormattedString");
        }

        /// <summary>
        /// Raises only the base class notifications, without the flexx-specific ones added by the
        /// override.
        /// </summary>
        public void NotifyBaseChanges()
        {
            base.NotifyChangesManual();
        }
    }
}
