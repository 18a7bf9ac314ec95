using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using System;
using System.Runtime.CompilerServices;
using QUAVOVEL.UI;
using QUAVOVEL.Resources;
using Xamarin.Forms;
using QUAVOVEL.Notifications;
using Flurl;
using Flurl.Http;

namespace QUAVOVEL.Pages
{
	/// <summary>
	/// Page that lets the user confirm their PIN.
	/// </summary>
	public partial class EnterPINPage : ContentPage
    {
        /// <summary>
        /// Event that is fired when the confirm button is clicked.
        /// </summary>
        public event EventHandler PINConfirmed;

        /// <summary>
        /// Event fired when the user cancels the action.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// The view model.
        /// </summary>
        private GMLogInViewModel ViewModel
        {
            get { return BindingContext as GMLogInViewModel; }
            set { BindingContext = value;  }
        }

        /// <summary>
        /// Creates a new instance of this page.
        /// </summary>
        public EnterPINPage()
        {
            InitializeComponent();


            // Create the view model.
            this.ViewModel = new GMLogInViewModel();

            // Fill in the values based on our current registration.
            GMUser currentUser = App.CurrentUser;
            // The page needs a signed-in user: App.CurrentUser is dereferenced here with no null
            // check, so building the page without one throws.
            string phoneCountryISOCode = currentUser.PhoneCountryISOCode;
            string phoneNumber = currentUser.Phone;
            ViewModel.PhoneCountry = new GMCountry(phoneCountryISOCode);
            ViewModel.PhoneNumber = phoneNumber;
            // The country and number are assigned straight to properties, so bindings are
            // refreshed by hand once both are set.
            ViewModel.NotifyChangesManual();

            // No nav bar.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Triggered when the user taps the login (PIN) button.
        /// </summary>
        private void LoginControlLogin(object sender, EventArgs e)
        {
            // The PIN comes from the login control's entry, so keypad taps and typed digits are
            // checked the same way.
            ViewModel.PIN = LoginControl.PINInputEntry.PINValue;

            // The check is a plain string comparison with the stored PIN on the device; no server
            // call is made.
            if (ViewModel.PIN == App.CurrentUser.PIN)
            {
                // Handlers receive a new object as sender, not this page.
                if (PINConfirmed != null)
                    PINConfirmed(new object(), new EventArgs());
            }
            else
            {
                string failureMessage = LocalizationHelper.GetLocalizedString("Label_InvalidPIN");
                string actionMessage = LocalizationHelper.GetLocalizedString("Error_TryAgain");
                App.Services.ToastNotificator.ShowToastWithType(GMToastType.Error, failureMessage, actionMessage);
            }
        }

        /// <summary>
        /// Triggered when the user taps the cancel button.
        /// </summary>
        private void CancelClicked(object sender, EventArgs args)
        {
            if (Canceled != null)
                Canceled(new object(), new EventArgs());
        }

        /// <summary>
        /// Triggered when the user clicks the FAQ bar.
        /// </summary>
        private void HelpClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://app.example/faq#register"));
        }

        /// <summary>
        /// Triggered when a number is clicked.
        /// </summary>
        private void NumberClicked(object sender, EventArgs args)
        {
            // Each keypad button's label is appended as is, so only digit buttons should be wired
            // to this handler.
            LoginControl.PINInputEntry.PINEntryRaw.Text += (sender as Button).Text;
        }

        /// <summary>
        /// Triggered when the delete button is tapped.
        /// </summary>
        private void DeleteNumberClicked(object sender, EventArgs args)
        {
            int length = LoginControl.PINInputEntry.PINEntryRaw.Text.Length;
            // Without this guard Substring would get -1 on an empty entry and throw.
            if (length > 0)
            {
                LoginControl.PINInputEntry.PINEntryRaw.Text = LoginControl.PINInputEntry.PINEntryRaw.Text.Substring(0, length - 1);
            }
        }

        /// <summary>
        /// Invoked when the user confirms the PIN.
        /// </summary>
        private void ConfirmPhoneNumberClicked(object sender, EventArgs args)
        {
            // The confirm button and the login control share the same check.
            LoginControlLogin(sender, args);
        }
	}
}
