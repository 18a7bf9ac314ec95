/*
 * Shows a confirmation screen after a PIN change, keeping the login view model it is given so the
 * user can either go on to log in with the same country code and phone number or cancel out.
 */
using System;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;

namespace QUAVOVEL.Pages.Launch.ForgotPin
{
    public partial class PinHasBeenChangedPage : ContentPage
    {
        /// <summary>
        /// Returns null if the binding context is not a GMLogInViewModel.
        /// </summary>
        GMLogInViewModel ViewModel
        {
            get => BindingContext as GMLogInViewModel;
            set => BindingContext = value;
        }

        public PinHasBeenChangedPage(GMLogInViewModel gmLvm)
        {
            InitializeComponent();
            ViewModel = gmLvm;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GMLog.LogMethod(GetType(), nameof(OnAppearing));
        }

        async void LoginClicked(object sender, EventArgs e)
        {
            // Passes no animation flag (false) while pushing the login page.
            await Navigation.PushAsync(new Login.LoginUserPage(ViewModel.CountryISOCode, ViewModel.PhoneNumber), false);
        }

        async void CancelClicked(object sender, EventArgs args)
        {
            await this.NavigateToRootAsync(true);
        }
    }
}
