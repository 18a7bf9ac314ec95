/*
 * Handles sign-in, registration and phone verification for the app's current user. Phone, country,
 * email and password inputs are bound onto the GMUser that ExecuteLoadDataCommand takes from
 * App.CurrentUser, so the setters that reach into user depend on that load having run. Register,
 * FetchFBProfile and VerifyPhoneWithCode run on background tasks through their Begin/VefiryPhone
 * wrappers and call GMAccountService or FacebookManager. They report back on the main thread
 * through caller-supplied callbacks. IsSaving acts as the shared busy flag: each operation returns
 * early while it is set, and raises and clears it through main-thread dispatches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using QUAVOVEL.Models;
using QUAVOVEL.Core;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using QUAVOVEL.UI;
using QUAVOVEL.Social;

namespace QUAVOVEL.ViewModels
{
	public class GMRegisterUserViewModel : GMBaseViewModel
	{
		public const string NeedsPhoneVerificationNotification = "NeedsPhoneVerification";
		public const string NeedsPhoneNumberNotification = "NeedsPhoneNumber";
		public const string SignedInNotification = "SignedIn";
		public const string PhoneVerifiedNotification = "PhoneVerified"; 
		public const string RegistrationErrorNotification = "RegistrationError"; 

		public static readonly List<String> AllCodes = new List<string>();

		GMUser user;

		/// <summary>
		/// Raw text typed by the user; the full number sent to the server is PhoneNumber, not this
		/// value.
		/// </summary>
		public string PhoneInputValue
		{
			get { return phoneInputValue; }
			set 
			{ 
				if (phoneInputValue != value)
				{
					phoneInputValue = value;
					NotifyPropertyChanged("PhoneInputValue");

					// PhoneNumber is derived from this input, so its change is raised too, and the
					// combined number is written into user.Phone at once.
					NotifyPropertyChanged("PhoneNumber");
					user.Phone = PhoneNumber;
				}
			}
		}
		string phoneInputValue;

		public string PhoneNumber
		{
			// The selected country's code is prefixed to the trimmed input, e.g. code "44" and
			// input " 7700 " give "447700"; with no country or GMCountry.Empty only the trimmed
			// input is returned, and a null input gives "".
			get { return Country != null && Country != GMCountry.Empty ? String.Format ("{0}{1}", Country.PhoneCode, (PhoneInputValue ?? string.Empty).Trim()) : (PhoneInputValue ?? string.Empty).Trim(); }
		}

		public string Email
		{
			get { return user.Email; }
			set { user.Email = value; }
		}

		public string Password
		{
			get { return user.Password; }
			set { user.Password = value; }
		}

		public string ConfirmPassword { get; set; }

		public GMAvatarViewModel Avatar { get; private set; }

		public bool IsSaving
		{
			get { return isSaving; }
			set 
			{ 
				if (isSaving != value)
				{
					isSaving = value;
					NotifyPropertyChanged("IsSaving");
				}
			}
		}
		bool isSaving;

		public string SMSCode
		{
			get { return smsCode; }
			set 
			{ 
				if (smsCode != value)
				{
					smsCode = value;
					NotifyPropertyChanged("SMSCode");
				}
			}
		}
		string smsCode;

		public GMCountry Country
		{
			get { return country; }
			set 
			{ 
				if (country != value)
				{
					country = value;

					// GMCountry.Empty leaves the stored ISO code unchanged instead of clearing it.
					if (country != GMCountry.Empty)
						user.PhoneCountryISOCode = country.ISOCode;

					// The phone is rebuilt only once something has been typed, so picking a
					// country first leaves user.Phone as it was.
					if (user != null && !string.IsNullOrEmpty(phoneInputValue))
						user.Phone = PhoneNumber;

					NotifyPropertyChanged ("Country");

					country.NotifyChangesManual();
				}
			}
		}
		GMCountry country;

		/// <summary>
		/// Chooses between registration and login wording for errors in Register; a new user also
		/// starts with GMCountry.Empty.
		/// </summary>
		bool IsNewUser;

		public bool NeedsEmail { get; private set; }
		public bool NeedsPhone { get; private set; }


		public GMRegisterUserViewModel(ContentPage parentPage, bool isNewUser = false, bool needsPhone = false) : base(parentPage)
		{
			this.phoneInputValue = string.Empty;
			this.IsNewUser = isNewUser;

			this.NeedsPhone = needsPhone;

			if (isNewUser)
				Country = GMCountry.Empty;

			LoadIfNeeded(null);
		}

		public void ClearFacebookToken()
		{
			user.FacebookToken = null;
		}

		public void ClearPassword()
		{
			user.Password = null;
		}

		/// <summary>
		/// Detection only fills a missing country unless forced. It runs off the main thread, and
		/// the result is assigned back on the main thread because the Country setter raises
		/// property changes.
		/// </summary>
		public void DetectCountry(bool force = false)
		{
			if (Country == GMCountry.Empty || force)
			{
				Task.Run(() => 
					{
						GMCountry.AutoDetectCountry(c => 
							{
								Device.BeginInvokeOnMainThread(() => { Country = c; });
							});
					});
			}
		}

		/// <summary>
		/// Only asks the platform when no number has been entered. The found number is passed to
		/// the callback and nothing is assigned here.
		/// </summary>
		public void DetectPhoneNumber(Action<string> callback)
		{
			if (string.IsNullOrEmpty(PhoneNumber))
			{
				string phone = App.Services.PlatformHelper.GetPhoneNumber();
				if (!string.IsNullOrEmpty(phone)) {
					if (callback != null)
						callback(phone);
				}
			}
		}

		#region - Data Loading -

		public override Command LoadDataCommand
		{
			get { return loadUserCommand ?? (loadUserCommand = new Command(ExecuteLoadDataCommand)); }
		}
		Command loadUserCommand;

		void ExecuteLoadDataCommand()
		{
			if (IsLoading)
				return;

			IsLoading = true;

			// Binds this view model to the shared current-user object, so edits here change
			// App.CurrentUser directly.
			user = App.CurrentUser;

			// Computed once per load; a later change to Email does not update it.
			NeedsEmail = string.IsNullOrEmpty(user.Email);

			IsLoading = false;
			IsLoaded = true;
		}

		#endregion

		#region - Loading FB Profile -

		public void BeginFetchFBProfile(FacebookManager fbManager, Action<FacebookManager.FacebookResult<GMUserProfile>> callback)
		{
			Task.Run(async () => 
				{
					await FetchFBProfile(fbManager, callback);
				});
		}

		/// <summary>
		/// On any exception fbResult stays null, so IsSaving is cleared but the callback is
		/// skipped.
		/// </summary>
		async Task FetchFBProfile(FacebookManager fbManager, Action<FacebookManager.FacebookResult<GMUserProfile>> callback)
		{
			if (IsSaving)
				return;

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = true;
				});

			FacebookManager.FacebookResult<GMUserProfile> fbResult = null;

			try
			{
				fbResult = await GetFBProfileAsync(fbManager);
			}
			catch (Exception ex)
			{
				InsightsHelper.ReportException(ex, true);

				ErrorHelper.LogError("FB error", "Unable to fetch FB profile: {0}", ex);
			}

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = false;
					if (callback != null && fbResult != null)
						callback(fbResult);
				});
		}

		/// <summary>
		/// Turns the callback-based BeginGetFBProfile into an awaitable task that completes when
		/// the manager reports its result.
		/// </summary>
		Task<FacebookManager.FacebookResult<GMUserProfile>> GetFBProfileAsync(FacebookManager fbManager)
		{
			var tcs = new TaskCompletionSource<FacebookManager.FacebookResult<GMUserProfile>>();

			fbManager.BeginGetFBProfile(result => tcs.SetResult(result));

			return tcs.Task;
		}

		#endregion

		#region - Authorization/Registration -

		public void BeginAuthorize(Action<AuthorizationStatus, string, string> callback)
		{
			GMLog.LogMethod(GetType(), "BeginAuthorize");

			Task.Run(async () => 
				{
					await Register(callback);
				});
		}

		/// <summary>
		/// Returns silently if a save is already running, in which case the callback never fires.
		/// </summary>
		async Task Register(Action<AuthorizationStatus, string, string> callback)
		{
			if (IsSaving)
				return;

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = true;
				});

			var service = new GMAccountService();

			if (user.Password != null)
				user.Password = user.Password.Trim();

			var status = AuthorizationStatus.Unauthorized;
			string errorTitle = null;
			string errorMessage = null;

			try
			{
				// On success the token is stored first, because the authorization status checked
				// next is read from the user after the token is set.
				Tuple<GMAuthToken, GMUserProfile> authToken = await service.Authorize(user);

				user.AuthToken = authToken.Item1;

				if (user.AuthorizationStatus == AuthorizationStatus.Authorized)
				{
					user.Profile = authToken.Item2;
					// The server profile's phone replaces the locally built number before the user
					// is saved.
					user.Phone = authToken.Item2.Phone;

					user.Save();
				}

				status = user.AuthorizationStatus;
			}
			catch (Exception ex)
			{
				GMLog.Log("register error: {0}", ex);

				bool newUser = IsNewUser;

				// Maps the failure to a localized title and message. A 401 means wrong credentials
				// for login or an existing account for registration, and both become
				// WrongPassword. A missing phone becomes PhoneMissing with no message. A 404 or
				// network error gets the offline message only when the network is really
				// unavailable.
				string title = newUser ? LocalizationHelper.GetLocalizedString("Error_Registering") : LocalizationHelper.GetLocalizedString("Error_CannotLogIn_Title");
				string message = null;
				bool wrongPassword = false;

				if (service.LastStatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					if (!newUser)
					{
						title = LocalizationHelper.GetLocalizedString("Error_CannotLogIn_Title");
						message = LocalizationHelper.GetLocalizedString("Error_CannotLogIn_Message");
					}
					else
					{
						title = LocalizationHelper.GetLocalizedString("Error_UserAlreadyExists_Title");
						message = LocalizationHelper.GetLocalizedString("Error_UserAlreadyExists_Message");
					}

					wrongPassword = true;
				}
				else if (newUser && service.IsUserAlreadyRegistered())
				{
					title = LocalizationHelper.GetLocalizedString("Error_PhoneAlreadyRegistered_Title");
					message = LocalizationHelper.GetLocalizedString("Error_PhoneAlreadyRegistered_Message");
				}
				else if (service.IsPhoneNumberMissing())
				{
					status = AuthorizationStatus.PhoneMissing;
				}
				else if (service.LastStatusCode == System.Net.HttpStatusCode.NotFound || service.IsNetworkError())
				{
					if (!App.Services.PlatformHelper.IsNetworkAvailable())
					{
						title = LocalizationHelper.GetLocalizedString("Error_NetworkUnavailable_Title");
						message = LocalizationHelper.GetLocalizedString("Error_NetworkUnavailable_Message");
					}
				}

				if (wrongPassword)
				{
					status = AuthorizationStatus.WrongPassword;
				}
				else if (status == AuthorizationStatus.Error || status == AuthorizationStatus.Unauthorized)
				{
					Utilities.AddDiagnosticData(ex, service.GetDiagnosticData());

					InsightsHelper.ReportException(ex, true);

					ErrorHelper.LogError("Registration error", "{0}", ex);
				}

				errorTitle = title;
				errorMessage = message;
			}
			finally
			{
				service = null;
			}

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = false;

					if (callback != null)
						callback(status, errorTitle, errorMessage);
				});
		}

		#endregion

		#region - Phone Verification -

		/// <summary>
		/// The callback fires only when a verification actually ran, since VerifyPhoneWithCode
		/// returns null while another save is in progress.
		/// </summary>
		public void VefiryPhone(string code, Action<bool> callback)
		{
			Task.Run(async () => 
				{
					bool? result = await VerifyPhoneWithCode(code);

					if (result.HasValue && callback != null)
						Device.BeginInvokeOnMainThread(() => callback(result.Value));
				});
		}

		async Task<bool?> VerifyPhoneWithCode(string code)
		{
			if (IsSaving)
				return null;

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = true;
				});
			
			bool isVerified = false;

			try
			{
				var service = new GMAccountService();
				// Uses the number and ISO code already stored on the user, so the phone and
				// country must be set before verifying.
				isVerified = await service.VerifyPhone(code, user.Phone, user.PhoneCountryISOCode);

				if (isVerified)
				{
					// A verified code marks the existing auth token as validated and persists it;
					// any exception leaves isVerified false.
					user.AuthToken.IsValidated = true;
					user.Save();
				}
			}
			catch (Exception ex)
			{ 
				InsightsHelper.ReportException(ex, true);
				ErrorHelper.LogError("Verify error", "Unable to verify phone {0}: {1}", user.Phone, ex);
			}

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = false;
				});

			return isVerified;
		}

		#endregion

		/// <summary>
		/// Clears credentials and contact fields on the shared user in memory only; nothing here
		/// saves them.
		/// </summary>
		public void LogOut()
		{
			ConfirmPassword = null;

			user.FacebookToken = null;
			user.AuthToken = null;
			user.Password = null;
			user.Email = null;
			user.Phone = null;
		}
	}
}
