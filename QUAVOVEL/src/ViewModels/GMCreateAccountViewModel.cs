/*
 * Registers a new account or converts an existing one to PIN log-in. The service call runs on a
 * background task, and the AuthResponse is handed back on the main thread. Both paths write the
 * server's results into App.CurrentUser and save it. Any exception is reported and logged, then
 * returned as ServerError. IsLoading blocks a second call while one is in progress.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMCreateAccountViewModel : GMRegistrationBaseViewModel
	{
		public string Email { get; set; }
		public string Name { get; set; }

		public bool IsForConversion { get; private set; }
		public bool IsFullConversion { get; private set; }
		public bool OverwritePhoneAfterConversion { get; private set; }

		/// <summary>
		/// A conversion model starts with all three flags set, so BeginCreateAccount converts and
		/// the phone returned by the server may replace the entered one.
		/// </summary>
		public GMCreateAccountViewModel(bool isForConversion = false) : base()
		{
			IsForConversion = isForConversion;
			IsFullConversion = isForConversion;
			OverwritePhoneAfterConversion = isForConversion;
		}

		/// <summary>
		/// After this, ConvertAccount stores the entered number instead of the server's.
		/// </summary>
		public void ValidPhoneSet()
		{
			OverwritePhoneAfterConversion = false;
		}

		/// <summary>
		/// Sets only IsForConversion, so on a model built with isForConversion false,
		/// IsFullConversion stays false and BeginCreateAccount still registers a new user, now with
		/// this name and email.
		/// </summary>
		public void SetConversionData(string name, string email)
		{
			IsForConversion = true;
			Name = name;
			Email = email;
		}

		public void BeginCreateAccount(Action<AuthResponse> callback)
		{
			if (IsForConversion && IsFullConversion) {
				BeginConvertAccount(callback);
				return;
			}

			if (IsLoading) return;

			IsLoading = true;

			Task.Run(async () => {
				var response = await CreateAccount();
				Device.BeginInvokeOnMainThread(() => {
					if (callback != null) {
						callback(response);
					}
				});
			});
		}

		public void BeginConvertAccount(Action<AuthResponse> callback)
		{
			if (IsLoading) return;

			IsLoading = true;

			Task.Run(async () => {
				var result = await ConvertAccount();
				Device.BeginInvokeOnMainThread(() => {
					if (callback != null) {
						callback(result);
					}
				});
			});
		}

		async Task<AuthResponse> CreateAccount()
		{
			var service = new GMAuthService();
			var result = AuthResponse.OK;
			try {
				var authUser = await service.RegisterNewUser(PhoneNumber, CountryISOCode, EnteredSMSCode, PIN, Email, Name, Hash);
				var token = authUser.Item1;
				var profile = authUser.Item2;
				var user = App.CurrentUser;
				user.AuthToken = token;
				user.Profile = profile;
				UpdateUserData(user);
				user.Save();
			} catch (Exception ex) {
				result = AuthResponse.ServerError;
				ex.AddDiagnosticData(this);
				ex.AddDiagnosticData(service);
				InsightsHelper.ReportException(ex);
				GMLog.Log("Register user error: {0}", ex);
			}
			return result;
		}

		async Task<AuthResponse> ConvertAccount()
		{
			var service = new GMAccountService();
			var result = AuthResponse.OK;
			try {
				var newUserInfo = await service.ConvertAccountToUsePIN(PhoneNumber, CountryISOCode, PIN);
				var user = App.CurrentUser;
				user.Password = null;
				user.PIN = PIN;

				var retPhone = newUserInfo.Item1;
				var retCountryCode = newUserInfo.Item2 ?? String.Empty;
				bool phoneSet = false;
				// The server's number is used only if overwriting is still allowed, a country code
				// came back and the number matches that country; in any other case the entered
				// number and country are stored.
				if (OverwritePhoneAfterConversion && !String.IsNullOrEmpty(retCountryCode)) {
					var country = new GMCountry(retCountryCode);
					if (GMPhoneHelper.IsPhoneNumberFromCountry(retPhone, country)) {
						var onlyPhone = GMPhoneHelper.PhoneNumberWithoutPrefix(retPhone, country);
						user.Phone = onlyPhone;
						user.PhoneCountryISOCode = retCountryCode;
						phoneSet = true;
					}
				}
					
				if (!phoneSet) {
					user.Phone = PhoneNumber;
					user.PhoneCountryISOCode = CountryISOCode;
				}

				// The user is saved only when a country code ended up on it.
				if (!String.IsNullOrEmpty(user.PhoneCountryISOCode))
					user.Save();
			} catch (Exception ex) {
				result = AuthResponse.ServerError;
				ex.AddDiagnosticData(this);
				ex.AddDiagnosticData(service);
				InsightsHelper.ReportException(ex);
				GMLog.Log("Convert user error: {0}", ex);
			}
			return result;
		}
	}
}
