/*
 * Drives a two-step password recovery: first request a recovery code by email or phone, then
 * submit that code with a new password. RequestCode sends the code request, stores the returned
 * token on App.CurrentUser and posts a "CodeSent" notification. ChangePassword sends the code and
 * new password, updates the stored user and, when authorized, refreshes its email from the
 * profile. Both run off the UI thread through Task.Run and push property changes and callbacks
 * back through Device.BeginInvokeOnMainThread. IsLoading guards the code request, while IsSaving
 * plus an interlocked flag guard the password change.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Pages;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.UI;

namespace QUAVOVEL.ViewModels
{
	public class GMPasswordRecoveryViewModel : GMBaseViewModel
	{
		#region Constructor

		public GMPasswordRecoveryViewModel(GMBasePage parentPage, bool usePhoneToRecover = true)
			: base((ContentPage)parentPage)
		{
			phoneInputValue = string.Empty;

			if (usePhoneToRecover)
			{
				// Phone mode starts at GMCountry.Empty, so DetectCountry will fill it in and
				// PhoneNumber leaves out a prefix until then.
				Country = GMCountry.Empty;
			}
		}

		#endregion

		#region Properties

		bool isSaving;

		public bool IsSaving
		{
			get { return isSaving;  }
			set
			{
				if (isSaving != value)
				{
					isSaving = value;
					NotifyPropertyChanged("IsSaving");
				}
			}
		}

		string phoneInputValue;
		public string PhoneInputValue
		{
			get { return phoneInputValue; }
			set
			{
				if (phoneInputValue != value)
				{
					phoneInputValue = value;
					NotifyPropertyChanged("PhoneInputValue");
					// PhoneNumber is derived from this value, so its change is raised too.
					NotifyPropertyChanged("PhoneNumber");
				}
			}
		}

		string email;
		public string Email
		{
			get { return email; }
			set
			{
				if (email != value)
				{
					email = value;
					NotifyPropertyChanged("Email");
				}
			}
		}

		public string PhoneNumber
		{
			get
			{
				// With a country set and input " 600 ", the result is that country's PhoneCode
				// followed by "600"; trimming strips only outer whitespace.
				if (Country != GMCountry.Empty)
					return String.Format("{0}{1}", Country.PhoneCode, PhoneInputValue.Trim());
				return PhoneInputValue.Trim();
			}
		}

		GMCountry country;
		public GMCountry Country
		{
			get { return country; }
			set
			{
				if (country != value)
				{
					country = value;
					NotifyPropertyChanged("Country");
					// The newly assigned country object is also asked to raise its own change
					// notifications.
					country.NotifyChangesManual();
				}
			}
		}

		string serverCode;
		public string ServerCode
		{
			get { return serverCode; }
			set
			{
				if (serverCode != value)
				{
					serverCode = value;
					NotifyPropertyChanged("ServerCode");
				}
			}
		}

		public String UserCode { get; set; }
		public String NewPassword { get; set; }
		public String ConfirmPassword { get; set; }

		public bool CodeRequested { get; set; }

		#endregion

		#region Commands

		public void DetectCountry()
		{
			// Detection runs only while no country is chosen. The result is assigned on the main
			// thread because setting Country raises UI-bound notifications.
			if (Country == GMCountry.Empty)
			{
				Task.Run(() =>
				{
					GMCountry.AutoDetectCountry(c => Device.BeginInvokeOnMainThread(() => 
					{
						Country = c; }));
				});
			}
		}

		public void ClearUser()
		{
			App.CurrentUser.AuthToken = null;
		}

		Command requestCodeCommand;
		public Command RequestCodeCommand
		{
			get
			{
				// The command ignores the result and never sets IsLoading, although RequestCode
				// still clears it when done.
				return requestCodeCommand ?? (requestCodeCommand = new Command(() => Task.Run(async () => await RequestCode())));
			}
		}

		public void RequestRecoveryCode(Action successCallback, Action<String> errorCallback)
		{
			// Calls made while a request is in flight are ignored; RequestCode resets IsLoading on
			// the main thread when it finishes. Null callbacks are simply skipped.
			if (IsLoading)
			{
				return;
			}

			IsLoading = true;

			Task.Run(async () =>
			{
				var result = await RequestCode();

				if (result != null)
				{
					var success = result.Item1;
					var errorMessage = result.Item2;

					if (success)
					{
						if (successCallback != null)
							Device.BeginInvokeOnMainThread(successCallback);
					}
					else if (errorCallback != null)
					{
						Device.BeginInvokeOnMainThread(() => errorCallback(errorMessage));
					}
				}
			});
		}

		async Task<Tuple<bool, string>> RequestCode()
		{
			var success = false;
			String error = null;

			var service = new GMAccountService();

			GMAuthToken token = null;

			try
			{
				// A non-empty Email takes priority over the phone number, and in email mode no ISO
				// code is sent.
				var useEmail = !String.IsNullOrEmpty(Email);

				token = await service.GetPasswordRecoveryCode(useEmail ? Email : PhoneNumber, useEmail ? null : Country.ISOCode);
				success = true;
			}
			catch (Exception ex)
			{
				var errorTitle = LocalizationHelper.GetLocalizedString("Error");

				String errorMessage = null;
				// The 404 check comes before the Facebook check, so a 404 reports email not found
				// even for a Facebook user. Status 400 gives the same text, and any other failure
				// leaves the message null.
				if ((int)service.LastStatusCode == 404)
					errorMessage = LocalizationHelper.GetLocalizedString("Error_EmailNotFound");
				else if (service.IsFacebookUser())
					errorMessage = LocalizationHelper.GetLocalizedString("Error_ThisIsAFacebookUser");
				else if ((int)service.LastStatusCode == 400)
					errorMessage = LocalizationHelper.GetLocalizedString("Error_EmailNotFound");

				Utilities.AddDiagnosticData(ex, Email ?? PhoneNumber);
				InsightsHelper.ReportException(ex, true);
				ErrorHelper.LogError(errorTitle, "Cannot send recovery code: {0}", ex);
				error = errorMessage;
			}

			// Runs on both success and failure, so IsLoading always resets. The token stays null
			// when the call threw, so nothing is stored.
			Device.BeginInvokeOnMainThread(() =>
			{
				IsLoading = false;

				if (token != null)
				{
					token.IsValidated = true;

					App.CurrentUser.AuthToken = token;

					App.Services.NotificationManager.Send<GMNotification>(new GMNotification(),"CodeSent");
				}
			});

			return new Tuple<bool, string>(success, error);
		}

		Command changePasswordCommand;
		int changeInProgress;
		public Command ChangePasswordCommand
		{
			get
			{
				return changePasswordCommand ?? (changePasswordCommand = new Command(() => Task.Run(async () => await ChangePassword(null))));
			}
		}

		public void ChangePasswordWithCallback(Action<AuthorizationStatus, String, String> callback)
		{
			Task.Run(async () => await ChangePassword(callback));
		}

		async Task ChangePassword(Action<AuthorizationStatus, String, String> callback)
		{
			// CompareExchange flips changeInProgress from 0 to 1 atomically, so only one change
			// runs at a time; if IsSaving is already true, the method returns before taking the
			// flag.
			if (IsSaving || System.Threading.Interlocked.CompareExchange(ref changeInProgress, 1, 0) != 0)
			{
				return;
			}

			Device.BeginInvokeOnMainThread(() => IsSaving = true);

			var user = App.CurrentUser;
			var service = new GMAccountService();

			String errorTitle = null;
			String errorMessage = null;

			// Stays Unauthorized when the service call throws, so the callback then gets
			// Unauthorized along with the error texts.
			var status = AuthorizationStatus.Unauthorized;

			try
			{
				await service.ChangePassword(UserCode, NewPassword);

				user.Password = NewPassword;

				// Only an authorized user is saved and then given the profile's email. A failure
				// while fetching the profile also lands in the catch.
				if (user.AuthorizationStatus == AuthorizationStatus.Authorized)
				{
					user.Save(false);

					var profileService = new GMProfileService();
					var profile = await profileService.GetProfileData();
					if (profile != null && !string.IsNullOrEmpty(profile.Email))
					{
						user.Email = profile.Email;
						user.Save(false);
					}
				}

				status = user.AuthorizationStatus;
			}
			catch (Exception ex)
			{
				errorTitle = LocalizationHelper.GetLocalizedString("Error");

				String error = null;
				if ((int)service.LastStatusCode == 404)
					error = LocalizationHelper.GetLocalizedString("Error_CodeNotFound");

				Utilities.AddDiagnosticData(ex, UserCode);
				InsightsHelper.ReportException(ex, true);
				ErrorHelper.LogError("Unable to verify code", "{0}", ex);
				errorMessage = error;
			}

			Device.BeginInvokeOnMainThread(() =>
				{
					IsSaving = false;
					// The guard is released only after IsSaving clears, which lets a new change
					// start.
					System.Threading.Interlocked.Exchange(ref changeInProgress, 0);
					if (callback != null)
						callback(status,errorTitle,errorMessage);
				});
		}

		#endregion
	}
}
