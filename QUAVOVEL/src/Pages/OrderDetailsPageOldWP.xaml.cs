/*
 * Shows one order's details and lets the user cancel the order or call the company. Each time the
 * page appears it sets IsBusy and asks the view model to load details, and LoadSuccessCallback
 * then rebuilds the toolbar and fades the details in. Cancelling goes through a yes/no alert and
 * then the view model's CancelOrder, which reports back through CancelationCallback. That callback
 * handles success once, and for either error result it offers to call the company when a phone
 * number exists. IsBusy is the shared state tying this together: it is set during loading and
 * cancelling, and while set it blocks the back button.
 */
using System;
using System.Threading.Tasks;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Models;
using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{

    public partial class OrderDetailsPageOldWP : GMResultPage
    {
        /// <summary>
        /// Called with the order's ID once the user has dismissed the success alert; when null,
        /// nothing runs.
        /// </summary>
        public Action<string> PostCancelAction { get; set; }

        /// <summary>
        /// Makes the success branch run at most once per page instance, so a repeated success
        /// result shows no second alert and calls PostCancelAction only once.
        /// </summary>
        private bool wasCancelationAlertShown;
        private ViewCell FromCell;
        private ViewCell ToCell;
        private ViewCell CancelOrderCell;
        private ActivityIndicator ActionIndicator;
        private Button CancelOrderButton;
        private Image SuccessIcon;
        private bool DoNotPop;


        /// <summary>
        /// Typed view of BindingContext; yields null if the binding context holds any other type.
        /// </summary>
        private GMOrderDetailsViewModelOld ViewModel
        {
            get
            {
                return BindingContext as GMOrderDetailsViewModelOld;
            }
            set
            {
                BindingContext = value;
            }
        }

        public OrderDetailsPageOldWP(GMOrder order)
        {
            InitializeComponent();
            ViewModel = new GMOrderDetailsViewModelOld(order);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Details reload on every appearance, including a return from another page, so the
            // toolbar and order state are rebuilt each time; IsBusy stays set until a callback
            // clears it.
            IsBusy = true;
            ViewModel.LoadDetails(LoadSuccessCallback, LoadFailureCallback);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.OS == TargetPlatform.iOS)
            {
                DoNotPop = true;
            }
        }

        private void LoadSuccessCallback()
        {
            IsBusy = false;
            // Clearing first keeps repeated loads from stacking duplicate cancel and call items.
            ToolbarItems.Clear();

            if (ViewModel.Order.CanCancel)
            {
                // Only Windows Phone gets an icon file here; on other platforms the icon is null
                // and the item shows just its localized label.
                var iconSource = (Device.OS == TargetPlatform.WinPhone) ? ResourceHelper.GetStaticResource<FileImageSource>("CancelToolbarIconSource").File : null;
                var cancelItem = new ToolbarItem(LocalizationHelper.GetLocalizedString("Label_CancelOrder"), iconSource, () => { CancelOrderClicked(this, new EventArgs()); }, ToolbarItemOrder.Primary);
                ToolbarItems.Add(cancelItem);
            }

            // This icon is fetched as a string with the page passed as the lookup scope, while the
            // cancel icon takes the File of a FileImageSource.
            var callIcon = (Device.OS == TargetPlatform.WinPhone) ? ResourceHelper.GetStaticResource<string>("CallItemIconSource", this) : null;
            var callItem = new ToolbarItem(LocalizationHelper.GetLocalizedString("Label_Call"), callIcon, () => { CallCompanyClicked(this, new EventArgs()); }, ToolbarItemOrder.Primary);
            ToolbarItems.Add(callItem);

            // The fade runs only while the container is fully transparent, so the first load
            // animates opacity from 0 to 1 over 250 ms and later reloads leave it as it is.
            if (DetailsContainer.Opacity == 0)
            {
                this.Animate("fadeInDetails", o => DetailsContainer.Opacity = o, 0, 1, length: 250);
            }
        }

        private void LoadFailureCallback()
        {
            IsBusy = false;
        }

        private async void CancelOrderClicked(object sender, EventArgs args)
        {
            var confirm = await DisplayAlert(LocalizationHelper.GetLocalizedString("Order_ConfirmCancel"), string.Empty,
                                    LocalizationHelper.GetLocalizedString("Yes"), LocalizationHelper.GetLocalizedString("No"));

            if (confirm)
            {
                // Stays busy until CancelationCallback clears IsBusy, so the back button is
                // blocked while the request is running.
                IsBusy = true;
                ViewModel.CancelOrder(CancelationCallback);
            }
        }

        private void CallCompanyClicked(object sender, EventArgs args)
        {
            PlatformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name);
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsBusy)
            {
                // While busy, the page returns this shared constant instead of deferring to the
                // base handler, so a back press during loading or cancelling does not go through
                // normal navigation.
                return Constants.PreventBackButtonActionValue;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private async void CancelationCallback(OrderCancelResult result)
        {
            if (ActionIndicator != null)
            {
                ActionIndicator.IsRunning = false;
                ActionIndicator.IsVisible = false;
            }

            // Any result other than the three handled below makes the callback end after hiding
            // the indicator, leaving IsBusy as it was.
            if (result == OrderCancelResult.Success)
            {
                if (wasCancelationAlertShown)
                {
                    return;
                }

                wasCancelationAlertShown = true;
                await DisplayAlert("", LocalizationHelper.GetLocalizedString("Order_Canceled"), LocalizationHelper.GetLocalizedString("OK"));

                if (PostCancelAction != null)
                {
                    PostCancelAction(ViewModel.Order.ID);
                }

                // IsBusy is cleared only after this extra 750 ms pause, which follows the alert
                // and PostCancelAction, so the back button stays blocked through it.
                await Task.Delay(750);

                IsBusy = false;
            }
            else if (result == OrderCancelResult.TooCloseToPickupTime)
            {
                IsBusy = false;

                // Copied to a local so the delayed lambda below uses this same helper instance.
                var platformHelper = PlatformHelper;
                var errorTitle = LocalizationHelper.GetLocalizedString("Error_CancelOrder");
                // The localized format receives the company name as its first argument.
                var errorMessage = string.Format(LocalizationHelper.GetLocalizedString("Error_TooCloseToPickupTime_Format"), ViewModel.Company.Name);
                var cancelLabel = LocalizationHelper.GetLocalizedString("OK");

                // The call option is offered only when the company has a non-empty phone number;
                // otherwise the user gets a plain alert with just the OK button.
                if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
                {
                    var otherLabel = string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
                    // True means the accept button, the call label, was chosen.
                    var callCompany = await DisplayAlert(errorTitle, errorMessage, otherLabel, cancelLabel);

                    if (callCompany)
                    {
                        // The call is started 450 ms later through InvokeAfter rather than
                        // directly from inside the alert's completion.
                        platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(450), 
                            () => platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name), true);
                    }
                }
                else
                {
                    await DisplayAlert(errorTitle, errorMessage, cancelLabel);
                }
            }
            else if (result == OrderCancelResult.OtherError)
            {
                IsBusy = false;

                var platformHelper = PlatformHelper;
                var errorTitle = LocalizationHelper.GetLocalizedString("Error_CancelOrder");
                var cancelLabel = LocalizationHelper.GetLocalizedString("OK");

                if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
                {
                    var otherLabel = string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
                    // This alert has a title but no message body.
                    var callCompany = await DisplayAlert(errorTitle, null, otherLabel, cancelLabel);

                    if (callCompany)
                    {
                        // Same deferred call as above, with a 300 ms delay here.
                        platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), 
                            () => platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name), true);
                    }
                }
                else
                {
                    IsBusy = false;
                    await DisplayAlert(errorTitle, null, cancelLabel);
                }
            }
        }
    }
}
