/*
 * Second registration step: the user enters the four-digit SMS code. Reaching four characters
 * triggers verification after a short pause, and the shared view model checks the code it holds.
 * Success moves on to CreateUserPageStep3 with the same view model, and failure shows the
 * wrong-code message. The user can request a fresh code, and cancelling asks for confirmation
 * before clearing the data and returning to the root page.
 */
using System;
using Xamarin.Forms;

using QUAVOVEL.Utils;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Notifications;
using System.Threading.Tasks;
using QUAVOVEL.Resources;
using QUAVOVEL.UI;

namespace QUAVOVEL.Pages.Launch.Registration {
	public partial class CreateUserPageStep2 : ContentPage {

		GMCreateAccountViewModel ViewModel { 
			get { return BindingContext as GMCreateAccountViewModel; }
			set { BindingContext = value; }
		}

		public CreateUserPageStep2 (GMCreateAccountViewModel viewModel)
		{
			InitializeComponent ();
			ViewModel = viewModel;
			NavigationPage.SetHasNavigationBar (this, false);
		}

		// we are not using CodeInput.Focus, because on iOS keyboard dissapears after appering
		protected override void OnAppearing() {
			base.OnAppearing ();
			GMLog.LogMethod (GetType (), "OnAppearing");
			// Clears the code and hides the success icon each time the page appears, for example
			// after coming back from step 3.
			CodeInput.Text = String.Empty;
			SuccessIcon.Opacity = 0;
		}

		protected override void OnDisappearing(){
			base.OnDisappearing ();
		}

		#region Actions

		/// <summary>
		/// Any edit hides the error. Verification fires only when the length is exactly four, after
		/// a 250 ms pause, so a fifth keypress does not trigger it again.
		/// </summary>
		async public void CodeTextChanged(object sender, EventArgs args) {
			ErrorWrongCode.IsVisible = false;
			if (CodeInput.Text.Length == 4) {
				await Task.Delay (250);
				BeginVerifyCode ();
			}
		}

		#endregion

		void BeginVerifyCode() {
			// No code is passed in. The view model verifies the code it holds, so the entered
			// digits must already be in it.
			ViewModel.BeginVerifySMSCode (VerifySMSCodeCallback);
		}

		void RequestSMSCodeClicked(object sender, EventArgs args) {
			// Requests a new code, then clears the stored code and hides any earlier error.
			ViewModel.BeginGetSMSCode (GetSMSCodeCallback, true, false);
			ViewModel.EnteredSMSCode = "";
			ErrorWrongCode.IsVisible = false;
		}

		/// <summary>
		/// Only a failed request is reported. A successful one gives no feedback.
		/// </summary>
		async void GetSMSCodeCallback(SMSCodeResult result) {
			if (result.AuthResponse != AuthResponse.OK) {
				await DisplayAlert ("", LocalizationHelper.GetLocalizedString ("Error_CannotGetSMSCode"), LocalizationHelper.GetLocalizedString ("OK"));
			}
		}


		async void VerifySMSCodeCallback(AuthResponse status) {
			// Only an OK status advances. Any other status shows the wrong-code message and keeps
			// the user here.
			if (status == AuthResponse.OK) {
				await this.NavigateForwardAsync (new CreateUserPageStep3 (ViewModel), true);
			}
			else {
				ErrorWrongCode.IsVisible = true;
				await Task.Delay (250);
			}
		}

		// cancel registration, go back to Start page, clear all adat
		async void CancelClicked(object sender, EventArgs args) {
			// Nothing is cleared unless the user answers Yes.
			var userWantsToStop = await DisplayAlert (LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Title"), LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Message"), LocalizationHelper.GetLocalizedString ("Yes"), LocalizationHelper.GetLocalizedString ("No"));
			if (userWantsToStop) {
				ViewModel.ClearUserInputData ();
				await this.NavigateToRootAsync (true);
			}
		}

		void HelpClicked(object sender, EventArgs args) {
			Device.OpenUri (new Uri ("https://help.example/faq#register"));
		}

		// Number click event handler
		void NumberClicked(object sender, EventArgs args) {
			CodeInput.Text += ((Button)sender).Text;
		}

		// Delete typed number event handler
		void DeleteNumberClicked(object sender, EventArgs args) {
			var txtLen = CodeInput.Text.Length;
			if(txtLen > 0) {
				CodeInput.Text = CodeInput.Text.Substring (0, txtLen-1);
			}
		}

		// OK button clicked event hendler
		void ConfirmPhoneNumberClicked(object sender, EventArgs args) {
			BeginVerifyCode ();
		}
	}
}
