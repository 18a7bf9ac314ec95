/*
 * Login page where the PIN is typed through an on-screen keypad into LoginControl's PIN entry. A
 * login copies that PIN into the view model and calls BeginLogIn. On OK, the user's profile
 * picture is loaded if there is one and the loading page is shown. Otherwise a WrongPinCode modal
 * opens with two actions wired in: retry, which clears the PIN, or create a new PIN, which starts
 * ForgotPinPageStep1 with the same view model. One constructor builds the view model from the
 * stored user; the other builds it from a country code and phone number.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.Resources;
using QUAVOVEL.Pages.Launch;

namespace QUAVOVEL.Pages.Launch.Login
{
	public partial class LoginUserPage : ContentPage
	{
        GMLogInViewModel ViewModel
        {
            get { return BindingContext as GMLogInViewModel; }
            set { BindingContext = value; }
        }

		public LoginUserPage ()
		{
			InitializeComponent ();

			// Building the view model from the stored user can throw; that case is logged and the
			// registration first step is pushed, and the page falls back to an empty view model.
			try {
				ViewModel = new GMLogInViewModel (App.CurrentUser);
			} catch (Exception e) {
				GMLog.Log ("User auto login failed: {0}", e);
				ViewModel = new GMLogInViewModel ();

                Navigation.PushAsync(new Pages.Launch.Registration.CreateUserPageStep1());
			}

			NavigationPage.SetHasNavigationBar(this, false);
		}

        public LoginUserPage(string countryCode, string phoneNumber)
        {
            InitializeComponent();

            ViewModel = new GMLogInViewModel();
            // The country code is wrapped in a GMCountry before both values are set and
            // NotifyChangesManual is called once after.
            ViewModel.PhoneCountry = new GMCountry(countryCode);
            ViewModel.PhoneNumber = phoneNumber;
            ViewModel.NotifyChangesManual();

            NavigationPage.SetHasNavigationBar(this, false);
        }

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");

		}

		void LoginControlLogin(object sender, EventArgs e)
		{
			ViewModel.PIN = LoginControl.PINInputEntry.PINValue;

			// The keypad is hidden while the login runs, and it is made visible again only on the
			// failure path.
			Keyboard.Opacity = 0;

			ViewModel.BeginLogIn (LogInCallback);
		}

		async void LogInCallback (AuthResponse status)
		{
			if (status == AuthResponse.OK) {

				// The null-conditional check skips loading the picture when there is no current
				// user or its URL is null or empty.
				if (!string.IsNullOrEmpty(App.CurrentUser?.ProfilePictureURL)) {				
					DummyProfileImage.Source = ImageSource.FromUri (new Uri (App.CurrentUser.ProfilePictureURL));
				}

				App.Services.NavigationManager.ShowLoadingPage (GMLoginBehavior.None, this);
			} else {
				var page = new WrongPinCode (ViewModel);
				// Both actions are assigned before the modal is pushed, so they are in place when
				// the user picks an option.
				page.TryAgain = UserWantsToTryAgain;
				page.CreateNewPin = UserWantsToCreateNewPin;
				await Navigation.PushModalAsync (page, animated: false);

				// The keypad is restored only after the modal push completes.
				Keyboard.Opacity = 1;
			}
		}

		void UserWantsToTryAgain ()
		{
            LoginControl.PINInputEntry.Reset(true);
			
			// The PIN is cleared in both the entry control and the view model, so the next attempt
			// starts empty.
			ViewModel.PIN = "";
		}

		async void UserWantsToCreateNewPin ()
		{
			// The PIN is cleared before the reset flow starts. The same view model is passed on,
			// so step one shows this page's phone number.
			ViewModel.PIN = string.Empty;

			await App.CurrentInstance.NavigationProxy.PushAsync (new Pages.Launch.ForgotPin.ForgotPinPageStep1 (ViewModel), false);
		}

        async void CancelClicked(System.Object sender, System.EventArgs args)
        {
            await this.NavigateToRootAsync(true);
        }

        void HelpClicked(System.Object sender, System.EventArgs args)
        {
            Device.OpenUri(new Uri("https://app.example/faq#register"));
        }

		void NumberClicked(System.Object sender, System.EventArgs args)
		{
			// Digits go into the raw entry of the PIN control, the same text that
			// LoginControlLogin later reads through PINValue.
			LoginControl.PINInputEntry.PINEntryRaw.Text += ((Button)sender).Text;
		}

		void DeleteNumberClicked(System.Object sender, System.EventArgs args)
		{
			int length = LoginControl.PINInputEntry.PINEntryRaw.Text.Length;
			if (length > 0) {
				// Removes the last PIN character; an empty entry is left unchanged.
				LoginControl.PINInputEntry.PINEntryRaw.Text = LoginControl.PINInputEntry.PINEntryRaw.Text.Substring (0, length - 1);
			}
		}

		void ConfirmPhoneNumberClicked(System.Object sender, System.EventArgs args)
		{
			// The confirm button runs the same path as the LoginControl's own login event.
			LoginControlLogin (sender, args);
		}
	}
}
