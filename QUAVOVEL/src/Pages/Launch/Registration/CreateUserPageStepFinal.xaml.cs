/*
 * Final registration step, bound to a GMCreateAccountViewModel that holds the email and name
 * inputs. Creating the account unfocuses the inputs, hides the register button, and calls
 * BeginCreateAccount. On success, the callback saves App.CurrentUser and shows the loading page.
 * On failure, it restores the button and busy state and shows an error toast. Cancel asks for
 * confirmation before it clears the entered data and returns to the root.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Pages.Launch.Registration
{
    public partial class CreateUserPageStepFinal : ContentPage
    {
        GMCreateAccountViewModel ViewModel
        {
            get { return BindingContext as GMCreateAccountViewModel; }
            set { BindingContext = value; }
        }

        public CreateUserPageStepFinal(GMCreateAccountViewModel viewModel)
        {
			InitializeComponent();

            ViewModel = viewModel;

            // A loading flag left set by an earlier step is cleared when the page is built.
            ViewModel.IsLoading = false;

			NavigationPage.SetHasNavigationBar(this, false);
        }

		async void CancelClicked(System.Object sender, System.EventArgs args)
		{
			bool response = await DisplayAlert(LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Title"), LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Message"), LocalizationHelper.GetLocalizedString ("Yes"), LocalizationHelper.GetLocalizedString ("No"));

			if (response) {
                // The input data is cleared only when the user confirms; answering No leaves
                // everything as entered.
                ViewModel.ClearUserInputData();

				await this.NavigateToRootAsync (true);
            }
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");

			// At most one input is unfocused, and the email input is checked first.
			if (EmailInput.IsFocused) {
				EmailInput.Unfocus ();
			} else if (NameInput.IsFocused) {
				NameInput.Unfocus ();
			}
		}

		void HelpClicked(object sender, System.EventArgs args)
		{
			Device.OpenUri(new System.Uri("https://app.example/faq#register"));
		}

		void ShowTermsClicked(System.Object sender, System.EventArgs args)
		{
            Device.OpenUri(new System.Uri("https://app.example/legal"));
		}

		void CreateAccountClicked (object sender, EventArgs args)
		{
			if (EmailInput.IsFocused) {
				EmailInput.Unfocus ();
			} else if (NameInput.IsFocused) {
				NameInput.Unfocus ();
			}

            // The button is hidden while the request runs and made visible again only in the
            // failure branch.
            RegisterButton.Opacity = 0;
			IsBusy = true;

			ViewModel.BeginCreateAccount (CreateAccountCallback);
		}

		async void CreateAccountCallback (AuthResponse status)
		{
			if (status == AuthResponse.OK) {
                // On success the callback waits 450 ms before clearing IsBusy, and the user is
                // saved before the loading page is shown.
                await Task.Delay(450);

				IsBusy = false;

                App.CurrentUser.Save(false);

				App.Services.NavigationManager.ShowLoadingPage(GMLoginBehavior.None, this);
			} else {
				// The loading flag, the busy flag and the button are all reset, so the user can
				// submit again.
				ViewModel.IsLoading = false;
                IsBusy = false;
                RegisterButton.Opacity = 1;

				string errorTitle = LocalizationHelper.GetLocalizedString ("Error_Registering");
				string errorMessage = LocalizationHelper.GetLocalizedString ("Error_TryAgain");
				App.Services.ToastNotificator.ShowToastWithType (QUAVOVEL.Notifications.GMToastType.Error, errorTitle, errorMessage);
			}
		}
    }
}
