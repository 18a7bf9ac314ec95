/*
 * Carries the server's answer to an SMS code check: a hash, an auth outcome, an account type and
 * optional user details. The three static results are shared instances for the common outcomes.
 */
using Newtonsoft.Json;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Models
{
    public class SMSCodeResult
    {
        public static readonly SMSCodeResult OKResult = new SMSCodeResult(null, AuthResponse.OK, AccountType.Unknown);
        public static readonly SMSCodeResult AlreadyExistsResult = new SMSCodeResult(null, AuthResponse.UserAlreadyExists, AccountType.Unknown);
        public static readonly SMSCodeResult OtherErrorResult = new SMSCodeResult(null, AuthResponse.OtherError, AccountType.Unknown);

        [JsonProperty(PropertyName = "Hash")]
        public string Hash { get; private set; }

        public AuthResponse AuthResponse { get; set; }

        [JsonProperty(PropertyName = "AccountType")]
        public AccountType AccountType { get; private set; }

        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// The parameterless constructor starts with OK and Unknown. Deserialized JSON then fills
        /// the marked properties.
        /// </summary>
        public SMSCodeResult()
        {
            AuthResponse = AuthResponse.OK;
            AccountType = AccountType.Unknown;
        }

        public SMSCodeResult(string hash, AuthResponse authResponse, AccountType accountType)
        {
            Hash = hash;
            AuthResponse = authResponse;

            AccountType = accountType;

            // A non-empty hash overrides the given accountType and sets it to NewAccount. A null
            // or empty hash keeps the value that was passed in.
            if (!string.IsNullOrEmpty (Hash))
            {
                AccountType = AccountType.NewAccount;
            }
        }
    }
}
