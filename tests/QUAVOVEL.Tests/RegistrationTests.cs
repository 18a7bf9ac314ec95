/*
 * Checks registration page by page: a full sign-up, phone number validation by country, a wrong
 * SMS code and mismatched PINs. Most tests type into a fresh PhoneSession and read the code the
 * server sent by SMS, while the last test calls the phone validator directly.
 */
using System.Linq;
using QUAVOVEL.Models;
using QUAVOVEL.Pages.DataValidators;
using Xunit;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class RegistrationTests
	{
		/// <summary>A 4-digit code that is not the one the server sent.</summary>
		static string OtherCode(string code) => (char)('0' + (code[0] - '0' + 1) % 10) + code.Substring(1);

		[Fact]
		public void RegisterNewUserReachesMap()
		{
			using var s = new PhoneSession();
			var screen = s.Register();
			Assert.Contains("== MapOrderPage [menu]", screen);
			// The server logs the account with the country prefix added to the typed number.
			Assert.Contains("Account created for +4798765432", s.Server.LogLines);
		}

		[Fact]
		public void LandlineNumberShowsInvalidPhoneToast()
		{
			using var s = new PhoneSession();
			var screen = s.Run("type PhoneInput 22345678");
			Assert.Contains("[toast] The phone number is not valid", screen);
			Assert.Contains("== CreateUserPageStep1", screen);
			// The number is rejected in the app before any SMS is sent.
			Assert.Empty(s.Server.SentSms);
		}

		[Fact]
		public void WrongSmsCodeShowsWrongCodeLabel()
		{
			using var s = new PhoneSession();
			s.Run("type PhoneInput 98765432");
			// The wait after the wrong code gives the error label time to appear before the screen
			// is read.
			var screen = s.Run("type CodeInput " + OtherCode(s.Server.LastSmsCode("98765432")), "wait 0.5");
			Assert.Contains("== CreateUserPageStep2", screen);
			Assert.Contains("ErrorWrongCode \"Wrong code\"", screen);
			// Typing the right code on the same page moves on to the PIN step.
			screen = s.Run("type CodeInput " + s.Server.LastSmsCode("98765432"));
			Assert.Contains("== CreateUserPageStep3", screen);
		}

		[Fact]
		public void DifferentSecondPinShowsPinDoesNotMatch()
		{
			using var s = new PhoneSession();
			s.Run("type PhoneInput 98765432");
			s.Run("type CodeInput " + s.Server.LastSmsCode("98765432"), "type PINEntry 1357");
			// A single PIN shows no mismatch yet; the check only comes with the second entry.
			Assert.DoesNotContain("The PINs do not match", s.Screen);
			var screen = s.Run("type PINEntry 1358");
			Assert.Contains("== CreateUserPageStep4", screen);
			Assert.Contains("PINDoesNotMatch \"The PINs do not match\"", screen);
			// Typing the matching PIN again on the same page moves to the final step.
			screen = s.Run("type PINEntry 1357", "wait 1");
			Assert.Contains("== CreateUserPageStepFinal", screen);
		}

		[Fact]
		public void CountryChosenOnSelectCountryPageDecidesTheNumberRules()
		{
			using var s = new PhoneSession();
			var screen = s.Run("tap +47", "tap Sweden");
			Assert.Contains("Button \"Sweden (+46)\"", screen);
			// A Swedish mobile (too long for a Norwegian number) goes on to the SMS code.
			screen = s.Run("type PhoneInput 701234567");
			Assert.Contains("== CreateUserPageStep2", screen);
			Assert.Contains("+46 701234567", screen);
			// The SMS code is looked up by the number together with the country code SE.
			Assert.NotNull(s.Server.LastSmsCode("701234567", "SE"));
		}

		[Fact]
		public void NumbersNotInTheCountrysFormatsAreInvalid()
		{
			using var s = new PhoneSession();
			GMInputValidator.PhoneValidationResult Check(string number, string iso) => GMInputValidator.IsPhoneValid(number, new GMCountry(iso));
			// Seven and nine digits fail for Norway, and an eight-digit number that Norway accepts
			// fails for Sweden.
			Assert.Equal(GMInputValidator.PhoneValidationResult.InvalidNumber, Check("9876543", "NO"));
			Assert.Equal(GMInputValidator.PhoneValidationResult.InvalidNumber, Check("987654321", "NO"));
			Assert.Equal(GMInputValidator.PhoneValidationResult.InvalidNumber, Check("98765432", "SE"));
		}
	}
}
