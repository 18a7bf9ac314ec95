/*
 * Modal page shown when no user matches a phone number. Both buttons dismiss the page first and
 * then run the matching caller-supplied action, if one was set.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;

namespace QUAVOVEL.Pages.Launch.Login
{
    public partial class UserNotFound : ContentPage
    {
		/// <summary>
		/// Both actions are set by whoever shows the page; a null action makes its button only
		/// dismiss.
		/// </summary>
		public Action GoToNewUser { get; set; }
		public Action TryAgain { get; set; }

		public UserNotFound (string phoneNumber)
		{
			InitializeComponent ();

			PhoneNumber.Text = phoneNumber;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			GMLog.LogMethod (GetType (), "OnAppearing");
		}

		async void CancelClicked(System.Object sender, System.EventArgs args)
		{
			// The dismissal is awaited, so the action runs after the page is gone.
			await this.DismissAsync (true);

			if (TryAgain != null) {
				TryAgain ();
			}
		}

		async void RegisterClicked(object sender, System.EventArgs e)
		{
			await this.DismissAsync(true);

			if (GoToNewUser != null) {
				GoToNewUser ();
			}
		}
    }
}
