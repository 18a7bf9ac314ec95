/*
 * Last registration step shown here: the user retypes the PIN chosen in step 3, and the page
 * compares it with ViewModel.PIN. A match shows the success icon for 650 ms and then opens
 * CreateUserPageStepFinal with the same view model. A mismatch marks the entry as wrong and shows
 * the mismatch label. Choosing another PIN clears ViewModel.PIN and goes back to step 3, which
 * resets its own entry when it appears.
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
	public partial class CreateUserPageStep4 : ContentPage {
		Color DefaultPINColor, InvalidPINColor;

		GMCreateAccountViewModel ViewModel { 
			get { return BindingContext as GMCreateAccountViewModel; }
			set { BindingContext = value; }
		}

		public CreateUserPageStep4 (GMCreateAccountViewModel viewModel)
		{
			InitializeComponent ();
			ViewModel = viewModel;
			DefaultPINColor = ResourceHelper.GetStaticResource<Color> ("DefaultPINColor", this);
			InvalidPINColor = ResourceHelper.GetStaticResource<Color> ("InvalidPINColor", this);
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing() {
			base.OnAppearing ();
			GMLog.LogMethod (GetType (), "OnAppearing");
			// Hides the success icon on each appearance, so it only shows after a match.
			SuccessIcon.Opacity = 0;
		}

		protected override void OnDisappearing(){
			base.OnDisappearing ();
		}

		#region Actions

		async void PINEntryComplete(object sender, EventArgs args) {
			// An exact string comparison of the stored PIN with the retyped value.
			if (ViewModel.PIN == PINEntry.PINValue) {
				SuccessIcon.Opacity = 1;
				// Keeps the success icon on screen for 650 ms before navigating.
				await Task.Delay (650);
				await this.NavigateForwardAsync (new CreateUserPageStepFinal (ViewModel), true);
			} else {
				// The control marks the wrong PIN, and the label below tells the user the two
				// entries differ.
				PINEntry.WrongPINEntered ();
				PINDoesNotMatch.Opacity = 1;
			}
		}

		// cancel registration, go back to Start page, clear all adat
		async void CancelClicked(object sender, EventArgs args) {
			var userWantsToStop = await DisplayAlert(LocalizationHelper.GetLocalizedString("Label_CancelRegistration_Title"), LocalizationHelper.GetLocalizedString("Label_CancelRegistration_Message"), LocalizationHelper.GetLocalizedString("Yes"), LocalizationHelper.GetLocalizedString("No"));
			if(userWantsToStop) {
				ViewModel.ClearUserInputData ();
				await this.NavigateToRootAsync (true);
			}
		}
			
		void HelpClicked(object sender, EventArgs args) {
			Device.OpenUri (new Uri ("https://help.example/faq#register"));
		}

		async void EnterAnotherPINClicked(object sender, EventArgs args) {
			// Clears the stored PIN before going back, so step 3 stores a new one instead of
			// keeping the old value.
			ViewModel.PIN = string.Empty;
			PINEntry.Reset (makeActive: true);
			await this.NavigateBackAsync (true);
		}


		// Number click event handler
		void NumberClicked(object sender, EventArgs args) {
			PINEntry.PINEntryRaw.Text += ((Button)sender).Text;
		}

		// Delete typed number event handler
		void DeleteNumberClicked(object sender, EventArgs args) {
			var txtLen = PINEntry.PINEntryRaw.Text.Length;
			if(txtLen > 0) {
				PINEntry.PINEntryRaw.Text = PINEntry.PINEntryRaw.Text.Substring (0, txtLen-1);
			}
		}

		// OK button clicked event hendler
		void ConfirmPhoneNumberClicked(object sender, EventArgs args) {
			// OK runs the same comparison as the entry's own completion.
			PINEntryComplete (sender, args);
		}
		#endregion
	}
}
