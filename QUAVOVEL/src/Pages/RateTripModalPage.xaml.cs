/*
 * Modal dialog that lets the user rate a trip or skip rating it. On appearance it loads the trip
 * summary unless the view model already holds one, then fades the summary in; if loading fails it
 * shows an error and closes. Submit and skip both set the busy state, turn off back-button
 * dismissal and pass the same pair of callbacks to the view model. On success the dialog shows a
 * success icon, waits, raises Processed and closes. Failures are counted against FailLimit: the
 * first allows a retry and the second closes the dialog. On platforms other than iOS, the send
 * toolbar item is present only while a rating above zero is chosen.
 */
using System;
using System.Threading.Tasks;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class RateTripModalPage : GMModalDialogPage
    {
        /// <summary>
        /// Failed Rate or SkipRating requests in this dialog instance, compared against FailLimit
        /// in RateFailureCallback.
        /// </summary>
        private byte FailedAttempts;
        private const byte FailLimit = 2;

        /// <summary>
        /// Raised only on the success path, right before the dialog closes; neither failure path
        /// that closes the dialog raises it.
        /// </summary>
        public event EventHandler Processed;

        private GMTripRatingViewModel ViewModel
        {
            get
            {
                return BindingContext as GMTripRatingViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }

        public override GMModalTransitionType PresentTransitionType
        {
            get
            {
                return GMModalTransitionType.ScaleAndBounce;
            }
        }

        public override bool NeedsLightStatusBar
        {
            get
            {
                return true;
            }
        }

        public RateTripModalPage(GMRateTripUserAction data)
        {
            InitializeComponent();
            FailedAttempts = 0;

            ReferenceView.ParentLevelOffset = 2;

            ViewModel = new GMTripRatingViewModel(data);

            // iOS removes every toolbar item, while other platforms remove only SendItem, which
            // OnRatingChanged adds back once a rating is chosen.
            if (Device.OS == TargetPlatform.iOS)
            {
                ToolbarItems.Clear();
            }
            else
            {
                ToolbarItems.Remove(SendItem);
            }

            CanDismissWithBackButton = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // If a summary is already present, for example when the dialog reappears, the load is
            // skipped and the success path runs at once.
            if (ViewModel.Summary == null)
            {
                IsBusy = true;
                ViewModel.LoadDetails(LoadSuccess, LoadFailure);
            }
            else
            {
                LoadSuccess();
            }
        }

        private void OnCancelClicked(object sender, EventArgs args)
        {
            IsBusy = true;
            // Only Android also sets the view model's IsLoading, but both callbacks reset it on
            // every platform.
            if (Device.OS == TargetPlatform.Android)
            {
                ViewModel.IsLoading = true;
            }
            // Turned off so a back press during the request cannot send a skip request as well;
            // only the first failure turns it back on.
            CanDismissWithBackButton = false;
            ViewModel.SkipRating(RateSuccessCallback, RateFailureCallback);
        }

        private void OnSubmitClicked(object sender, EventArgs args)
        {
            IsBusy = true;
            if (Device.OS == TargetPlatform.Android)
            {
                ViewModel.IsLoading = true;
            }
            CanDismissWithBackButton = false;
            ViewModel.Rate(RateSuccessCallback, RateFailureCallback);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CanDismissWithBackButton)
            {
                OnCancelClicked(this, new EventArgs());
            }

            // The constant is returned in every case, so a back press never goes through base
            // navigation and, when allowed, works as a skip.
            return Constants.PreventBackButtonActionValue;
        }

        private void OnRatingChanged(object sender, ValueChangedEventArgs args)
        {
            // A rating of 0 counts as none chosen, so sending stays off until the user picks a
            // value.
            ViewModel.CanSend = (ViewModel.Rating > 0);

            if (Device.OS != TargetPlatform.iOS)
            {
                if (ViewModel.CanSend)
                {
                    // Both Contains checks keep repeated rating changes from adding SendItem twice
                    // or removing it when it is absent.
                    if (!ToolbarItems.Contains(SendItem))
                    {
                        ToolbarItems.Add(SendItem);
                    }
                }
                else
                {
                    if (ToolbarItems.Contains(SendItem))
                    {
                        ToolbarItems.Remove(SendItem);
                    }
                }
            }
        }

        private void LoadSuccess()
        {
            IsBusy = false;

            // Once the summary is fully visible, a later appearance does not replay the fade.
            if (OrderSummaryContainer.Opacity == 1)
            {
                return;
            }
            else
            {
                this.Animate("fadeInDetails", o => OrderSummaryContainer.Opacity = o, 0, 1, length: 250);
            }
        }

        private async void LoadFailure()
        {
            IsBusy = false;

            // Waits 350 ms before the error alert; after OK, the dialog is closed 450 ms later.
            await Task.Delay(350);
            await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), string.Empty, LocalizationHelper.GetLocalizedString("OK"));

            PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(450), async () => await DismissDialogAsync(), true);
        }

        private async void RateSuccessCallback()
        {
            IsBusy = false;
            ViewModel.IsLoading = false;

            SuccessIcon.Opacity = 1;
            if (Device.OS == TargetPlatform.Android) SuccessIconAndroid.Opacity = 1;
            SendButton.IsVisible = false;

            // The success icon stays on screen for 750 ms before Processed is raised and the
            // dialog closes.
            await Task.Delay(750);

            if (Processed != null)
            {
                Processed(this, new EventArgs());
            }

            await DismissDialogAsync();
        }

        private async void RateFailureCallback()
        {
            IsBusy = false;
            ViewModel.IsLoading = false;

            // With FailLimit 2, the first failure makes the count 1, which is under 2, so the user
            // may retry and back dismissal is turned on again; the second makes it 2, so the
            // dialog closes without raising Processed.
            ++FailedAttempts;

            if (FailedAttempts < FailLimit)
            {
                await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
                CanDismissWithBackButton = true;
            }
            else
            {
                await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), string.Empty, LocalizationHelper.GetLocalizedString("OK"));
                PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(450), async () => await DismissDialogAsync(), true);
            }
        }
    }
}
