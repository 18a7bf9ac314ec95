/*
 * Handles PIN log-in, automatic log-in with the stored user, and PIN change. Each Begin method
 * does nothing while IsLoading is set. Otherwise it runs its service call on a background task,
 * then clears IsLoading and calls back on the main thread. On success, log-in stores the returned
 * token and profile on App.CurrentUser and saves the user.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	public class GMLogInViewModel : GMRegistrationBaseViewModel
	{
		public GMLogInViewModel() : base()
		{

		}

		/// <summary>
		/// Prefills the form from a saved user's phone, PIN and country, marking the country as
		/// already detected.
		/// </summary>
		public GMLogInViewModel(GMUser existingUser)
		{
			PhoneNumber = existingUser.Phone;
			PIN = existingUser.PIN;
			PhoneCountry = new GMCountry(existingUser.PhoneCountryISOCode);
			IsCountryDetected = true;
		}

		public void BeginLogIn(Action<AuthResponse> callback)
		{
			if (IsLoading) return;
			IsLoading = true;

			Task.Run(async () => {
				var response = await LogIn(false);
				Device.BeginInvokeOnMainThread(() => {
					IsLoading = false;
					if (callback != null) {
						callback(response);
					}
				});
			});
		}

		public void BeginChangePin(Action callback)
		{
			if (IsLoading) return;
			IsLoading = true;

			Task.Run(async () => {
				var changed = await ChangePin();
				Device.BeginInvokeOnMainThread(() => {
					IsLoading = false;
					if (changed && callback != null) {
						callback();
					}
				});
			});
		}

		public void BeginAutoLogIn(Action<AuthResponse> callback)
		{
			if (IsLoading) return;
			IsLoading = true;

			Task.Run(async () => {
				var response = await LogIn(true);
				Device.BeginInvokeOnMainThread(() => {
					IsLoading = false;
					if (callback != null) {
						callback(response);
					}
				});
			});
		}

		async Task<AuthResponse> LogIn(bool useStoredUser)
		{
			var service = new GMAuthService();
			var result = AuthResponse.OK;
			try {
				var user = App.CurrentUser;
				Tuple<GMAuthToken, GMUserProfile> authUser = null;
				// Auto log-in sends the stored user as is. Manual log-in sends the entered phone,
				// country and PIN, and only that path copies the form's values onto the user.
				if (useStoredUser) {
					authUser = await service.LogIn(user);
				} else {
					authUser = await service.LogIn(PhoneNumber, CountryISOCode, PIN);
				}
				var token = authUser.Item1;
				var profile = authUser.Item2;
				user.AuthToken = token;
				user.Profile = profile;
				if (!useStoredUser) {
					UpdateUserData(user);
				}
				user.Save();
			} catch (Exception ex) {
				// Defaults to ServerError. A 404 becomes UserNotFound, and a 401 becomes
				// InvalidPIN only when the service reports the PIN as invalid.
				result = AuthResponse.ServerError;
				if (service.LastStatusCode == System.Net.HttpStatusCode.NotFound)
					result = AuthResponse.UserNotFound;
				if (service.LastStatusCode == System.Net.HttpStatusCode.Unauthorized && service.InvalidPIN())
					result = AuthResponse.InvalidPIN;
				GMLog.Log("User log in error: {0}", ex);
				GMLog.Log("server status code: {0}", service.LastStatusCode); 
			}
			return result;
		}

		/// <summary>
		/// Failures are only logged, and BeginChangePin runs its callback only when this returns
		/// true.
		/// </summary>
		async Task<bool> ChangePin()
		{
			var service = new GMAuthService();
			var result = false;
			try {
				// Sends the SMS code, hash and new PIN through the forgot-PIN call; reaching the
				// next line means it completed.
				await service.ForgotPIN(PhoneNumber, CountryISOCode, EnteredSMSCode, PIN, Hash);
				result = true;
			} catch (Exception ex) {
				GMLog.Log("Change PIN failed {0}", ex);
			}
			return result;
		}
	}
}
