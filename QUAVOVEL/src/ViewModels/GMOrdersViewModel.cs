/*
 * Loads the user's order history on a background task, keeps it newest first in Orders, and
 * rebuilds OrdersGrouped, a collection of groups keyed by each order's GroupingIndex. Cancel and
 * remove requests also run on background tasks and report back through callbacks on the main
 * thread. Local edits through MarkOrderAsCanceled and RemoveOrder rebuild the groups and pass the
 * order count to the optional callback given to the constructor. IsLoading acts as a shared busy
 * flag: while it is set, further loads, cancels and removes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Xamarin.Forms;

using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;

namespace QUAVOVEL.ViewModels
{
    public class GMOrdersViewModel : GMBaseViewModel
    {
        #region Private fields

        private bool isReloading;
        private bool isDeleting;

        /// <summary>
        /// Receives Orders.Count after each MarkOrderAsCanceled or RemoveOrder call, and may be
        /// null.
        /// </summary>
        private Action<int> OrdersNumberChangeCallback;

        #endregion

        #region Public fields

        public List<GMOrder> Orders { get; private set; }
        public ObservableCollection<OrderHistoryGrouping> OrdersGrouped { get; private set; }

        #endregion

        #region Public variables 

        public bool IsReloading
        {
            get { return isReloading; }
            set
            {
                if (isReloading != value)
                {
                    isReloading = value;
                    NotifyPropertyChanged(nameof(IsReloading));
                }
            }
        }

        public bool IsDeleting
        {
            get { return isDeleting; }
            set
            {
                if (isDeleting != value)
                {
                    isDeleting = value;
                    NotifyPropertyChanged(nameof(IsDeleting));
                }
            }
        }

        public bool IsEmpty
        {
            // True only while IsLoaded is set. A freshly built view model has an empty list but
            // IsLoaded false, so IsEmpty stays false until data has arrived.
            get { return (Orders == null || Orders.Count == 0) && IsLoaded; }
        }

        #endregion

        #region Constructors

        public GMOrdersViewModel(ContentPage parentPage, Action<int> ordersNumberChangeCallback = null)
            : base(parentPage)
        {
            Orders = new List<GMOrder>();
            OrdersGrouped = new ObservableCollection<OrderHistoryGrouping>();

            OrdersNumberChangeCallback = ordersNumberChangeCallback;
        }

        #endregion

        //// <summary>
        //// Marks an order as being canceled
        //// </summary>
        //// <param name="orderID">Order ID</param>
        public void MarkOrderAsCanceled(string orderID)
        {
            // An unknown ID leaves the list untouched, but the count callback below still runs.
            var order = Orders.FirstOrDefault(o => o.ID == orderID);
            if (order != null)
            {
                order.Status = GMOrderStatus.Canceled;
                // The order stays in Orders, so the count passed to the callback does not change.
                // The groups are rebuilt from the changed order.
                order.CanCancel = false;

                UpdateGroups();
                NotifyPropertyChanged(nameof(OrdersGrouped));
            }

            if (OrdersNumberChangeCallback != null)
                OrdersNumberChangeCallback(Orders.Count);
        }

        //// <summary>
        //// Removes an order from the user's orders
        //// </summary>
        //// <param name="orderID">Order ID</param>
        public void RemoveOrder(string orderID)
        {
            var order = Orders.FirstOrDefault(o => o.ID == orderID);
            if (order != null)
            {
                Orders.Remove(order);

                UpdateGroups();
                NotifyPropertyChanged(nameof(OrdersGrouped));
            }

            if (OrdersNumberChangeCallback != null)
                OrdersNumberChangeCallback(Orders.Count);
        }


        //// <summary>
        //// Something changed about the orders, need to change the groupings
        //// </summary>
        public void UpdateGroups()
        {
            IEnumerable<OrderHistoryGrouping> groupings = Orders
                .GroupBy(o => o.GroupingIndex)
                .Select(g => new OrderHistoryGrouping(g.Key, g));

            // Groups are ordered by key value, while OrderHistoryGrouping sorts the orders inside
            // each group by date, newest first.
            groupings = groupings.OrderBy(g => g.Key);

            // A new collection replaces the old one instead of being filled in place, so no
            // collection-change events fire. Callers must raise a change notice for OrdersGrouped,
            // as MarkOrderAsCanceled, RemoveOrder and NotifyChangesManual do.
            OrdersGrouped = new ObservableCollection<OrderHistoryGrouping>(groupings);
        }

        #region Data methods

        /// <summary>
        /// Returns at once if a load or reload is already running, so overlapping calls are dropped
        /// without either callback being called. Passing initialLoad as false marks the call as a
        /// reload through IsReloading.
        /// </summary>
        public void LoadOrders(bool initialLoad, Action successCallback, Action failureCallback)
        {
            if (IsLoading)
                return;

            if (IsReloading)
                return;

            this.IsLoading = true;

            if (!initialLoad)
                IsReloading = true;

            Task.Run(async () =>
            {
                var result = await Load();

                if (result != null)
                {
                    // Sorting and regrouping run on the background task; only the change notices
                    // and the callbacks are posted to the main thread.
                    Orders = result.OrderByDescending(o => o.Date).ToList();
                    UpdateGroups();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        NotifyChangesManual();

                        if (successCallback != null)
                            successCallback();
                    });
                }
                else if (failureCallback != null)
                {
                    // A failed load leaves the previous Orders and groups in place.
                    Device.BeginInvokeOnMainThread(failureCallback);
                }
            });
        }

        async Task<List<GMOrder>> Load()
        {
            Device.BeginInvokeOnMainThread(() => IsLoading = true);

            // result stays null when the service call throws, which LoadOrders treats as a
            // failure.
            List<GMOrder> result = null;
            try
            {
                var service = new GMOrdersService();
                result = await service.GetOrderHistory();
            }
            catch (Exception ex)
            {
                InsightsHelper.ReportException(ex);

                ErrorHelper.LogError("Orders list error", "Unable to load orders: {0}", ex);
            }

            // The busy flags are reset on the main thread whether or not loading worked, but
            // IsLoaded turns true only on success.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (result != null)
                    IsLoaded = true;

                IsLoading = false;
                IsReloading = false;
            });

            return result;
        }

        /// <summary>
        /// Adds notices for the two values that depend on Orders, because they change without
        /// raising notices of their own.
        /// </summary>
        public override void NotifyChangesManual()
        {
            base.NotifyChangesManual();

            NotifyPropertyChanged(nameof(IsEmpty));
            NotifyPropertyChanged(nameof(OrdersGrouped));
        }

        /// <summary>
        /// Shares the IsLoading guard with LoadOrders, so a cancel is ignored while a load runs,
        /// and the reverse. The local Orders list is not changed here; successCallback receives the
        /// same orderID that was passed in.
        /// </summary>
        public void BeginCancelOrder(string orderID, Action<string> successCallback, Action failureCallback)
        {
            if (IsLoading)
                return;

            this.IsLoading = true;

            Task.Run(async () =>
            {
                var success = await CancelOrderAsync(orderID);

                Device.BeginInvokeOnMainThread(() =>
                    {
                        // IsLoading is cleared before either callback runs, so a callback may
                        // start another request.
                        IsLoading = false;

                        if (success)
                        {
                            if (successCallback != null)
                                successCallback(orderID);
                        }
                        else
                        {
                            if (failureCallback != null)
                                failureCallback();
                        }
                    });
            });
        }

        /// <summary>
        /// Same flow as BeginCancelOrder, but it removes the order from the history, and Orders is
        /// not changed here either.
        /// </summary>
        public void BeginRemoveOrder(string orderID, Action<string> successCallback, Action failureCallback)
        {
            if (IsLoading)
                return;

            this.IsLoading = true;

            Task.Run(async () =>
            {
                var success = await RemoveOrderAsync(orderID);

                Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;

                        if (success)
                        {
                            if (successCallback != null)
                                successCallback(orderID);
                        }
                        else
                        {
                            if (failureCallback != null)
                                failureCallback();
                        }
                    });
            });
        }

        private async Task<bool> CancelOrderAsync(string orderID)
        {
            bool success = false;

                GMOrdersService service = new GMOrdersService();
                // Any exception is logged with the order ID attached and reported, then turned
                // into a false result instead of being rethrown.
                try
                {
                    await service.DeleteOrder(orderID);

                    success = true;
                }
                catch (Exception ex)
                {
                    GMLog.Log("Unable to cancel order {0}: {1}", orderID, ex);
                    Utilities.AddDiagnosticData(ex, string.Format("order ID = {0}", orderID));
                    InsightsHelper.ReportException(ex, false);
                }

            return success;
        }

        private async Task<bool> RemoveOrderAsync(string orderID)
        {
            bool success = false;

                GMOrdersService service = new GMOrdersService();
                try
                {
                    // Failures are handled the same way as in CancelOrderAsync.
                    await service.RemoveOrderFromHistory(orderID);

                    success = true;
                }
                catch (Exception ex)
                {
                    GMLog.Log("Unable to remove order {0} from history: {1}", orderID, ex);
                    Utilities.AddDiagnosticData(ex, string.Format("orderID = {0}", orderID));
                    InsightsHelper.ReportException(ex, false);
                }

            return success;
        }

        #endregion

        #region Classes

        /// <summary>
        /// Groups orders under an OrderGroup key for the history list and provides localized header
        /// text.
        /// </summary>
        public class OrderHistoryGrouping : Grouping<OrderGroup, GMOrder>
        {
            #region Public properties

            public override string KeyLabel
            {
                get
                {
                    // Keys outside the five named values get an empty label.
                    switch (this.Key)
                    {
                        case OrderGroup.PendingApproval:
                            return LocalizationHelper.GetLocalizedString("Order_PendingApproval");

                        case OrderGroup.Upcoming:
                            return LocalizationHelper.GetLocalizedString("Order_Upcoming");

                        case OrderGroup.Finished:
                            return LocalizationHelper.GetLocalizedString("Order_Finished");

                        case OrderGroup.Canceled:
                            return LocalizationHelper.GetLocalizedString("Order_Status_Canceled");

                        case OrderGroup.NoShow:
                            return LocalizationHelper.GetLocalizedString("Order_Status_NoShow");

                        default:
                            return string.Empty;
                    }
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Orders within a group are sorted by Date, newest first, before they are handed to
            /// the base class.
            /// </summary>
            public OrderHistoryGrouping(OrderGroup key, IEnumerable<GMOrder> orders)
                : base(key, orders.OrderByDescending(o => o.Date))
            {
            } 

            #endregion
        }

        #endregion
    }
}
