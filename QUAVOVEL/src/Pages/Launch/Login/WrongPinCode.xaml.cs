/*
 * Page bound to a GMLogInViewModel; each of its two buttons dismisses the page and then invokes
 * its own callback, TryAgain or CreateNewPin, when the caller has set one.
 */
using System;

using Xamarin.Forms;

using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages.Launch.Login
{
    public partial class WrongPinCode : ContentPage
    {
        GMLogInViewModel ViewModel
        {
            // Yields null when the binding context is not a GMLogInViewModel.
            get { return BindingContext as GMLogInViewModel; }
            set { BindingContext = value; }
        }

        public System.Action TryAgain { get; set; }
        public Action CreateNewPin { get; set; }

        public WrongPinCode(GMLogInViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GMLog.LogMethod(GetType(), "OnAppearing");
        }

        async void CancelClicked (object sender, EventArgs args)
        {
            // The callback runs only after the dismissal is awaited; an unset callback leaves just
            // the dismissal.
            await this.DismissAsync(true);
            if (TryAgain != null)
                TryAgain();
        }

        async void CreateNewPinClicked (object sender, EventArgs e)
        {
            await this.DismissAsync(true);
            if (CreateNewPin != null)
                CreateNewPin();
        }
    }
}
