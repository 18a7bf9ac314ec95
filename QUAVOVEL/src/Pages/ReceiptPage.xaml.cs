/*
 * Shows the receipt for one order, loading it on appearance if it is not already loaded, and lets
 * the user call the company or email the receipt. While the page is visible it listens for
 * receipt-sent, order-canceled and booking-reference notifications, and it removes every
 * subscription when it disappears. Emailing hides the send button, then either shows a success
 * icon or brings the button back with an alert. IsBusy is raised before each request and cleared
 * in its callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static QUAVOVEL.Core.App;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.UI;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages
{
    public partial class ReceiptPageWP : GMResultPage, IGMNotificationSubscriber
    {
        /// <summary>
        /// Returned as SubscriberName; it comes from the ReceiptPage type, so every instance
        /// reports the same name.
        /// </summary>
        private static readonly string SubscriberKey = typeof(ReceiptPage).ToString();

        /// <summary>
        /// Per-page flag so that the cancellation alert and the pop run once, even if OrderCanceled
        /// arrives several times.
        /// </summary>
        bool wasCancelationAlertShown;

        QUAVOVEL.ViewModels.GMReceiptViewModel ViewModel
        {
            get { return BindingContext as QUAVOVEL.ViewModels.GMReceiptViewModel; }
            set { this.BindingContext = value; }
        }

        [Obsolete("Do not use - for linker only")]
        public ReceiptPageWP() {}

        public ReceiptPageWP(GMOrder order, bool standalone = false)
        {
            this.InitializeComponent();
            // The view model is built from the given order and is handed this page.
            this.ViewModel = new GMReceiptViewModel(order, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscriptions are added on each appearance and removed in OnDisappearing, so the two
            // calls stay paired.
            this.SetUpSubscriptions();

            // If the receipt is not loaded yet, load it.
            if (!this.ViewModel.IsLoaded)
            {
                this.IsBusy = true;
                this.ViewModel.LoadReceipt(
                    this.LoadSuccessCallback,
                    this.LoadFailureCallback
                );
            }
        }

        void LoadSuccessCallback()
        {
            this.IsBusy = false;
        }

        async void LoadFailureCallback()
        {
            this.IsBusy = false;

            await DisplayAlert(LocalizationHelper.GetLocalizedString(
                "Error_GetReceipt"),
                LocalizationHelper.GetLocalizedString("Error_TryAgain"),
                LocalizationHelper.GetLocalizedString("OK")
            );
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // UnsubscribeAll keeps notification handlers from acting on a page that is no longer
            // on screen.
            this.TearDownSubscriptions();
        }

        async void OnDoneClicked(object sender, EventArgs args)
        {
            await this.Navigation.PopAsync();
        }

        void CallCompanyClicked(object sender, EventArgs args)
        {
            PlatformHelper.CallCompany(this.ViewModel.Receipt.CompanyPhone, this.ViewModel.Receipt.CompanyName);
        }

        async void EmailReceiptClicked(object sender, EventArgs args)
        {
            // A user with a null or empty email gets an alert, and no send request is made.
            if (String.IsNullOrEmpty(CurrentUser.Email))
            {
                await this.DisplayAlert(
                    LocalizationHelper.GetLocalizedString("Error_NoEmail_Title"),
                    LocalizationHelper.GetLocalizedString("Error_NoEmail_Message"),
                    LocalizationHelper.GetLocalizedString("OK")
                );
                return;
            }

            this.IsBusy = true;
            // Opacity 0 hides the button but keeps its layout space, so the success icon can
            // appear without the layout shifting.
            this.EmailReceiptButton.Opacity = 0.0;

            this.ViewModel.SendReceipt(this.EmailSendCallback);
        }

        async void EmailSendCallback(bool success)
        {
            this.IsBusy = false;

            // On true the button stays hidden and the success icon appears; on false the button
            // comes back so the user can retry.
            if (success)
            {
                // Show the success icon.
                this.SuccessIcon.Opacity = 1.0;
            }
            else
            {
                // Show the button again so they can retry.
                this.EmailReceiptButton.Opacity = 1.0;

                await this.DisplayAlert(
                    LocalizationHelper.GetLocalizedString("Error_SendReceipt"),
                    LocalizationHelper.GetLocalizedString("Error_TryAgain"),
                    LocalizationHelper.GetLocalizedString("OK")
                );
            }
        }

        #region IGMNotificationSubscriber implementation

        public String SubscriberName { get { return SubscriberKey; } }

        public void SetUpSubscriptions()
        {
            // Each Subscribe ties a handler to a message name with this page as the subscriber,
            // which is what UnsubscribeAll(this) later matches.
            NotificationManager.Subscribe<GMNotification>(
                this,
                "ReceiptSent",
                async notification => await QUAVOVEL.Core.App.GetAlertMessage(
                    LocalizationHelper.GetLocalizedString("Order_ReceiptSent"), 
                    LocalizationHelper.GetLocalizedString("OK"), null, null, null)
            );

            NotificationManager.Subscribe<GMNotification>(
                this,
                "OrderCanceled",
                async notification =>
                {
                    // The second and any later cancellation notices return here without showing
                    // another alert or popping again.
                    if (this.wasCancelationAlertShown)
                    {
                        return;
                    }

                    this.wasCancelationAlertShown = true;
                    await QUAVOVEL.Core.App.GetAlertMessage(
                        LocalizationHelper.GetLocalizedString("Order_Canceled"), 
                        LocalizationHelper.GetLocalizedString("OK"), null, null, null
                    );
                    // After the alert is dismissed, the page pops itself off the stack because the
                    // order was canceled.
                    await this.Navigation.PopAsync();
                }
            );

            // Listen for a reference number coming in.
            NotificationManager.Subscribe<GMNotification>(
                    this,
                "BookingRefReceived",
                notification =>
                {
                    // UserInfo must be a (order id, reference number) tuple; any other type fails
                    // the as-cast and the notification is ignored.
                    var userInfo = notification.UserInfo as Tuple<string, string>;
                    if (userInfo != null)
                    {
                        var orderId = userInfo.Item1;
                        var referenceNumber = userInfo.Item2;

                        // A reference number is applied only when its order id matches this
                        // receipt's order, so references for other orders are dropped.
                        if (this.ViewModel.Receipt.OrderID == orderId)
                        {
                            // The assignment is posted to the main thread, so the bound reference
                            // updates there whatever thread delivered the notification.
                            Device.BeginInvokeOnMainThread(() => this.ViewModel.ReferenceID = referenceNumber);
                        }
                    }
                }
            );
        }

        public void TearDownSubscriptions()
        {
            NotificationManager.UnsubscribeAll(this);
        }

        #endregion
    }
}
