/*
 * A login page whose view model is built in the constructor and receives credentials on Next. The
 * email and password come from the view model, or from the inputs when empty. Authorization starts
 * only if the email passes validation. An asynchronous callback then clears the loading state and
 * either saves the user and shows the loading page, or shows an alert. Cancel and the back button
 * log out through the view model. Notification subscriptions are removed on disappearing.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using Xamarin.Forms;
using QUAVOVEL.Pages.DataValidators;

namespace QUAVOVEL.Pages
{
	public partial class LoginPage : GMResultPage, IGMNotificationSubscriber
	{
		/// <summary>
		/// Built from the type name, so every LoginPage instance shares one subscriber name.
		/// </summary>
		static readonly string SubscriberKey = typeof (LoginPage).ToString ();

		public string SubscriberName {
			get { return SubscriberKey; }
		}

		public void SetUpSubscriptions ()
		{
		}

		public void TearDownSubscriptions ()
		{
			// Removes every subscription registered for this page, not just those from
			// SetUpSubscriptions.
			App.Services.NotificationManager.UnsubscribeAll (this);
		}

		GMRegisterUserViewModel ViewModel { get { return this.BindingContext as GMRegisterUserViewModel; } set { this.BindingContext = value; } }

		public override void TearDown ()
		{
			base.TearDown ();
			// Clearing the binding context after base teardown drops the view model, so ViewModel
			// is null afterwards.
			this.ViewModel = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Pages.LoginPage"/> class.
		/// </summary>
		public LoginPage ()
			: base ()
		{
			InitializeComponent ();

			this.ViewModel = new GMRegisterUserViewModel (this);

			this.DisplayNavigationBarWithoutAnimation(showCancelButton: true, showActionButton: true, showNextButtonAsCheckmark: false);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			this.SetUpSubscriptions ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			this.TearDownSubscriptions ();
		}

		void OnCancel ()
		{
			// User cancelled out of the login flow, so we need to switch back to Connect.
			this.ViewModel.LogOut ();
		}

		protected override bool OnBackButtonPressed ()
		{
			this.OnCancel ();
			// Logout happens before the default back handling, so it runs whether or not the base
			// pops the page.
			return base.OnBackButtonPressed ();
		}

		async void CancelClicked (object sender, EventArgs args)
		{
			this.OnCancel ();
			await this.Navigation.PopAsync ();
		}

		async void NextClicked (object sender, EventArgs args)
		{
			await this.ProceedClicked (sender, args);
		}

		async Task ProceedClicked (object sender, EventArgs args)
		{
			// The input is read only when the view model has no value, so text already bound into
			// it is not replaced by the field.
			if (string.IsNullOrEmpty (this.ViewModel.Email)) {
				this.ViewModel.Email = (this.EmailInput.Text ?? string.Empty).Trim ();
			}
			if (string.IsNullOrEmpty (this.ViewModel.Password)) {
				this.ViewModel.Password = (this.PasswordInput.Text ?? string.Empty).Trim ();
			}

			// On an invalid email the method returns with focus on the email field, and
			// authorization does not start.
			if (!GMInputValidator.IsEmailValid (this.ViewModel.Email.Trim ())) {
				await this.DisplayAlert ("", LocalizationHelper.GetLocalizedString ("Error_InvalidEmail"),
					LocalizationHelper.GetLocalizedString ("OK"));
				this.EmailInput.Focus ();
				return;
			}
			this.UnfocusActiveInput ();

			this.ViewModel.ClearFacebookToken ();
			// Loading is switched on before authorization begins; SignInCallback switches it off
			// first, on success and failure alike.
			this.ViewModel.IsLoading = true;
			this.ViewModel.BeginAuthorize (SignInCallback);
		}

		async void SignInCallback (AuthorizationStatus status, string errorTitle, string errorMessage)
		{
			this.ViewModel.IsLoading = false;
			GMLog.LogMethod (this.GetType (), "SignInCallback");

			if (status == AuthorizationStatus.Authorized) {
				App.CurrentUser.Save (false);

				// Authorized, move on to the next page
				App.Services.NavigationManager.ShowLoadingPage (GMLoginBehavior.None, this);
			} else {
				// Authorization failed, display an alert box
				string localizedError = !string.IsNullOrEmpty (errorTitle) ? errorTitle : LocalizationHelper.GetLocalizedString ("Error");
				// An empty error title or message from the authorizer falls back to a generic
				// localized text.
				string localizedMessage = !string.IsNullOrEmpty (errorMessage) ? errorMessage : LocalizationHelper.GetLocalizedString ("Error_TryAgain");
				string localizedCancel = LocalizationHelper.GetLocalizedString ("OK");

				await this.DisplayAlert (localizedError, localizedMessage, localizedCancel);
			}
		}

		void UnfocusActiveInput ()
		{
			// Only one input is unfocused, and the email field is checked first.
			if (this.EmailInput.IsFocused) {
				this.EmailInput.Unfocus ();
			} else if (this.PasswordInput.IsFocused) {
				this.PasswordInput.Unfocus ();
			}
		}
	}
}
