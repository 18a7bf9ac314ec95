using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Location;
using QUAVOVEL.Storage;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Represents a user of the application.
	/// </summary>
	public class GMUser : GMBaseModel
	{
		#region Constants

		// Separating string used in crypting the user data 
		// for storage into NSUserDefaults
		const string Separator = "#$||$#";

		// Keys under which the user data is stored in persistent storage
		const string AuthKeyStorageKey = "authKey";
		const string EmailStorageKey = "email";
		const string DeviceTokenKey = "deviceToken";
		const string DeviceIDKey = "deviceID";
		const string PasswordKey = "password";
		const string PhoneKey = "phone";
		const string FacebookIDKey = "fbID";
		const string FirstRunKey = "firstRun";
		const string PINKey = "pin";
		const string PhoneCountryCodeKey = "phoneCountryCode";

		public const string AvatarFileName = "avatar.jpg";

		#endregion

		#region Properties

		/// <summary>
		/// Dirty flag (needs save) as the state stored in Properties is different than persistent one
		/// </summary>
		bool isDirty;

		/// <summary>
		/// Device token last stored in persistent storage
		/// </summary>
		/// <value>The stored device token.</value>
		public string StoredDeviceToken
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the payment methods.
		/// </summary>
		/// <value>The payment methods.</value>
		public List<GMCreditCard> PaymentMethods {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the successful payments.
		/// </summary>
		/// <value>The successful payments.</value>
		public List<string> SuccessfulPayments { get; set; }

		/// <summary>
		/// Phone number
		/// </summary>
		string phone;
		public string Phone {
			get
			{
				return phone;
			}
			set
			{
				if (phone != value) {
					phone = value;

					// Setters that set isDirty mark the user for Save; Save writes nothing while
					// isDirty is false.
					isDirty = true;

					NotifyPropertyChanged ("Phone");
				}
			}
		}

		string pin;
		/// <summary>
		/// Gets or sets the PIN.
		/// </summary>
		/// <value>The PIN.</value>
		public string PIN
		{
			get
			{
				return pin;
			}
			set
			{
				if (pin != value) {

					// Remove additional whitespaces due to autocompletions
					pin = value;
					// Null is kept as null; only non-null values are trimmed.
					if (pin != null) {
						pin = pin.Trim ();
					}

					isDirty = true;

					NotifyPropertyChanged ("PIN");
				}
			}
		}

		/// <summary>
		/// Gets or sets the phone country ISO code.
		/// </summary>
		/// <value>The phone country ISO code.</value>
		string phoneCountryISOCode;
		public string PhoneCountryISOCode {
			get
			{
				return phoneCountryISOCode;
			}
			set
			{
				if (phoneCountryISOCode != value) {
					phoneCountryISOCode = value;

					isDirty = true;

					NotifyPropertyChanged ("PhoneCountryISOCode");
				}
			}
		}

		/// <summary>
		/// Gets the full phone number, with country prefix
		/// </summary>
		/// <value>The full phone number.</value>
		public string FullPhoneNumber
		{
			get
			{ 
				var number = Phone;

				// Phone must not be null here or StartsWith throws; numbers already starting with
				// "+" are used unchanged.
				if (!number.StartsWith ("+") && !String.IsNullOrEmpty (PhoneCountryISOCode)) {
					var countryPrefix = GMPhoneHelper.GetCountryPrefixForCountryCode (PhoneCountryISOCode);
					if (!String.IsNullOrEmpty (countryPrefix)) {
						// For example, Phone "1701234567" with a prefix of "49" gives
						// "+491701234567".
						number = "+" + countryPrefix + Phone;
					}
				}

				return number;
			}
		}

		string email;
		public string Email {
			get
			{
				return email;
			}
			set
			{
				if (email != value) {
					email = value;

					isDirty = true;

					NotifyPropertyChanged ("Email");
				}
			}
		}

		string profilePictureURL;
		public string ProfilePictureURL {
			get
			{
				return profilePictureURL;
			}
			set
			{
				if (profilePictureURL != value) {
					profilePictureURL = value;

					NotifyPropertyChanged ("ProfilePictureURL");
				}
			}
		}

		int level;
		/// <summary>
		/// Gets or sets the user level.
		/// </summary>
		/// <value>The level.</value>
		public int Level {
			get
			{
				return level;
			}
			set
			{
				if (level != value) {
					level = value;

					NotifyPropertyChanged ("Level");
				}
			}
		}

		string name;
		public string Name {
			get
			{
				return name;
			}
			set
			{
				if (name != value) {
					name = value;

					isDirty = true;

					NotifyPropertyChanged ("Name");
				}
			}
		}

		GMOrder currentOrder;
		public GMOrder CurrentOrder {
			get
			{
				return currentOrder;
			}
			set
			{
				if (currentOrder != value) {
					currentOrder = value;

					// Don't save orders yet

					NotifyPropertyChanged ("CurrentOrder");
				}
			}
		}

		GMPosition currentPosition;
		public GMPosition CurrentPosition {
			get
			{
				return currentPosition;
			}
			set
			{
				if (currentPosition != value) {
					currentPosition = value;

					NotifyPropertyChanged ("CurrentPosition");
				}
			}
		}

		string pushToken;
		// Push token used for notifications
		public string PushToken {
			get
			{
				return pushToken;
			}
			set
			{
				// While DeviceID is empty, the assignment counts as a change even when the token
				// is the same, so the user is marked dirty again.
				if (pushToken != value || String.IsNullOrEmpty (DeviceID)) {
					pushToken = value;

					isDirty = true;

					NotifyPropertyChanged ("PushToken");
				}
			}
		}

		/// <summary>
		/// The users password
		/// </summary>
		string password;
		public string Password {
			get
			{
				return password;
			}
			set
			{
				if (password != value) {
					password = value;

					isDirty = true;
				}
			}
		}

		/// <summary>
		/// FB access token
		/// </summary>
		string facebookToken;
		public string FacebookToken {
			get
			{
				return facebookToken;
			}
			set
			{
				if (facebookToken != value) {
					facebookToken = value;

					isDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the authorization token
		/// </summary>
		/// <value>The auth token.</value>
		public GMAuthToken AuthToken {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the device UUID.
		/// </summary>
		/// <value>The device ID.</value>
		public string DeviceID {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the user ID.
		/// </summary>
		/// <value>The user ID.</value>
		public string UserID {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the orders of the logged in user
		/// </summary>
		/// <value>The orders.</value>
		public ObservableCollection<GMOrder> Orders {
			get;
			set;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gets the parse channel to subscribe to for push notifications
		/// </summary>
		/// <returns>The parse channel.</returns>
		public List<string> GetParseChannels ()
		{
			var list = new List<string> ();

			// This fixed channel is always subscribed, and comes before the user-specific one.
			list.Add ("CPYOUR_CHANNEL_ID");

			if (!String.IsNullOrEmpty (ParseChannelName)) {
				list.Add (ParseChannelName);
			}

			return list;
		}

		/// <summary>
		/// Sets the profile.
		/// </summary>
		/// <value>The profile.</value>
		public GMUserProfile Profile {
			set
			{
				if (value != null) {
					Name = value.Name;

					Email = value.Email;
					Level = value.Level;

					ProfilePictureURL = value.PictureURL;
				}
			}
		}

		/// <summary>
		/// Gets the parse channel name (e.g. the one under which the phone number or FbID are stored)
		/// </summary>
		/// <value>The name of the parse channel.</value>
		public string ParseChannelName {
			get
			{
				if (AuthToken != null) {
					return AuthToken.ParseChannelName;
				}

				return null;
			}
		}

		public AuthorizationStatus AuthorizationStatus {
			get
			{
				if (AuthToken != null) {
					// An expiry at or before the current local time counts as expired, and this
					// check comes before the validation check.
					if (AuthToken.ExpirationDate <= DateTime.Now) {
						GMLog.Log ("{0}", "Authorization token expired");
						return AuthorizationStatus.Expired;
					}

					if (!AuthToken.IsValidated) {
						return AuthorizationStatus.NotValidated;
					}

					return AuthorizationStatus.Authorized;
				}

				return AuthorizationStatus.Unauthorized;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this user's login details are stored persistently.
		/// </summary>
		/// <value><c>true</c> if this instance is stored; otherwise, <c>false</c>.</value>
		public bool IsStored {
			get
			{
				// Either a password or a PIN counts as stored credentials.
				return !String.IsNullOrEmpty (Password) || !String.IsNullOrEmpty (PIN);
			}
		}

		public bool IsUsingOldLogin {
			get
			{
				// A password without a PIN marks the older login scheme.
				return !String.IsNullOrEmpty (Password) && String.IsNullOrEmpty (PIN);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is facebook user.
		/// </summary>
		/// <value><c>true</c> if this instance is facebook user; otherwise, <c>false</c>.</value>
		public bool IsFacebookUser {
			get
			{
				return FacebookToken != null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this user's credentials are validated
		/// </summary>
		/// <value><c>true</c> if this instance is logged in; otherwise, <c>false</c>.</value>
		public bool IsLoggedIn {
			get
			{
				return (AuthorizationStatus == AuthorizationStatus.Authorized);
			}
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMUser"/> class.
		/// </summary>
		public GMUser ()
		{
			// Init relationships
			Orders = new ObservableCollection<GMOrder> ();

			SuccessfulPayments = new List<string> ();

			// Start with an empty order
			CurrentOrder = new GMOrder ();
			// The empty starting order is given one passenger; ClearOrders does the same.
			CurrentOrder.Passengers = 1;
		}

		#endregion

		#region Persistence

		/// <summary> 
		/// Executes a block if the given string is non-empty, otherwise does nothing.
		/// </summary>
		/// <param name="str">String.</param>
		/// <param name="block">Block.</param>
		private void ExecuteIfNonEmpty (string str, Action<string> block)
		{
			if (!String.IsNullOrEmpty (str)) {
				block (str);
			}
		}

		/// <summary>
		/// Creates the empty user data (all fields are empty)
		/// </summary>
		/// <returns>The empty user data.</returns>
		private Dictionary<string, string> CreateEmptyUserData ()
		{
			// The iOS store expects every key present, so each one starts as an empty string.
			var dict = new Dictionary<string, string> ();

			dict.Add (PhoneKey, String.Empty);
			dict.Add (FacebookIDKey, String.Empty);
			dict.Add (EmailStorageKey, String.Empty);
			dict.Add (PasswordKey, String.Empty);
			dict.Add (DeviceIDKey, String.Empty);
			dict.Add (DeviceTokenKey, String.Empty);
			dict.Add (PINKey, String.Empty);
			dict.Add (PhoneCountryCodeKey, String.Empty);

			return dict;
		}

		/// <summary>
		/// Clears the orders and the current order
		/// </summary>
		public void ClearOrders ()
		{
			Orders.Clear ();

			CurrentOrder = new GMOrder ();
			CurrentOrder.Passengers = 1;
		}

		/// <summary>
		/// Loads the stored settings of the user.
		/// </summary>
		public void Load ()
		{
			GMLog.LogMethod (GetType (), "Load");

			var storageManager = DependencyService.Get<IGMStorageManager> (DependencyFetchTarget.GlobalInstance);

			// Check if we're not on iOS
			if (Device.OS != TargetPlatform.iOS) {

				// Load user settings
				var crypto = DependencyService.Get<ICrypto> (DependencyFetchTarget.GlobalInstance);

				Phone = crypto.DecryptString (storageManager.GetValueForKey (PhoneKey));
				FacebookToken = crypto.DecryptString (storageManager.GetValueForKey (FacebookIDKey));
				Password = crypto.DecryptString (storageManager.GetValueForKey (PasswordKey));
				Email = crypto.DecryptString (storageManager.GetValueForKey (EmailStorageKey));
				DeviceID = crypto.DecryptString (storageManager.GetValueForKey (DeviceIDKey));
				StoredDeviceToken = crypto.DecryptString (storageManager.GetValueForKey (DeviceTokenKey));
				PIN = crypto.DecryptString (storageManager.GetValueForKey (PINKey));
				PhoneCountryISOCode = crypto.DecryptString (storageManager.GetValueForKey (PhoneCountryCodeKey));
			} else {

				// On iOS the storage manager loads all user data in one go
				var data = storageManager.LoadUserData (CreateEmptyUserData ());

				// On iOS, empty stored values leave the current properties untouched instead of
				// setting them to empty.
				ExecuteIfNonEmpty (data [PhoneKey], a => Phone = a);
				ExecuteIfNonEmpty (data [FacebookIDKey], a => FacebookToken = a);
				ExecuteIfNonEmpty (data [PasswordKey], a => Password = a);
				ExecuteIfNonEmpty (data [EmailStorageKey], a => Email = a);
				ExecuteIfNonEmpty (data [DeviceIDKey], a => DeviceID = a);
				ExecuteIfNonEmpty (data [DeviceTokenKey], a => StoredDeviceToken = a);
				ExecuteIfNonEmpty (data [PINKey], a => PIN = a);
				ExecuteIfNonEmpty (data [PhoneCountryCodeKey], a => PhoneCountryISOCode = a);
			}
		}

		/// <summary>
		/// Saves the settings of the user.
		/// </summary>
		public void Save (bool authorizedOnly = false)
		{
			// Nothing is written when there are no changes; with authorizedOnly set, nothing is
			// written unless the token is currently authorized.
			if (!isDirty ||
			    (authorizedOnly && AuthorizationStatus != AuthorizationStatus.Authorized))
				return;

			GMLog.LogMethod (GetType (), "Save");
			
			var storageManager = DependencyService.Get<IGMStorageManager> (DependencyFetchTarget.GlobalInstance);

			if (Device.OS != TargetPlatform.iOS) {

				// Save user settings
				var crypto = DependencyService.Get<ICrypto> (DependencyFetchTarget.GlobalInstance);

				storageManager.SetValueForKey (PhoneKey, crypto.EncryptString (Phone));
				storageManager.SetValueForKey (FacebookIDKey, crypto.EncryptString (FacebookToken));
				storageManager.SetValueForKey (EmailStorageKey, crypto.EncryptString (Email));
				storageManager.SetValueForKey (PasswordKey, crypto.EncryptString (Password));
				storageManager.SetValueForKey (DeviceIDKey, crypto.EncryptString (DeviceID));
				storageManager.SetValueForKey (DeviceTokenKey, crypto.EncryptString (StoredDeviceToken));
				storageManager.SetValueForKey (PINKey, crypto.EncryptString (PIN));
				storageManager.SetValueForKey (PhoneCountryCodeKey,
					crypto.EncryptString (PhoneCountryISOCode));
			} else {
				// iOS store data needs to be overwritten as a whole instead of one-by-one
				var data = CreateEmptyUserData ();

				ExecuteIfNonEmpty (Phone, a => data [PhoneKey] = a);
				ExecuteIfNonEmpty (FacebookToken, a => data [FacebookIDKey] = a);
				ExecuteIfNonEmpty (Email, a => data [EmailStorageKey] = a);
				ExecuteIfNonEmpty (Password, a => data [PasswordKey] = a);
				ExecuteIfNonEmpty (DeviceID, a => data [DeviceIDKey] = a);
				ExecuteIfNonEmpty (StoredDeviceToken, a => data [DeviceTokenKey] = a);
				ExecuteIfNonEmpty (PIN, a => data [PINKey] = a);
				ExecuteIfNonEmpty (PhoneCountryISOCode, a => data [PhoneCountryCodeKey] = a);

				storageManager.StoreUserData (data);
			}

			// Cleared only after all fields are written, so a failure while storing leaves the
			// user dirty.
			isDirty = false;
		}

		/// <summary>
		/// Logs out the user and removes the stored credentials
		/// </summary>
		public void LogOut (bool replaceExisting)
		{
			var storageManager = DependencyService.Get<IGMStorageManager> (DependencyFetchTarget.GlobalInstance);

			if (Device.OS != TargetPlatform.iOS) {
				// The auth key is deleted here even though this class never writes it.
				storageManager.DeleteValueForKey (AuthKeyStorageKey);
				storageManager.DeleteValueForKey (EmailStorageKey);
				storageManager.DeleteValueForKey (DeviceIDKey);
				storageManager.DeleteValueForKey (PasswordKey);
				storageManager.DeleteValueForKey (FacebookIDKey);
				storageManager.DeleteValueForKey (PhoneKey);
				storageManager.DeleteValueForKey (DeviceTokenKey);
				storageManager.DeleteValueForKey (PINKey);
				storageManager.DeleteValueForKey (PhoneCountryCodeKey);
			} else {
				storageManager.ClearUserData ();
			}

			DeviceID = null;

			PushToken = null;

			Phone = null;
			Password = null;
			AuthToken = null;
			Email = null;
			PIN = null;
			Name = null;

			FacebookToken = null;

			// The setters above marked the user dirty, so the flag is reset after them; otherwise
			// a later Save would write the cleared values.
			isDirty = false;

			StoredDeviceToken = null;

			CurrentPosition = null;

			PaymentMethods = null;

			PhoneCountryISOCode = null;

			// With replaceExisting set, the orders and current order are kept.
			if (!replaceExisting) {
				ClearOrders ();
			}
		}

		#endregion
	}
}
