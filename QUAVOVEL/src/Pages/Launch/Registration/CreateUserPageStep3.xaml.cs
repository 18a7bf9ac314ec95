/*
 * Third registration step: the user chooses a PIN with a PINEntry control and the on-screen
 * keypad. Completing the entry, or pressing OK, waits 250 ms and then opens CreateUserPageStep4
 * with the same view model to confirm the PIN. Each appearance refreshes the bindings and resets
 * the entry, so returning from step 4 starts with an empty PIN.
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
	public partial class CreateUserPageStep3 : ContentPage {
		
		GMCreateAccountViewModel ViewModel { 
			get { return BindingContext as GMCreateAccountViewModel; }
			set { BindingContext = value; }
		}

		public CreateUserPageStep3 (GMCreateAccountViewModel viewModel)
		{
			InitializeComponent ();
			ViewModel = viewModel;
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing() {
			base.OnAppearing ();
			GMLog.LogMethod (GetType (), "OnAppearing");
			// Pushes the current view model values to the bindings before the entry is reset.
			ViewModel.NotifyChangesManual ();
			// Empties the PIN entry and makes it active, so a return from step 4 does not show the
			// earlier digits.
			PINEntry.Reset (makeActive: true);
		}

		protected override void OnDisappearing(){
			base.OnDisappearing ();
		}

		#region Actions

		/// <summary>
		/// Step 4 compares its entry with ViewModel.PIN, so the PIN chosen here must already be
		/// stored there when this runs.
		/// </summary>
		async void PINEntryComplete(object sender, EventArgs args) {
			await Task.Delay (250);
			await this.NavigateForwardAsync (new CreateUserPageStep4 (ViewModel), true);
		}

		// cancel registration, go back to Start page, clear all adat
		async void CancelClicked(object sender, EventArgs args) {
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
			// Keypad digits go to the control's raw text field rather than to a page-level input.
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
			// OK takes the same path as the entry's own completion.
			PINEntryComplete (sender, args);
		}
		#endregion
	}
}
