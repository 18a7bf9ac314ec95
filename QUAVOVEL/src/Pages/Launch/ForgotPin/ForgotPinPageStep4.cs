using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages.Launch.ForgotPin
{
	public partial class ForgotPinPageStep4 : ContentPage
	{
		GMLogInViewModel ViewModel {
			get { return BindingContext as GMLogInViewModel; }
			set { BindingContext = value; }
		}

		/// <summary>
		/// Both colours come from page resources in the constructor, so the resource keys must
		/// exist for the page.
		/// </summary>
		Color DefaultPINColor;
		Color InvalidPINColor;

        public ForgotPinPageStep4 (GMLogInViewModel viewModel)
		{
			InitializeComponent ();

			ViewModel = viewModel;

			DefaultPINColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Color>("DefaultPINColor", this);
			InvalidPINColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Color>("InvalidPINColor", this);

			// Hide its navigation bar
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");
		}

		/// <summary>
		/// Compares the second entry with the PIN kept in the shared view model from step 3. On a
		/// mismatch it shows the message, flashes the field and resets the entry, and the PIN is
		/// not changed.
		/// </summary>
		public async void PINEntryComplete (object sender, EventArgs args)
		{
			// If pin entries does not match
			if (ViewModel.PIN != PINEntry.PINValue)
			{
				// Show pin entries does not match
				PINDoesNotMatch.Opacity = 1;
				// Flash back at field
				PINEntry.WrongPINEntered ();

				// Settle hiding message
				await Task.Delay (160);
				// Reset PIN Entry field
				PINEntry.Reset (true);
				// Returns here so a mismatched PIN never reaches the change-PIN request.
				return;
			}

			// Send DONE!
			OnNextClicked (sender, args);
		}

		/// <summary>
		/// Shows the success icon for 650 ms before starting the change. Navigation happens only in
		/// the callback, after the view model reports back.
		/// </summary>
		async void OnNextClicked (object sender, EventArgs args)
        {
			// Success
			SuccessIcon.Opacity = 1;

			// Wait
			await Task.Delay (650);

			// Change PIN
			ViewModel.BeginChangePin(ChangePinCallback);
        }

		/// <summary>
		/// Runs when BeginChangePin calls back, and only then opens the confirmation page.
		/// </summary>
		async void ChangePinCallback ()
		{
			// Go to the next Registration Step
			await this.NavigateForwardAsync(new PinHasBeenChangedPage(ViewModel), true); 
		}

		async void CancelClicked (object sender, EventArgs args)
		{
			// Display AlertSheet
			var answer = await DisplayAlert (LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Title"),
				LocalizationHelper.GetLocalizedString ("Label_CancelRegistration_Message"),
				LocalizationHelper.GetLocalizedString ("Yes"),
				LocalizationHelper.GetLocalizedString ("No"));

			// If Yes, navigate back to WelcomePage
			if (answer) {
				await this.NavigateToRootAsync (true);
			}
		}

		void HelpClicked (object sender, EventArgs args)
		{
			Device.OpenUri( new Uri("https://help.example/faq#register") );
		}

		/// <summary>
		/// Clears the stored PIN before going back to step 3, so the user must enter a new PIN
		/// there.
		/// </summary>
		async void EnterAnotherPINClicked (object sender, EventArgs args)
		{
			// Reset PIN to display welcome page not session would continue
			ViewModel.PIN = string.Empty;

			// Go to the previous Registration Step
			await this.NavigateBackAsync (true);
		}

		void NumberClicked (object sender, EventArgs args)
		{
			PINEntry.PINEntryRaw.Text += (sender as Button).Text;
		}

		void DeleteNumberClicked (object sender, EventArgs args)
		{
			var textLength = PINEntry.PINEntryRaw.Text.Length;
			if (textLength > 0)
			{
				PINEntry.PINEntryRaw.Text = PINEntry.PINEntryRaw.Text.Substring (0, textLength - 1);
			}
		}

		void ConfirmPhoneNumberClicked (object sender, EventArgs args)
		{
			PINEntryComplete (sender, args);
		}
	}
}
