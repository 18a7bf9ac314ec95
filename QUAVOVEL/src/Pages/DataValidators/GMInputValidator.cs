/*
 * Checks user input strings: phone numbers against the patterns a GMCountry supplies, and simpler
 * fixed patterns for email, password, recovery code, house number and PIN. The country-aware
 * IsPhoneValid returns a three-way PhoneValidationResult, and the registration pages use it to
 * decide whether to request an SMS code or show an error. Every check first rejects null or empty
 * input. A missing country or an empty pattern list counts as valid, so these checks only reject
 * input when the country supplies patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVOVEL.Models;
using System.Text.RegularExpressions;

namespace QUAVOVEL.Pages.DataValidators
{
	public static class GMInputValidator
	{
		#region CONSTANTS
		/// <summary>
		/// An optional leading plus, then digits only: "+3612345" matches, "06 1234" fails on the
		/// space.
		/// </summary>
		private static readonly Regex PhoneRegex = new Regex("^\\+?[0-9]+$", RegexOptions.IgnoreCase);
		private static readonly Regex EmailRegex = new Regex("^[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,4}$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Exactly four digits, as for PINRegex below.
		/// </summary>
		private static readonly Regex RecoveryCodeRegex = new Regex("^[0-9]{4}$", RegexOptions.IgnoreCase);
		/// <summary>
		/// Not anchored at the start, so it looks only at the end of the string: "Main Street 12b"
		/// matches, and "12 Main Street" fails because " Street" follows the letters after the
		/// digits.
		/// </summary>
		private static readonly Regex AddressHouseNumberRegex = new Regex("[0-9]{1,5}\\s*[A-Za-z]*$", RegexOptions.IgnoreCase);
		private static readonly Regex PINRegex = new Regex("^[0-9]{4}$", RegexOptions.IgnoreCase);
		#endregion

		public enum PhoneValidationResult
		{
			Valid,
			NotAMobileNumber,
			InvalidNumber,
		}


		/// <summary>
		/// If there are exactly two patterns, the last must match or the result is InvalidNumber,
		/// and then the first must match or the result is NotAMobileNumber. endOnly chooses which
		/// of the two loses a leading "^", so that pattern can match anywhere that reaches its end.
		/// With any other count, a match on any pattern gives Valid.
		/// </summary>
		public static PhoneValidationResult IsPhoneValid (string phoneNumber, GMCountry country , bool endOnly = false)
		{
			if (string.IsNullOrEmpty (phoneNumber)) {
				return PhoneValidationResult.InvalidNumber;
			}
			if (country == GMCountry.Empty) {
				return PhoneValidationResult.Valid;
			}
			IEnumerable<string> validFormats = country.ValidFormats;
			// Count() enumerates the sequence, and it is called again below. An empty list accepts
			// any non-empty number.
			if (validFormats == null || validFormats.Count () == 0) {
				return PhoneValidationResult.Valid;
			}

			var result = PhoneValidationResult.InvalidNumber;
			if (validFormats.Count () == 2) {
				var mobileRegex = validFormats.Last ();
				if (endOnly == true && mobileRegex.StartsWith ("^")) {
					mobileRegex = mobileRegex.Substring (1);
				}
				var validationResult = Regex.IsMatch (phoneNumber, mobileRegex);
				if (validationResult == false) {
					return PhoneValidationResult.InvalidNumber;
				}
				var regularPhoneRegex = validFormats.First ();
				if (endOnly == false && regularPhoneRegex.StartsWith ("^")) {
					regularPhoneRegex = regularPhoneRegex.Substring (1);
				}
				var isRegularPhoneValid = Regex.IsMatch (phoneNumber, regularPhoneRegex);
				if (isRegularPhoneValid == false) {
					return PhoneValidationResult.NotAMobileNumber;
				}
				return PhoneValidationResult.Valid;
			}

			// Reached with one pattern or three or more. The first match wins, and InvalidNumber
			// is kept if none match.
			foreach (var regex in validFormats) {
				if (Regex.IsMatch (phoneNumber, regex)) {
					return PhoneValidationResult.Valid;
				}
			}

			return result;
		}


		#region Old Code 
		public static bool IsPhoneValid (string phoneNumber, string region = null)
		{
			// Whitespace-only input is rejected before the regex runs.
			if (string.IsNullOrWhiteSpace (phoneNumber)) {
				return false;
			}
			return PhoneRegex.IsMatch (phoneNumber);
		}

		public static bool IsEmailValid (string email)
		{
			return !string.IsNullOrWhiteSpace (email) && EmailRegex.IsMatch (email);
		}

		public static bool IsPasswordValid (string password)
		{
			// Passwords of six or more characters pass, including ones with inner spaces, as long
			// as they are not all whitespace.
			return !string.IsNullOrWhiteSpace (password) && password.Length >= 6;
		}

		public static bool ArePasswordsMatching (string password, string repeat)
		{
			// Equals is ordinal and case-sensitive, and two nulls do not count as matching.
			return password != null && repeat != null && password.Equals (repeat);
		}

		public static bool IsRecoveryCodeValid (string code)
		{
			return !string.IsNullOrEmpty (code) && RecoveryCodeRegex.IsMatch (code);
		}

		public static bool AreTermsAccepted (bool value)
		{
			return value;
		}

		public static bool HasHouseNumber (string addressString)
		{
			return !string.IsNullOrEmpty (addressString) && AddressHouseNumberRegex.IsMatch (addressString);
		}

		public static bool IsPINCodeValid (string pinString)
		{
			return !string.IsNullOrEmpty (pinString) && PINRegex.IsMatch (pinString);
		}
		#endregion
	}
}
