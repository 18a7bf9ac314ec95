/*
 * First registration screen: the user picks a country and types a phone number on an on-screen
 * keypad. The page then asks its GMCreateAccountViewModel for an SMS code and routes by the
 * account type that comes back. The page creates that view model itself and hands the same
 * instance to CreateUserPageStep2, so every later step shares the entered data. The request can
 * start in two ways: automatically from the text-change handler once the validator returns Valid,
 * or from the OK button, which uses the looser IsPhoneNumberValid.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using QUAVOVEL.Utils;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Notifications;
using QUAVOVEL.Resources;
using QUAVOVEL.Pages.Launch.Login;
using QUAVOVEL.Pages.DataValidators;
using QUAVOVEL.UI;

namespace QUAVOVEL.Pages.Launch.Registration {
	public partial class CreateUserPageStep1 : ContentPage {

		/// <summary>
		/// Reads the BindingContext as the shared view model. It is null if the context holds
		/// another type.
		/// </summary>
		GMCreateAccountViewModel ViewModel { 
			get { return BindingContext as GMCreateAccountViewModel; }
			set { BindingContext = value; }
		}

		public CreateUserPageStep1 ()
		{
			this.InitializeComponent ();
			ViewModel = new GMCreateAccountViewModel (false);

			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing() {
			base.OnAppearing ();
			GMLog.LogMethod (GetType (), "OnAppearing");
			this.CleanUpToolbarItems ();
			// Country detection runs on every appearance, including returns from later pages. The
			// callback does nothing.
			ViewModel.DetectCountry (DetectCountryCallback);
		}


		async void UseOldLogin(object sender, EventArgs args) {
			await this.NavigateForwardAsync (new LoginPage (), true);
		}

		public void DetectCountryCallback() {
		}




		/// <summary>
		/// PinAccount goes to login with the chosen country code and number. NewAccount goes
		/// straight to step 2. LegacyAccount first stores the returned name and email in the view
		/// model. Any other account type leaves the user on this page.
		/// </summary>
		async void GetSMSCodeCallback(SMSCodeResult result) {
			if(result.AccountType == AccountType.PinAccount) {
				await this.NavigateForwardAsync (new LoginUserPage (this.ViewModel.PhoneCountry.ISOCode, ViewModel.PhoneNumber), false);
			}
			else if(result.AccountType == AccountType.NewAccount) {
				await this.NavigateForwardAsync (new CreateUserPageStep2 (this.ViewModel), false);
			}
			else if(result.AccountType == AccountType.LegacyAccount) {
				this.ViewModel.SetConversionData(result.Name, result.Email);
				await this.NavigateForwardAsync (new CreateUserPageStep2 (this.ViewModel), false);
			}
		}

		async void UserWantsToSignIn() {
			await App.CurrentInstance.NavigationProxy.PushAsync (new LoginUserPage (), false);
		}

		/// <summary>
		/// With no country, nothing happens. Valid requests the code at once. NotAMobileNumber
		/// shows a toast. InvalidNumber stays silent, so an incomplete number raises no error while
		/// typing.
		/// </summary>
		void PhoneNumberTextChanged(object sender, EventArgs args) {
			var nextRequested = false;

			if (ViewModel.PhoneCountry == GMCountry.Empty) {
				return;
			}

			var validationResult = GMInputValidator.IsPhoneValid (ViewModel.PhoneNumber, ViewModel.PhoneCountry);
			if(validationResult == GMInputValidator.PhoneValidationResult.Valid) {
				nextRequested = true;
			} else if (validationResult == GMInputValidator.PhoneValidationResult.NotAMobileNumber) {
				var text = LocalizationHelper.GetLocalizedString ("Error_InvalidPhoneNumber");
				var defaultText = LocalizationHelper.GetLocalizedString ("Error_TryAgain");
				App.Services.ToastNotificator.ShowToastWithType (GMToastType.Error, text, defaultText);
			}

			if (nextRequested) {
				ViewModel.BeginGetSMSCode (GetSMSCodeCallback, true, false);
			}
		}

		/// <summary>
		/// Unlike the validator, this accepts a match on any pattern and has no mobile distinction.
		/// With isForOKButton true, a missing country or an empty pattern list counts as valid,
		/// while with false those cases return false.
		/// </summary>
		bool IsPhoneNumberValid(bool isForOKButton = false){
			var phoneNumber = ViewModel.PhoneNumber;
			if (string.IsNullOrEmpty (phoneNumber)) {
				return false;
			}

			if (ViewModel.PhoneCountry == GMCountry.Empty) {
				return isForOKButton;
			}

			// For example, with OK pressed and no patterns the result stays true, while with two
			// patterns it is true only if one of them matches.
			var result = isForOKButton;
			var validFormats = ViewModel.PhoneCountry.ValidFormats;
			if (validFormats != null && validFormats.Count () > 0) {
				result = false;
				foreach (var regex in validFormats) {
					if (System.Text.RegularExpressions.Regex.IsMatch (phoneNumber, regex)) {
						result = true;
						break;
					}
				}
			}

			return result;
		}

		async void SelectCountryClicked(object sender, EventArgs args) {
			// The country picker reports back through CountrySelected, which writes the choice
			// into the view model.
			var nextPage = new SelectCountryPage (this.CountrySelected);
			nextPage.IsModal = false;
			await this.NavigateForwardAsync (nextPage, true);
		}

		void CountrySelected(GMCountry country) {
			ViewModel.PhoneCountry = country;
		}


		async void CancelClicked(object sender, EventArgs args) {
			// Clears the entered data before leaving, so a later registration starts empty.
			ViewModel.ClearUserInputData ();
			await this.NavigateToRootAsync (true);
		}

		void HelpClicked(object sender, EventArgs args) {
			Device.OpenUri (new Uri ("https://help.example/faq#register"));
		}


		// Number click event handler
		void NumberClicked(object sender, EventArgs args) {
			// Appends the pressed key's label, which is expected to be a digit.
			PhoneInput.Text += ((Button)sender).Text;
		}

		// Delete typed number event handler
		void DeleteNumberClicked(object sender, EventArgs args) {
			var txtLen = PhoneInput.Text.Length;
			if(txtLen > 0) {
				PhoneInput.Text = PhoneInput.Text.Substring (0, txtLen-1);
			}
		}

		// OK button clicked event hendler
		void ConfirmPhoneNumberClicked(object sender, EventArgs args) {

			// The OK path skips the mobile check and the NotAMobileNumber toast.
			if (IsPhoneNumberValid (isForOKButton: true)) {
				ViewModel.BeginGetSMSCode (GetSMSCodeCallback, true, false);
			}
		}
	}
}
