/*
 * Backs the order confirmation page: it turns the current order into display strings and colors,
 * loads trip offers for it, and posts the booking. LoadOffers and BookOrder each start background
 * work (FetchOffers and PostBooking) and hand results to caller callbacks on the main thread.
 * Within this class the busy flags IsSaving and IsLoadingOffers are changed only inside
 * main-thread dispatches, and both feed IsBusy, so one bound indicator follows either operation.
 * Labels refresh through the order's Passengers and Date change events and through
 * NotifyChangesManual, which raises change events for most labels at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QUAVOVEL.UI;
using QUAVOVEL.Services;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using QUAVOVEL.Core;
using QUAVOVEL.Resources;

using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
    public class GMConfirmOrderViewModel : GMOrderViewModel
    {

        /// <summary>
        /// Both colors are resolved once in the constructor; the detail color comes from the parent
        /// page's resources, and the error color is looked up with no page.
        /// </summary>
        Color DetailLabelColor;
        Color ErrorLabelColor;

        /// <summary>
        /// False when the view model is built for in-car payment only; this hides the payment cell
        /// and makes PostBooking send GMPaymentType.InCar instead of Unknown.
        /// </summary>
        public bool CanSelectPaymentOptions
        {
            get; private set;
        }

        public GMConfirmOrderViewModel (bool inCarPaymentOnly, ContentPage parentPage) : base (parentPage)
        {
            DetailLabelColor = ResourceHelper.GetStaticResource<Color>("DetailsLabelColor", parentPage);
            ErrorLabelColor = ResourceHelper.GetStaticResource<Color>("DestructiveForegroundColor", null);

            // Starting as true means LoadOffers does nothing until the order is marked dirty,
            // because the skip test is !IsDirty && FinishedLoadingOffers.
            FinishedLoadingOffers = true;

            if (inCarPaymentOnly)
                CanSelectPaymentOptions = false;
            else
                CanSelectPaymentOptions = true;

            // Passenger and date changes affect the labels shown on the page
            Order.PropertyChanged += (sender, args) =>
            {
                // Only Passengers and Date are watched here, on the order that existed at
                // construction; other order edits need NotifyChangesManual to reach the labels.
                if (args.PropertyName == "Passengers")
                {
                    NotifyPropertyChanged("PassengersString");
                    NotifyPropertyChanged("PassengersLabelString");
                }
                else if (args.PropertyName == "Date")
                  NotifyPropertyChanged("AdvanceBookingLabelString");

            };
        }

        /// <summary>
        /// Returning null when payment cannot be chosen gives the page no cell identifier for the
        /// payment row.
        /// </summary>
        public string PaymentCellIdentifier
        {
            get
            {
                if (!CanSelectPaymentOptions)
                    return null;
                return "CellWithDetails";
            }
        }


        /// <summary>
        /// A campaign code needs a full route, so both points must be present and non-empty.
        /// </summary>
        public bool CanEnterCampaignCode
        {
            get
            {
                return Order.PickUpPoint != null && !Order.PickUpPoint.IsEmpty() && Order.Destination != null && !Order.Destination.IsEmpty();
            }
        }

        protected virtual bool IsFlexxOrder
        {
            get { return false; }
        }

        /// <summary>
        /// Dereferences both points and their positions without checks, so callers should test
        /// ShowRouteImage first; new Uri throws if the service returns a string that is not an
        /// absolute URI.
        /// </summary>
        public Uri GetRouteImageUri(double width, double height)
        {
            GMGeoService service = new GMGeoService();

           string url = service.GetRouteImageURL(width, height, Order.PickUpPoint.Position, Order.Destination.Position);
            
            return new Uri(url, UriKind.Absolute);
        }

        /// <summary>
        /// Indicates whether the order confirmation page is currently saving, i.e. sending the order or loading the updated offers list
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return IsSaving || IsLoadingOffers;
            }
        }

        /// <summary>
        /// Guards PostBooking with Interlocked: 0 means free, 1 means a post is running.
        /// </summary>
        bool isSaving = false;
        int isPosting = 0;
        public bool IsSaving
        {
            get { return isSaving; }
            set
            {
                if (isSaving != value)
                {
                    isSaving = value;
                    NotifyPropertyChanged("IsSaving");
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        public string ConfirmLabelString
        {
            get
            {
                // Falls back to the call label when there is no trip option or it cannot be
                // ordered directly.
                if (Order?.TripOption?.CanOrderDirectly == true)
                    return LocalizationHelper.GetLocalizedString("Label_ConfirmOrder");
                else
                    return LocalizationHelper.GetLocalizedString("Label_Call");
            }
        }

        public string DateLabelString
        {
            get
            {
                // DateTime.MinValue marks an order for now, which is what the date selection view
                // model stores for any time not in the future.
                if (Order.Date > DateTime.MinValue)
                    return Order.Date.ToString(LocalizationHelper.GetFullDateFormat());
                else
                    return LocalizationHelper.GetLocalizedString("Now");
            }
        }

        public string PickUpPointLabelString
        {
            get
            {
                // Assumes PickUpPoint is never null here; an empty pickup shows the
                // unknown-address text.
                if (Order.PickUpPoint.IsEmpty())
                    return LocalizationHelper.GetLocalizedString("Label_UnknownAddress");

                return Order.PickUpPoint.ShortDescription;
            }
        }

        public string DestinationLabelString
        {
            get
            {
                // Checks run in this order: no destination shows "None", a filled one shows its
                // short description, and an empty one shows the unknown-address text.
                if (Order.Destination == null)
                    return LocalizationHelper.GetLocalizedString("None");
                else if (!Order.Destination.IsEmpty())
                    return Order.Destination.ShortDescription;
                else
                    return LocalizationHelper.GetLocalizedString("Label_UnknownAddress");
            }
        }

        public string PickUpPointFooterLabelString
        {
            get
            {
                if (Order.PickUpPoint != null && !Order.PickUpPoint.IsEmpty())
                {
                    string longAddress = PickUpPointLabelString;
                    string city = Order.PickUpPoint.City;
                    // The city is shown only when the short description does not already end with
                    // it; for example "Main Street 5, Springfield" with city "Springfield" gives
                    // null, while city "Shelbyville" gives "Shelbyville".
                    if (!String.IsNullOrEmpty(city) && (!longAddress.EndsWith(city))) //Don't show city if contained in shortDescription
                        return city;
                }

                return null;
            }
        }


        public string DestinationFooterLabelString
        {
            get
            {
                if (Order.Destination != null && !Order.Destination.IsEmpty())
                {
                    string longAddress = DestinationLabelString;
                    string city = Order.Destination.City;
                    // Same rule as the pickup footer, applied to the destination's short
                    // description.
                    if (!String.IsNullOrEmpty(city) && (!longAddress.EndsWith(city))) //Don't show city if contained in shortDescription
                        return city;
                }

                return null;
            }
        }

        public Color DestinationLabelColor
        {
            get
            {
                // A missing destination is allowed and uses the normal color; only a destination
                // that exists but is empty is marked in the error color.
                if (Order.Destination != null && Order.Destination.IsEmpty())
                    return ErrorLabelColor;

                return DetailLabelColor;
            }
        }

        public Color PickUpPointLabelColor
        {
            get
            {
                // Unlike the destination, the pickup is assumed non-null, and an empty pickup is
                // always an error.
                if (Order.PickUpPoint.IsEmpty())
                    return ErrorLabelColor;

                return DetailLabelColor;
            }
        }

        public string PassengersString
        {
            get
            {
                // A single passenger is shown as the range "1-4" for ordinary orders; for example
                // Passengers 1 gives "1-4", 3 gives "3", and a flexx subclass shows 1 as "1".
                if (Order.Passengers == 1 && !IsFlexxOrder)
                    return "1-4";
                else
                    return Order.Passengers.ToString();
            }
        }

        public string PassengersLabelString
        {
            get
            {
                // One passenger reads as "No", since this label covers extra passengers; any other
                // count is shown as the number.
                if (Order.Passengers == 1)
                    return LocalizationHelper.GetLocalizedString("No");
                else
                    return Order.Passengers.ToString();
            }
        }

        public string AdvanceBookingLabelString
        {
            get
            {
                if (Order.Date > DateTime.MinValue)
                    return Order.Date.ToString(LocalizationHelper.GetFullDateFormat());
                else
                    return LocalizationHelper.GetLocalizedString("No");
            }
        }

        public string OrderPropertiesLabelString
        {
            get
            {
                // Each set flag among the five checked adds its localized name, joined with ", ";
                // for example Wheelchair plus ChildSeatSmall gives the two names separated by a
                // comma.
                if (Order.Properties == GMOrderProperties.None)
                    return LocalizationHelper.GetLocalizedString("None");

                List<string> propList = new List<string>();

                if (Order.Properties.HasFlag(GMOrderProperties.Wheelchair))
                    propList.Add(LocalizationHelper.GetLocalizedString("Label_Wheelchair"));
                if (Order.Properties.HasFlag(GMOrderProperties.StationWagon))
                    propList.Add(LocalizationHelper.GetLocalizedString("Label_StationWagon"));
                if (Order.Properties.HasFlag(GMOrderProperties.ChildSeatSmall))
                    propList.Add(LocalizationHelper.GetLocalizedString("Label_ChildSeatSmall"));
                if (Order.Properties.HasFlag(GMOrderProperties.ChildSeatRegular))
                    propList.Add(LocalizationHelper.GetLocalizedString("Label_ChildSeatRegular"));
                if (Order.Properties.HasFlag(GMOrderProperties.ChildSeatLarge))
                    propList.Add(LocalizationHelper.GetLocalizedString("Label_ChildSeatLarge"));

                return String.Join(", ", propList);
            }
        }

        public string MessageToCarLabel
        {
            get
            {
                // A whitespace-only message counts as no message.
                if (!string.IsNullOrWhiteSpace(Order.MessageToCar))
                    return Order.MessageToCar;
                else
                    return LocalizationHelper.GetLocalizedString("None");
            }
        }

        public string PriceDescriptionString
        {
            get
            {
                if (Order.TripOption != null && Order.TripOption.Cost != null)
                    return Order.TripOption.Cost.PriceDescriptionString;

                // This shouldn't happen under normal conditions.
                return LocalizationHelper.GetLocalizedString("Order_PriceUnknown");
            }
        }

        public string CampaignCodeString
        {
            get
            {
                // The code is inserted into the localized Format_ActiveCampaign pattern as its {0}
                // argument.
                if (!String.IsNullOrEmpty(Order.CampaignCode))
                {
                    return String.Format(LocalizationHelper.GetLocalizedString("Format_ActiveCampaign"), Order.CampaignCode);
                }
                else
                    return LocalizationHelper.GetLocalizedString("None");
            }
        }

        ImageSource mapRoute;
        public ImageSource MapRoute
        {
            get { return mapRoute; }
            set
            {
                if (mapRoute != value)
                {
                    mapRoute = value;
                    NotifyPropertyChanged("MapRoute");
                }
            }
        }

        /// <summary>
        /// Checks only that positions exist, not that the points are non-empty; this is the guard
        /// for GetRouteImageUri.
        /// </summary>
        public bool ShowRouteImage
        {
            get
            {
                return Order.PickUpPoint != null &&
                       Order.PickUpPoint.Position != null &&
                       Order.Destination != null &&
                       Order.Destination.Position != null;
            }
        }



        /// <summary>
        /// Order booking
        /// </summary>

        public void BookOrder( Action<bool> callback)
        {
            // PostBooking runs on the thread pool; a null result means the call was rejected
            // because a post was already running, and then the callback is not invoked at all.
            Task.Run(async () => 
            {
                bool? result = await PostBooking();

                if(result.HasValue && callback != null)
                 Device.BeginInvokeOnMainThread(() => callback(result.Value));

            });
        }

        /// <summary>
        /// Returns null when another post is in progress, otherwise true when the server returned
        /// an order or reference ID and false on any failure.
        /// </summary>
        async Task<bool?> PostBooking()
        {
            // IsSaving is set through the main thread, so an atomic flag also guards against two
            // calls in quick succession.
            if (IsSaving || Interlocked.CompareExchange(ref isPosting, 1, 0) != 0)
                return null;

            // Queued rather than immediate, so IsSaving can still read false right after this
            // line; the isPosting flag covers that gap.
            Device.BeginInvokeOnMainThread(() => IsSaving = true);

            bool success = false;
            GMBookingResult result = null;
            GMOrdersService service = new GMOrdersService();
            try
            {
                // Orders that can choose payment send Unknown, and in-car-only orders send InCar.
                GMPaymentType paymentType = CanSelectPaymentOptions ? GMPaymentType.Unknown : GMPaymentType.InCar;
                result = await service.PostOrder(Order, paymentType);  // asynchronously posting order
                // Either ID counts as success; a result with an error is logged, and a result with
                // neither IDs nor error fails silently.
                if (result.OrderID != null || result.ReferenceID != null)
                {
                    success = true;
                }
                else if (result.Error != null)
                {
                    GMLog.Log("Booking error: {0}", result.Error);
                }
                
            }
            catch (Exception e)
            {
                // The order and service are attached to the exception for diagnostics before
                // reporting; success stays false, so the error alert below still appears.
                Utilities.AddDiagnosticData(e, Order);
                Utilities.AddDiagnosticData(e, service);

                InsightsHelper.ReportException(e, true);
                ErrorHelper.LogError("Booking error", "Booking exception: {0}", e);
            }

            // ParentPage can be null, for example when the base constructor received null, so a
            // new unattached ContentPage is used to call DisplayAlert.
            var page = ParentPage ?? new ContentPage();
            if (!success) // error fetching 
            {
               
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string message = LocalizationHelper.GetLocalizedString("Error_TryAgain");
                    string messageFromServer = service.GetLastServerErrorMessage();
                    bool fromBackend = true;
                    if (!string.IsNullOrEmpty(messageFromServer))
                    {
                        // Because fromBackend is always true here, the server's message replaces
                        // the generic text only when the last status code was 400 Bad Request.
                        if (!fromBackend || (service.LastStatusCode == System.Net.HttpStatusCode.BadRequest))
                        {
                            message = messageFromServer;
                        }
                    }
                    
                    // Cleared before awaiting the alert, so the busy indicator is hidden while the
                    // alert is open.
                    IsSaving = false; // sets busy indicator to be invisible

                    await page.DisplayAlert(LocalizationHelper.GetLocalizedString("Error_Booking"), message, LocalizationHelper.GetLocalizedString("OK"));
                });
            }
            else //success 
            {
               
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Copies the server IDs onto the order on the main thread, alongside clearing
                    // IsSaving.
                    if (result != null)
                    {
                        Order.ReferenceID = result.ReferenceID;
                        Order.ID = result.OrderID;
                    }
                    IsSaving = false; // sets busy indicator to be invisible
                });
            }
            // Released after the main-thread work is only queued, so a new call can still be
            // rejected by IsSaving until that work has run.
            Interlocked.Exchange(ref isPosting, 0);
            return success;
        }

        /// <summary>
        /// Load offers
        /// </summary>

        public void LoadOffers(Action<List<GMTripOption>, string> callback, Action preLoadCallback)
        {
            // Skips when the order is unchanged since the last finished load, or when the base
            // class reports IsLoading; for example a new view model with IsDirty false returns
            // here, and a load runs once the order is dirty.
            if ((!Order.IsDirty && FinishedLoadingOffers) || IsLoading)
                return;

            // Runs synchronously on the calling thread before any background work starts.
            if (preLoadCallback != null) preLoadCallback();
            Task.Run(async () =>
            {
                string error = await FetchOffers();

                // Cleared whatever the outcome, including an error or an early return, so the next
                // call skips until the order is changed again.
                Order.IsDirty = false; 
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (callback != null)
                    {
                        // The callback never receives null; a failed load yields an empty list
                        // together with the error text.
                        callback(AvailableOptions ?? new List<GMTripOption>(), error);
                    }
                });
            });
               
        }


        bool isLoadingOffers = false;
        public bool IsLoadingOffers
        {
            get { return isLoadingOffers; }
            set
            {
                if (isLoadingOffers != value)
                {
                    isLoadingOffers = value;
                    NotifyPropertyChanged("IsLoadingOffers");
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// Set true in the constructor and after every fetch, and never set back to false in this
        /// class, so IsDirty alone decides whether LoadOffers reloads.
        /// </summary>
        bool FinishedLoadingOffers;

        public List<GMTripOption> AvailableOptions
        {
            get;
            private set;
        }

        // Returns an error message or nil when successful
        async Task<string> FetchOffers()
        {
            // An overlapping call returns null, which the caller cannot tell apart from success.
            if (IsLoadingOffers)
                return null;
            
            Device.BeginInvokeOnMainThread(() => IsLoadingOffers = true);

            string error = null;
            try
            {
                GMCompaniesService service = new GMCompaniesService();

                // The offers view will show options org a time in the past, so we sanitize it here
                DateTime date = Order.Date > DateTime.Now ? Order.Date : DateTime.Now;
                    
                // With no pickup point or position, no request is made; with no destination,
                // offers are queried by pickup coordinates without the campaign code, and
                // otherwise by the full route including the campaign code.
                if (Order.PickUpPoint == null || Order.PickUpPoint.Position == null)
                {
                    if (Order.PickUpPoint == null) { error = "pick up point is null"; }
                    else { error = "pick up point has a null position value"; }
                    AvailableOptions = null;
                }
                else if (Order.Destination == null)
                    AvailableOptions = await service.GetOptionsInArea(Order.PickUpPoint.Position.Latitude,
                                                                      Order.PickUpPoint.Position.Longitude,
                                                                      date, Order.Passengers, Order.Properties);
                else
                    AvailableOptions = await service.GetOptions(Order.PickUpPoint, Order.Destination,
                                                                date,
                                                                Order.Passengers, Order.Properties,
                                                                Order.CampaignCode);
            }
            catch (Exception e)
            {
                // Exceptions are reported and shown here and not rethrown, so the checks below
                // still run and set an error text.
                ReportAndShowError(e, LocalizationHelper.GetLocalizedString("Error_GetCompanies"), null, true);
            }

            // For flexx orders, we want to store the order properties inside the trip option, 
            // as those are the only properties that are fixed at that time, and the ones associated 
            // with the system accept
            if (AvailableOptions != null)
            {
                // An empty list is still returned as AvailableOptions, but the error text is set.
                if (AvailableOptions.Count == 0)
                {
                    error = "receiver 0 available options";
                }
                // Every option gets the order's current properties as they were at fetch time.
                foreach (var opt in AvailableOptions)
                    opt.OrderProperties = Order.Properties;
            }
            else
            {
                error = "received null avaliable options";
            }

            // Both flags change together on the main thread after the error text is settled.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoadingOffers = false;
                FinishedLoadingOffers = true;
            });
            return error;
        }

        /// <summary>
        /// Raises change events for the listed order-derived labels after the base class's own
        /// notifications; the address labels, colors and footers are not included in this list.
        /// </summary>
        public override void NotifyChangesManual()
        {
 	       base.NotifyChangesManual();
           
           // Trigger the changes
           NotifyPropertyChanged("DateLabelString");
           NotifyPropertyChanged("PassengersString");
           NotifyPropertyChanged("OrderPropertiesLabelString");
           NotifyPropertyChanged("MessageToCarLabel");
           NotifyPropertyChanged("PriceDescriptionString");
           NotifyPropertyChanged("CampaignCodeString");
           NotifyPropertyChanged("ConfirmLabelString");
           NotifyPropertyChanged("PaymentCellIdentifier");
           NotifyPropertyChanged("AdvanceBookingLabelString");
           NotifyPropertyChanged("PassengersLabelString");

        }


    }


} // end of namespace QUAVOVEL.ViewModels
