/*
 * Third step of the forgot-PIN flow. It collects a PIN on an on-screen keypad. Finishing entry, or
 * pressing the confirm button, waits briefly and then opens step 4 with the same view model.
 * Cancel asks for confirmation before returning to the root page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;

namespace QUAVOVEL.Pages.Launch.ForgotPin
{
	public partial class ForgotPinPageStep3 : ContentPage
	{
		/// <summary>
		/// The view model is the page's BindingContext. If the context is any other type, this
		/// returns null.
		/// </summary>
		GMLogInViewModel ViewModel
		{
			get { return BindingContext as GMLogInViewModel; }
			set { BindingContext = value; }
		}

		public ForgotPinPageStep3 (GMLogInViewModel viewModel)
		{
			InitializeComponent ();

			ViewModel = viewModel;

			// Hide its navigation bar
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");

			// Refreshes bindings each time the page appears, including when the user navigates
			// back from step 4.
			ViewModel.NotifyChangesManual ();
		}

		public void PINEntryComplete (object sender, EventArgs args)
		{
			OnNextClicked (sender, args);
		}

		/// <summary>
		/// The 250 ms pause lets the PIN entry settle before the page changes.
		/// </summary>
		async void OnNextClicked (object sender, EventArgs args)
		{
			// Settle PIN Entry
			await Task.Delay (250);

			// Go to the next Registration Step
			await this.NavigateForwardAsync (new ForgotPinPageStep4 (ViewModel), true); 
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

		void NumberClicked (object sender, EventArgs args)
		{
			// Appends the pressed button's caption to the raw PIN text.
			PINEntry.PINEntryRaw.Text += (sender as Button).Text;
		}

		void DeleteNumberClicked (object sender, EventArgs args)
		{
			// Removes the last character. When the text is empty, nothing happens.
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
