/*
 * Modal page shown when a phone number is already registered. Cancel only dismisses the page. Log
 * In dismisses it and then runs GoToSignIn if the caller set one.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;

namespace QUAVOVEL.Pages.Launch.Registration
{
	public partial class PhoneNumberAlreadyExist : ContentPage
	{
		/// <summary>
		/// When left null, the Log In button only dismisses the page.
		/// </summary>
		public Action GoToSignIn { get; set; }

		public PhoneNumberAlreadyExist (string phoneNumber)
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
			await this.DismissAsync (false);
		}

		async void LogInClicked(object sender, System.EventArgs e)
		{
			// The dismissal is awaited, so GoToSignIn runs after the page is gone.
			await this.DismissAsync(false);

			if (GoToSignIn != null) {
				GoToSignIn ();
			}
		}
	}
}
