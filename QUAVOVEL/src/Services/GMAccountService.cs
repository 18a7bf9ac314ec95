/*
 * Wraps the account, payment-card and login endpoints of the server service base, turning each
 * response dictionary into app models and updating shared app state. Card listing stores its
 * result on App.CurrentUser, and both sign-in paths switch payments on or off in App.Configuration
 * according to the PaymentEnabled flag. The two static helpers map any response dictionary to a
 * GMAuthToken or a GMUserProfile, so the sign-in and password-recovery calls share them. The Is…
 * checks read the last status code and error message kept by the base service, so they only give a
 * meaningful answer right after a failed request.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using System.Collections.Generic;
using QUAVOVEL.Utils;
using System.Linq;

namespace QUAVOVEL.Services
{
	public class GMAccountService : GMBaseService
	{
		#region Response keys

		/// <summary>
		/// Keys read from each card dictionary returned by the payment endpoint; each one feeds a
		/// single GMCreditCard property in GetCards.
		/// </summary>
		private const string CardIDKey = "Id";
		private const string TicketIDKey = "TicketIdentifier";
		private const string MaskedCardNumberKey = "MaskedCardNumber";
		private const string CardTypeKey = "CardTypeName";
		private const string CardTypeIdKey = "CardType";
		private const string ExpirationMonthKey = "ExpireMonth";
		private const string ExpirationYearKey = "ExpireYear";
		private const string IsDefaultKey = "isDefault";

		#endregion

		#region Request parameters

		/// <summary>
		/// Names of the form fields sent in request bodies or queries; PhoneParameter and
		/// PhoneCountryISOParameter are also read back as response keys in ConvertAccountToUsePIN.
		/// </summary>
		private const string EmailParameter = "Email";
		private const string PhoneParameter = "PhoneNumber";
		private const string PhoneCountryISOParameter = "PhoneCountryCode";
		private const string PasswordParameter = "Password";
		private const string ConfirmPasswordParameter = "ConfirmPassword";
		private const string AccessTokenParameter = "AccessToken";
		private const string CodeParameter = "Code";

		#endregion

		#region Common keys

		/// <summary>
		/// Keys read from sign-in and recovery responses by the two static mapping helpers.
		/// </summary>
		private const string PictureURLKey = "ProfilePictureUrl";
		private const string NameKey = "Name";
		private const string EmailKey = "Email";
		private const string PhoneKey = "Phone";
		private const string LevelKey = "Level";
		private const string PaymentEnabledKey = "PaymentEnabled";
		private const string TokenKey = "Token";
		private const string PushTokenKey = "PushToken";
		private const string TokenExpiresKey = "ExpiresUTC";
		private const string RequiresValidationKey = "RequiresValidation";

		#endregion

		#region Responses

		/// <summary>
		/// Substrings looked for, case-insensitively, in the server's error message after a 400
		/// response; FacebookUserMessage also serves as the endpoint path in AuthorizeFB.
		/// </summary>
		private const string AlreadyRegisteredMessage = "This phone number is already registered";
		private const string NeedsPhoneNumberMessage = "Phonenumber is not valid";
		private const string FacebookUserMessage = "Facebook";

		#endregion

		#region Public methods

		/// <summary>
		/// Each dictionary in the response becomes one card. A property whose callback never runs
		/// keeps the GMCreditCard default value.
		/// </summary>
		public async Task<List<GMCreditCard>> GetCards()
		{
			List<GMCreditCard> result = new List<GMCreditCard> ();

			foreach (var serviceResult in await Get<List<Dictionary<string, object>>> (null, "payment")) {

				GMCreditCard card = new GMCreditCard ();

				serviceResult.ExtractValueFromServiceResult (CardIDKey, (a) => {card.Id = a.ParseInt ();});
				serviceResult.ExtractValueFromServiceResult (TicketIDKey, (a) => {card.TicketIdentifier = a.ToString ();});
				serviceResult.ExtractValueFromServiceResult (MaskedCardNumberKey, (a) => {card.MaskedCardNumber = a.ToString ();});
				serviceResult.ExtractValueFromServiceResult (CardTypeIdKey, (a) => {card.CardType = a.ParseInt ();});
				serviceResult.ExtractValueFromServiceResult (CardTypeKey, (a) => {card.CardTypeName = a.ToString ();});
				serviceResult.ExtractValueFromServiceResult (ExpirationMonthKey, (a) => {card.ExpireMonth = a.ToString ();});
				serviceResult.ExtractValueFromServiceResult (ExpirationYearKey, (a) => {card.ExpireYear = a.ToString ();});
				serviceResult.ExtractValueFromServiceResult (IsDefaultKey, (a) => {card.IsDefault = a.ParseBoolean ();});

				result.Add (card);
			}

			// When exactly one card exists it is marked default, whatever the server's isDefault
			// says.
			if (result.Count == 1) {
				result [0].IsDefault = true;
			}

			// Replaces the user's whole payment-method list, so removed cards disappear locally
			// too.
			App.CurrentUser.PaymentMethods = result;

			return result;
		}

		public async Task DeleteCard(int id)
		{
			// For id 42 this builds "?Id=42", so the request goes to "payment?Id=42".
			var requestString = string.Format ("?{0}={1}", CardIDKey, id.ToString ());
			await Delete<Dictionary<string, object>> (null, "payment"+ requestString);
		}

		public async Task SetDefaultPaymentMethod(int id)
		{
			var requestString = string.Format ("?{0}={1}", CardIDKey, id.ToString ());
			// Selecting the default card is sent as a GET with the id in the query, in the same
			// form as DeleteCard.
			await Get<Dictionary<string, object>> (null, "payment/setDefault"+ requestString);
		}

		public GMAccountService():base("Account")
		{
		}

		/// <summary>
		/// Facebook users go to AuthorizeFB. Everyone else is registered through the "Create" post,
		/// with the password sent both as Password and as ConfirmPassword.
		/// </summary>
		[Obsolete("Use GMAuthService instead")]
		public async Task<Tuple<GMAuthToken, GMUserProfile>> Authorize (GMUser user)
		{
		    if (user.IsFacebookUser)
		    {
		        return await AuthorizeFB(user);
		    }

            if (!string.IsNullOrEmpty(user.Email))
            {
                // Surrounding whitespace is removed before sending; a null or empty email is sent
                // unchanged.
                user.Email = user.Email.Trim();
            }

            var requestParameters = new Dictionary<string, object> {
				{EmailParameter, user.Email},
				{PasswordParameter, user.Password},
				{ConfirmPasswordParameter, user.Password},
			};

			if(!string.IsNullOrEmpty(user.Phone))
			{
				requestParameters.Add(PhoneParameter, user.Phone);
			}

			if(!string.IsNullOrEmpty(user.PhoneCountryISOCode))
			{
				// Country codes are upper-cased, so "de" is sent as "DE".
				requestParameters.Add(PhoneCountryISOParameter, user.PhoneCountryISOCode.ToUpper());
			}

			var serviceResult = await Post<Dictionary<string, object>> (requestParameters, "Create");

			// If the response has no PaymentEnabled value the flag stays false and payments are
			// disabled.
			bool paymentEnabled = false;
			serviceResult.ExtractValueFromServiceResult(PaymentEnabledKey, (a)=> paymentEnabled = a.ParseBoolean());

			if (paymentEnabled) {
				App.Configuration.EnablePayments ();
			} else {
				App.Configuration.DisablePayments ();
			}

			return new Tuple<GMAuthToken, GMUserProfile> (GetAuthTokenFromServiceResult (serviceResult), GetProfileDataFromServiceResult (serviceResult));
		}

		/// <summary>
		/// Signs in with the Facebook access token by posting to the "Facebook" path. Phone fields
		/// are added only when non-empty, but an empty email is still sent, since only null is
		/// skipped.
		/// </summary>
		public async Task<Tuple<GMAuthToken, GMUserProfile>> AuthorizeFB (GMUser user)
		{
			var requestParameters = new Dictionary<string, object> {
				{AccessTokenParameter, user.FacebookToken},
			};
			
			if(!string.IsNullOrEmpty(user.Phone))
			{
				requestParameters.Add(PhoneParameter, user.Phone);
			}

			if (!string.IsNullOrEmpty (user.PhoneCountryISOCode)) {
				requestParameters.Add (PhoneCountryISOParameter, user.PhoneCountryISOCode.ToUpper ());
			}

			if (user.Email != null) {
				requestParameters.Add (EmailParameter, user.Email);
			}

			var serviceResult = await Post<Dictionary<string, object>> (requestParameters, FacebookUserMessage);

			bool paymentEnabled = false;
			serviceResult.ExtractValueFromServiceResult(PaymentEnabledKey, (a)=> paymentEnabled = a.ParseBoolean());

			if (paymentEnabled) {
				App.Configuration.EnablePayments ();
			} else {
				App.Configuration.DisablePayments ();
			}

            return new Tuple<GMAuthToken, GMUserProfile> (GetAuthTokenFromServiceResult (serviceResult), GetProfileDataFromServiceResult (serviceResult));
		}

		/// <summary>
		/// Returns true whenever the post completes; the response body is not read.
		/// </summary>
		public async Task<bool> VerifyPhone (string code, string phoneNumber, string phoneCountryCode)
		{
			var requestParameters = new Dictionary<string, object> {
				{CodeParameter, code},
			};

			if (phoneNumber != null) {
				requestParameters.Add (PhoneParameter, phoneNumber);
			}

			if (!string.IsNullOrEmpty (phoneCountryCode)) {
				requestParameters.Add (PhoneCountryISOParameter, phoneCountryCode.ToUpper ());
			}
			
			await Post<byte[]> (requestParameters, "verifyPhone");
			
			return true;
		}

		/// <summary>
		/// The PIN is sent as the Password field. The country code is sent as given, without the
		/// upper-casing other methods apply. The result pairs the phone number and country code
		/// echoed by the server: the number is null and the code is empty if the keys are absent.
		/// </summary>
		public async Task<Tuple<string,string>> ConvertAccountToUsePIN (string phoneNumber, string countryCode, string pin)
		{
			var requestParameters = new Dictionary<string, object> {
				{PhoneParameter, phoneNumber},
				{PasswordParameter, pin},
			};

			if (!string.IsNullOrEmpty(countryCode)) {
				requestParameters.Add (PhoneCountryISOParameter, countryCode);
			}

            var serviceResult = await Post<Dictionary<string, object>> (requestParameters, "convert");
			string resultNumber = null;
			string resultCountryCode = String.Empty;

			serviceResult.ExtractValueFromServiceResult (PhoneParameter, (a) => resultNumber = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (PhoneCountryISOParameter, (a) => resultCountryCode = a.ToString ());

			return new Tuple<string, string> (resultNumber, resultCountryCode);
		}

		/// <summary>
		/// The value is sent under the Email key whether it is an email or a phone number, using a
		/// GET. The result is null when the response carries no Token.
		/// </summary>
		public async Task<GMAuthToken> GetPasswordRecoveryCode (string emailOrPhone, string phoneCountryCode = null)
		{
			var requestParameters = new Dictionary<string, object> {
				{EmailParameter, emailOrPhone},
			};

			if (!string.IsNullOrEmpty (phoneCountryCode)) {
				requestParameters.Add (PhoneCountryISOParameter, phoneCountryCode.ToUpper ());
			}

			var serviceResult = await Get<Dictionary<string, object>> (requestParameters, "RecoverPassword");

			return GetAuthTokenFromServiceResult (serviceResult);
		}

		public async Task ChangePassword (string recoveryCode, string newPassword)
		{
			var requestParameters = new Dictionary<string, object> {
				{CodeParameter, recoveryCode},
				{PasswordParameter, newPassword},
			};

			await Post<byte[]> (requestParameters, "ChangePassword");
		}

		/// <summary>
		/// An absent RequiresValidation leaves needsValidation true, so the token counts as not
		/// validated. An absent expiry leaves DateTime.MinValue. Null is returned whenever Token is
		/// missing, even if other keys are present.
		/// </summary>
		public static GMAuthToken GetAuthTokenFromServiceResult (Dictionary<string, object> serviceResult)
		{
			string token = null;
			DateTime tokenExpires = DateTime.MinValue;
			bool needsValidation = true;

			serviceResult.ExtractValueFromServiceResult (TokenKey, (a) => token = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (RequiresValidationKey, (a) => {
				if (a is bool) {
					needsValidation = (bool)a;
				} else {
					// A non-bool value must read "True" or "False" in any casing, or bool.Parse
					// throws.
					needsValidation = bool.Parse(a.ToString());
				}
			});
			serviceResult.ExtractValueFromServiceResult(TokenExpiresKey, (a) => {
				if (a is DateTime) {
					tokenExpires = (DateTime)a;
				} else {
					// String expiries must match ServerDateFormat exactly and are parsed with the
					// invariant culture, independent of the device locale.
					tokenExpires = DateTime.ParseExact(a.ToString(), ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
				}
			});
			string pushToken = null;
			serviceResult.ExtractValueFromServiceResult (PushTokenKey, (a) => pushToken = a.ToString ());
			if (token == null) {
				return null;
			}
			return new GMAuthToken () { Token = token, ExpirationDate = tokenExpires, IsValidated = !needsValidation , ParseChannelName = pushToken};
		}

		/// <summary>
		/// Always returns a profile object; fields missing from the response keep their defaults.
		/// </summary>
		public static GMUserProfile GetProfileDataFromServiceResult (Dictionary<string, object> serviceResult)
		{
			GMUserProfile result = new GMUserProfile ();

			serviceResult.ExtractValueFromServiceResult (NameKey, (a) => result.Name = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (EmailKey, (a) => result.Email = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (PhoneKey, (a) => result.Phone = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (PictureURLKey, (a) => result.PictureURL = a.ToString ());
			serviceResult.ExtractValueFromServiceResult (LevelKey, (level) => {
				if (level is int) {
					result.Level = (int)level;
				} else {
					// Non-int levels, such as a long 3 or the string "3", are converted with
					// Convert.ToInt32.
					result.Level = Convert.ToInt32(level);
				}
            });

			return result;
		}

		/// <summary>
		/// True only when the last response was a 400 whose message contains the already-registered
		/// text, compared in lower case.
		/// </summary>
		public bool IsUserAlreadyRegistered ()
		{
			if ((int)LastStatusCode == 400) {
				var message = GetLastServerErrorMessage ();
				if (!string.IsNullOrWhiteSpace (message) && message.ToLower ().Contains (AlreadyRegisteredMessage.ToLower ())) {
					return true;
				}
			}

			return false;
		}

		public bool IsPhoneNumberMissing ()
		{
			if ((int)LastStatusCode == 400) {
				var message = GetLastServerErrorMessage ();
				if (!string.IsNullOrWhiteSpace (message) && message.ToLower ().Contains (NeedsPhoneNumberMessage.ToLower ())) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}

		/// <summary>
		/// Matches any 400 message containing "facebook" in any casing.
		/// </summary>
		public bool IsFacebookUser ()
		{
			if ((int)LastStatusCode == 400) {
				var message = GetLastServerErrorMessage ();
				if (!string.IsNullOrWhiteSpace (message) && message.ToLower ().Contains (FacebookUserMessage.ToLower ())) {
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
