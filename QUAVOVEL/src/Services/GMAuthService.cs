/*
 * Wraps the "Auth" group of remote calls: requesting SMS codes, verifying a phone, resetting a
 * PIN, registering and logging in. Each method builds a dictionary of named parameters and passes
 * it, with an action name, to the inherited Get or Post. The dictionaries returned by registration
 * and login go to GMAccountService, which turns them into a token and a profile. UserAlreadyExists
 * and InvalidPIN read GetLastServerErrorMessage, so their answers concern whichever request ran
 * last.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using QUAVOVEL.Models;

namespace QUAVOVEL.Services
{
    public class GMAuthService : GMBaseService
    {
        /// <summary>
        /// These texts are matched case-insensitively as substrings of the server error, so extra
        /// text around them still matches.
        /// </summary>
        private const string UserAlreadyExistsMessage = "Account already exists";
        private const string InvalidPasswordMessage = "Could not sign you in";

        /// <summary>
        /// Key names under which each value is sent to the service.
        /// </summary>
        private const string PhoneNumberParameter = "PhoneNumber";
        private const string CountryCodeParameter = "PhoneCountryCode";
        private const string HashParameter = "Hash";
        private const string SMSCodeParameter = "SmsCode";
        private const string PINParameter = "Password";
        private const string NewPINParameter = "NewPassword";
        private const string NameParameter = "Name";
        private const string EmailParameter = "Email";

        private const string SMSCodeKey = "code";

        public GMAuthService()
            : base("Auth")
        {
            AllowReauthorize = false;
        }

        public async Task<SMSCodeResult> GetSMSCode(string phoneNumber, string countryCode, bool allowExistingPhone)
        {
            var parameters = new Dictionary<string, object>() { { PhoneNumberParameter, phoneNumber } };
            // The country code is optional here: when it is null or empty the key is left out
            // rather than sent empty.
            if (!String.IsNullOrEmpty(countryCode))
            {
                parameters.Add(CountryCodeParameter, countryCode);
            }

            SMSCodeResult result = null;
            // With allowExistingPhone, the "code" action returns a bare string, and its
            // surrounding double quotes are trimmed. For example, "\"4821\"" becomes 4821. The
            // result is then built locally with status OK and a PIN account type. Otherwise the
            // "sms" response is read as an SMSCodeResult directly.
            if (allowExistingPhone)
            {
                string code = await Get<string>(parameters, SMSCodeKey);
                result = new SMSCodeResult(code.Trim('\"'), QUAVOVEL.ViewModels.AuthResponse.OK, QUAVOVEL.ViewModels.AccountType.PinAccount);
            }

            else
            {
                result = await Get<SMSCodeResult>(parameters, "sms");
            }

            return result;
        }

        public async Task VerifyPhone(string phoneNumber, string countryCode, string smsCode, string hash)
        {
            // Unlike GetSMSCode, the country code is always sent, even when it is null or empty.
            var parameters = new Dictionary<string, object>() { { PhoneNumberParameter, phoneNumber },
                                                                { CountryCodeParameter, countryCode },
                                                                { SMSCodeParameter, smsCode },
                                                                {HashParameter, hash}};

            // The response bytes are discarded, so the caller sees only whether the awaited Post
            // completes.
            await Post<byte[]>(parameters, "verify");
        }

        public async Task ForgotPIN(string phoneNumber, string countryCode, string smsCode, string newPIN, string hash)
        {
            // The replacement PIN goes under the NewPassword key, not under Password.
            var parameters = new Dictionary<string, object>() { { PhoneNumberParameter, phoneNumber },
                                                                { CountryCodeParameter, countryCode },
                                                                { SMSCodeParameter, smsCode },
                                                                { NewPINParameter, newPIN },
                                                                {HashParameter, hash}};

            await Post<byte[]>(parameters, "forgot");
        }

        public async Task<Tuple<GMAuthToken, GMUserProfile>> RegisterNewUser(string phone, string countryCode, string smsCode, string PIN, string email, string name, string hash)
        {
            // The PIN travels under the Password key. Email and name are added below only when
            // they are non-empty.
            var parameters = new Dictionary<string, object>() { { PhoneNumberParameter, phone }, { CountryCodeParameter, countryCode }, { HashParameter, hash }, { PINParameter, PIN }, { SMSCodeParameter, smsCode } };
            if (!String.IsNullOrEmpty(email))
            {
                parameters.Add(EmailParameter, email);
            }
            if (!String.IsNullOrEmpty(name))
            {
                parameters.Add(NameParameter, name);
            }


            var registerResult = await Post<Dictionary<string, object>>(parameters, "create");
            // The same response dictionary is parsed twice: once for the token and once for the
            // profile.
            return new Tuple<GMAuthToken, GMUserProfile>(GMAccountService.GetAuthTokenFromServiceResult(registerResult), GMAccountService.GetProfileDataFromServiceResult(registerResult));
        }

        public Task<Tuple<GMAuthToken, GMUserProfile>> LogIn(GMUser user)
        {
            // Forwards the user's stored phone, country ISO code and PIN. The ISO code is sent as
            // the country code parameter.
            return LogIn(user.Phone, user.PhoneCountryISOCode, user.PIN);
        }

        public async Task<Tuple<GMAuthToken, GMUserProfile>> LogIn(string phoneNumber, string phoneCountryCode, string pin)
        {
            var loginParameters = new Dictionary<string, object>() { { PhoneNumberParameter, phoneNumber }, { CountryCodeParameter, phoneCountryCode }, { PINParameter, pin } };
            var loginResult = await Post<Dictionary<string, object>>(loginParameters, "login");
            return new Tuple<GMAuthToken, GMUserProfile>(GMAccountService.GetAuthTokenFromServiceResult(loginResult), GMAccountService.GetProfileDataFromServiceResult(loginResult));
        }

        public bool UserAlreadyExists()
        {
            string serverError = GetLastServerErrorMessage();
            // Both sides are lowercased before the substring check. For example, "Error: ACCOUNT
            // ALREADY EXISTS." yields true, while a null or empty error yields false.
            return (!String.IsNullOrEmpty(serverError) && serverError.ToLower().Contains(UserAlreadyExistsMessage.ToLower()));
        }

        public bool InvalidPIN()
        {
            string serverError = GetLastServerErrorMessage();
            // This is the same check against "could not sign you in", so any error containing that
            // phrase counts as a wrong PIN.
            return (!String.IsNullOrEmpty(serverError) && serverError.ToLower().Contains(InvalidPasswordMessage.ToLower()));
        }
    }
}
