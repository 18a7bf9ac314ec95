/*
 * Second step of PIN recovery. The user types a four-digit code on the page's number buttons. When
 * the text reaches four characters, verification starts through the shared view model. An OK
 * result pushes step three, and anything else shows the wrong-code label. A new code can be
 * requested, and an alert is shown if that request fails. OnAppearing clears the input, so coming
 * back to this page starts from an empty code.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Core;
using System.Threading.Tasks;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Notifications;
using QUAVOVEL.UI;
using QUAVOVEL.Models;

namespace QUAVOVEL.Pages.Launch.ForgotPin
{
	public partial class ForgotPinPageStep2 : ContentPage
	{
		GMLogInViewModel ViewModel
		{
			get { return BindingContext as GMLogInViewModel; }
			set { BindingContext = value; }
		}

		public ForgotPinPageStep2 (GMLogInViewModel viewModel)
		{
			InitializeComponent ();

			ViewModel = viewModel;

			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");

			ViewModel.IsLoading = false;

			// Clearing the text raises CodeTextChanged with length 0, which only hides the error
			// label.
			CodeInput.Text = string.Empty;
			SuccessIcon.Opacity = 0;
		}

		public async void CodeTextChanged(object sender, System.EventArgs args)
		{
			// Any edit hides the wrong-code error, including a deletion after a failed attempt.
			ErrorWrongCode.IsVisible = false;

			// Verification fires each time the length becomes exactly 4. For example, typing a
			// fifth digit does not trigger it, but deleting back from 5 to 4 does.
			if(CodeInput.Text.Length == 4) {
				// The 250 ms pause lets the fourth digit render before verification starts.
				await Task.Delay(250);

				BeginVerifyCode();
			}
		}

		void BeginVerifyCode()
		{
			ViewModel.BeginVerifySMSCode (VerifySMSCodeCallback);
		}

		void RequestSMSCodeClicked(System.Object sender, System.EventArgs args)
		{
			ViewModel.BeginGetSMSCode (GetSMSCodeCallback, true, true);
		}

		async void GetSMSCodeCallback (SMSCodeResult result)
		{
			if (result.AuthResponse != AuthResponse.OK) {
				await DisplayAlert ("", LocalizationHelper.GetLocalizedString("Error_CannotGetSMSCode"), LocalizationHelper.GetLocalizedString("OK"));
			}
		}

		async void VerifySMSCodeCallback (AuthResponse status)
		{
			if (status == AuthResponse.OK) {
				await this.NavigateForwardAsync (new ForgotPinPageStep3 (ViewModel), true);
			} else {
				// On failure the entered code stays in the input, so the user must delete digits
				// to change it.
				ErrorWrongCode.IsVisible = true;
				await Task.Delay(250);
			}
		}

		async void CancelClicked(System.Object sender, System.EventArgs args)
		{
            bool response = await DisplayAlert(LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Title"), LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Message"), LocalizationHelper.GetLocalizedString ("Yes"), LocalizationHelper.GetLocalizedString ("No"));

            if (response) {
				await this.NavigateToRootAsync(true);
            }
		}

		void HelpClicked(object sender, System.EventArgs args)
		{
			Device.OpenUri (new System.Uri("https://app.example/faq#register"));
		}

		void NumberClicked(System.Object sender, System.EventArgs args)
		{
			// The pressed button's own Text is appended, so each number button's label must be its
			// digit. The change raises CodeTextChanged.
			CodeInput.Text += ((Button)sender).Text;
		}

		void DeleteNumberClicked(System.Object sender, System.EventArgs args)
		{
			int length = CodeInput.Text.Length;
			if (length > 0) {
				// Removes the last character; an empty input is left unchanged.
				CodeInput.Text = CodeInput.Text.Substring (0, length - 1);
			}
		}

		void ConfirmPhoneNumberClicked(System.Object sender, System.EventArgs args)
		{
			// The manual confirm verifies whatever has been entered, whatever its length.
			BeginVerifyCode ();
		}
	}
}
