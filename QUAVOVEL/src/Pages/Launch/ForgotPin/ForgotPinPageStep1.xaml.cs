/*
 * First step of PIN recovery. It shows the phone number held by the shared login view model. Next
 * asks that view model for an SMS code and passes GetSMSCodeCallback to receive the result. An OK
 * result pushes step two with the same view model instance, and any other result returns to the
 * root page.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;
using QUAVOVEL.Notifications;
using QUAVOVEL.Models;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Pages.Launch.ForgotPin
{
	public partial class ForgotPinPageStep1 : ContentPage
	{
		/// <summary>
		/// The page's BindingContext is the only place the view model is stored, so the getter
		/// returns null if the context is set to any other type.
		/// </summary>
		GMLogInViewModel ViewModel
		{
			get { return BindingContext as GMLogInViewModel; }
			set { BindingContext = value; }
		}

		public ForgotPinPageStep1(GMLogInViewModel viewModel)
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar (this, false);

			ViewModel = viewModel;

			// This must run after ViewModel is assigned because it reads from it.
			PhoneNumber.Text = ViewModel.FullPhoneNumberLabel;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated (width, height);

			if(Device.OS == TargetPlatform.iOS) {
				// Only a height of exactly 480 switches to the compact logo size; every other
				// height keeps the size set in XAML.
				if (height == 480) {
					LogoImage.HeightRequest = ResourceHelper.GetStaticResource<double> ("CompactLogoSize", this);
					// The width copies the height so the logo stays square.
					LogoImage.WidthRequest = LogoImage.HeightRequest;
				}
			}
		}

		private async void GetSMSCodeCallback(SMSCodeResult result)
		{
			// IsBusy was set in OnNextClicked and is cleared only here, before navigating on
			// either outcome.
			IsBusy = false;

			if (result.AuthResponse == AuthResponse.OK) {
                await this.NavigateForwardAsync(new ForgotPinPageStep2 (ViewModel), false);
			} else {
				// A failed code request offers no retry on this page and goes straight back to the
				// root.
				await this.NavigateToRootAsync(true);
			}
		}

        private void OnNextClicked (object sender, EventArgs args)
		{
			IsBusy = true;
			ViewModel.BeginGetSMSCode (GetSMSCodeCallback, true, true);
        }

        async void CancelClicked(System.Object sender, System.EventArgs args)
        {
            await this.NavigateToRootAsync(true);
        }

        void HelpClicked(System.Object sender, System.EventArgs args)
        {
            Device.OpenUri(new Uri("https://app.example/faq#register"));
        }
    }
}
