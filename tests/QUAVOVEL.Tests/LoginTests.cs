/*
 * Drives the app through its login paths and checks both the printed screen and the server's log
 * lines. The paths covered are PIN login after registration or restart, a wrong PIN and retry, a
 * PIN reset by SMS code, the old e-mail login and its conversion to a PIN account, and token
 * renewal. Each fact creates its own PhoneSession and sends text commands with Run or waits for a
 * screen text with WaitFor. Count and ToSeededPinLogin are shared helpers. ToSeededPinLogin must
 * come first in the facts that start from the seeded account's PIN login page.
 */
using System;
using System.Linq;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>
	/// The class is in the xUnit collection "phone", so its facts never run in parallel with other
	/// classes in that collection.
	/// </summary>
	[Collection("phone")]
	public class LoginTests
	{
		/// <summary>
		/// Matches by prefix, so "POST /api/Auth/login" counts the request whatever its status,
		/// while "POST /api/Auth/login -&gt; 200" counts only successful ones.
		/// </summary>
		static int Count(PhoneSession s, string logLine) => s.Server.LogLines.Count(l => l.StartsWith(logLine));

		/// <summary>Step 1 with the seeded PIN account's number goes to the PIN login page.</summary>
		static string ToSeededPinLogin(PhoneSession s)
		{
			// The number is typed without the country code; the login page shows it as "+47
			// 91234567".
			s.Run("gps 59.9139 10.7522", "type PhoneInput 91234567");
			return s.WaitFor("LoginUserPage", 5);
		}

		[Fact]
		public void RestartShowsLoginWithStoredPhone()
		{
			using var s = new PhoneSession();
			s.Register();
			var screen = s.Restart();
			Assert.Contains("== LoginUserPage", screen);
			// After a restart the stored number is already on the login page, so only the PIN has
			// to be typed.
			Assert.Contains("Label \"+47 98765432\"", screen);
			// 1357 is the PIN that Register sets up for this account in these facts.
			s.Run("gps 59.9139 10.7522", "type PINEntry 1357");
			Assert.Contains("== MapOrderPage", s.WaitFor("MapOrderPage"));
		}

		[Fact]
		public void PinLoginWithWrongPinThenTryAgain()
		{
			using var s = new PhoneSession();
			Assert.Contains("Label \"+47 91234567\"", ToSeededPinLogin(s));
			// Typing four digits on their own submits the PIN, with no tap; 1111 is not this
			// account's PIN.
			var screen = s.Run("type PINEntry 1111");
			Assert.Contains("== WrongPinCode \"Wrong PIN\"", screen);
			screen = s.Run("tap Try again");
			Assert.Contains("== LoginUserPage", screen);
			Assert.Contains("Label Label1 \"-\"", screen);   // the PIN is cleared
			Assert.Contains("Label Label4 \"-\"", screen);
			s.Run("type PINEntry 1234");
			// 1234 is the seeded account's PIN.
			Assert.Contains("== MapOrderPage [menu]", s.WaitFor("MapOrderPage"));
		}

		[Fact]
		public void PinEntryTakesOnlyFourDigits()
		{
			using var s = new PhoneSession();
			ToSeededPinLogin(s);
			// None of the entries is four digits: one has a letter among digits, one has only
			// three digits and one starts with a letter. The half-second wait gives any login
			// request time to reach the log.
			var screen = s.Run("type PINEntry 12a4", "type PINEntry 123", "type PINEntry a123", "wait 0.5");
			Assert.Contains("== LoginUserPage", screen);
			// The prefix has no status, so zero proves that no login request was sent at all.
			Assert.Equal(0, Count(s, "POST /api/Auth/login"));
		}

		[Fact]
		public void ForgottenPinIsReplacedAndOnlyTheNewOneWorks()
		{
			using var s = new PhoneSession();
			ToSeededPinLogin(s);
			s.Run("type PINEntry 1111");
			// A wrong PIN leads to a page that offers a new PIN, and the reset flow carries the
			// number over.
			Assert.Contains("PhoneNumber \"+47 91234567\"", s.Run("tap Create a new PIN"));
			Assert.Contains("== ForgotPinPageStep2", s.Run("tap Next"));
			// The code is read from the server's record of the last SMS to this number, so the
			// test needs no fixed code.
			s.Run("type CodeInput " + s.Server.LastSmsCode("91234567"));
			// The second entry confirms the first; because they differ, the flow stays on step 4
			// with a mismatch message.
			var screen = s.Run("type PINEntry 2468", "type PINEntry 2460");
			Assert.Contains("== ForgotPinPageStep4", screen);
			Assert.Contains("The PINs do not match", screen);
			screen = s.Run("type PINEntry 2468", "wait 0.5");
			Assert.Contains("== PinHasBeenChangedPage", screen);
			// The server logs the number without the space that the screen shows.
			Assert.Contains("PIN changed for +4791234567", s.Server.LogLines);

			Assert.Contains("== LoginUserPage", s.Run("tap Log in"));
			// The old PIN 1234 now fails, which proves the server replaced it and did not keep
			// both.
			Assert.Contains("== WrongPinCode", s.Run("type PINEntry 1234"));
			s.Run("tap Try again", "type PINEntry 2468");
			Assert.Contains("== MapOrderPage", s.WaitFor("MapOrderPage"));
		}

		[Fact]
		public void ForgottenPinRefusedByTheServerIsNotReportedChanged()
		{
			using var s = new PhoneSession();
			ToSeededPinLogin(s);
			s.Run("type PINEntry 1111", "tap Create a new PIN", "tap Next");
			s.Run("type CodeInput " + s.Server.LastSmsCode("91234567"));
			s.Server.Advance(TimeSpan.FromMinutes(11));   // the code runs out before the new PIN is sent
			// Both entries match, so the only cause of failure is the server's 401, and the page
			// must not report the PIN as changed.
			var screen = s.Run("type PINEntry 2468", "type PINEntry 2468", "wait 0.5");
			Assert.Contains("POST /api/Auth/forgot -> 401", s.Server.LogLines);
			Assert.Contains("== ForgotPinPageStep4", screen);
			Assert.DoesNotContain("PinHasBeenChangedPage", screen);
		}

		[Fact]
		public void OldEmailLoginReachesMap()
		{
			using var s = new PhoneSession();
			s.Run("gps 59.9139 10.7522", "tap Log in with e-mail");
			var screen = s.Run("type EmailInput legacy", "type PasswordInput secret1", "tap Log in");
			// "legacy" has no @, so the app refuses it with an alert; answering OK dismisses the
			// alert before the retry.
			Assert.Contains("[alert] : The e-mail address is not valid", screen);
			s.Run("answer OK", "type EmailInput legacy@example.org", "tap Log in");
			Assert.Contains("== MapOrderPage [menu]", s.WaitFor("MapOrderPage"));
			// The old e-mail login goes through Account/Create, which succeeds exactly once.
			Assert.Equal(1, Count(s, "POST /api/Account/Create -> 200"));
		}

		[Fact]
		public void WrongOldPasswordShowsCannotLogIn()
		{
			using var s = new PhoneSession();
			s.Run("tap Log in with e-mail", "type EmailInput legacy@example.org", "type PasswordInput wrong12", "tap Log in");
			// WaitFor here waits for alert text rather than a page name.
			var screen = s.WaitFor("[alert]", 5);
			Assert.Contains("== LoginPage", screen);
			Assert.Contains("[alert] Unable to log in: Please check", screen);
			// The wrong password reaches the server once and comes back 401, while the user stays
			// on LoginPage.
			Assert.Equal(1, Count(s, "POST /api/Account/Create -> 401"));
		}

		[Fact]
		public void StoredOldLoginUserIsLedToChooseAPin()
		{
			using var s = new PhoneSession();
			s.Run("gps 59.9139 10.7522", "tap Log in with e-mail", "type EmailInput legacy@example.org", "type PasswordInput secret1", "tap Log in");
			s.WaitFor("MapOrderPage");

			// At the next start the old login signs in by itself and asks for a PIN.
			s.Restart();
			// After the restart, setting the position is enough to reach step 3 of registration,
			// where the PIN is chosen.
			Assert.Contains("== CreateUserPageStep3", s.Run("gps 59.9139 10.7522"));
			var screen = s.Run("type PINEntry 2468", "type PINEntry 2468", "wait 1");
			// Once the PIN is confirmed, the next step is filled with the old account's name and
			// e-mail.
			Assert.Contains("NameInput \"Lena Legacy\"", screen);
			Assert.Contains("EmailInput \"legacy@example.org\"", screen);
			s.Run("tap RegisterButton");
			Assert.Contains("== MapOrderPage", s.WaitFor("MapOrderPage"));
			// The conversion to a PIN account is a single Account/convert call.
			Assert.Equal(1, Count(s, "POST /api/Account/convert -> 200"));

			// From then on the account logs in with the PIN.
			Assert.Contains("Label \"+47 41234567\"", s.Restart());
			s.Run("gps 59.9139 10.7522", "type PINEntry 2468");
			Assert.Contains("== MapOrderPage", s.WaitFor("MapOrderPage"));
		}

		[Fact]
		public void LegacyPhoneOnStep1RegistersWithNameAndEmailFilled()
		{
			using var s = new PhoneSession();
			// 41234567 belongs to the old e-mail account. Unlike 91234567, step 1 leads to SMS
			// verification (step 2), not to the PIN login page.
			s.Run("gps 59.9139 10.7522", "type PhoneInput 41234567");
			Assert.Contains("== CreateUserPageStep2", s.Screen);
			// The code and the first PIN entry are sent together; the confirming entry below is
			// followed by a wait for the next page.
			s.Run("type CodeInput " + s.Server.LastSmsCode("41234567"), "type PINEntry 1470");
			var screen = s.Run("type PINEntry 1470", "wait 1");
			Assert.Contains("NameInput \"Lena Legacy\"", screen);
			Assert.Contains("EmailInput \"legacy@example.org\"", screen);
			s.Run("tap RegisterButton");
			Assert.Contains("== MapOrderPage", s.WaitFor("MapOrderPage"));
			// The legacy number ends up as a newly created PIN account.
			Assert.Contains("Account created for +4741234567", s.Server.LogLines);
		}

		[Fact]
		public void ExpiredTokenIsRenewedBeforeTheNextRequest()
		{
			using var s = new PhoneSession();
			// With a 3-second lifetime, the 3.5-second wait below outlasts the token.
			s.Server.TokenLifetime = TimeSpan.FromSeconds(3);
			ToSeededPinLogin(s);
			s.Run("type PINEntry 1234");
			s.WaitFor("MapOrderPage");
			var logins = Count(s, "POST /api/Auth/login -> 200");
			s.Run("wait 3.5", "back", "tap menu", "wait 1");   // to the background and back: the app checks in
			// Exactly one extra login and no 401 from User/Start show that the token was renewed
			// before the request, not after a refusal.
			Assert.Equal(logins + 1, Count(s, "POST /api/Auth/login -> 200"));
			Assert.Equal(0, Count(s, "GET /api/User/Start? -> 401"));
		}

		[Fact]
		public void RejectedTokenLeadsToReauthorisation()
		{
			using var s = new PhoneSession();
			ToSeededPinLogin(s);
			s.Run("type PINEntry 1234");
			s.WaitFor("MapOrderPage");
			var logins = Count(s, "POST /api/Auth/login -> 200");
			s.Server.Advance(s.Server.TokenLifetime + TimeSpan.FromMinutes(1));   // the server no longer takes the token
			var screen = s.Run("back", "tap menu", "wait 1");
			Assert.True(Count(s, "GET /api/User/Start") > 0);
			Assert.Equal(logins + 1, Count(s, "POST /api/Auth/login -> 200"));
			Assert.Contains("== MapOrderPage", screen);
			// This is the last refused request; a successful login must come somewhere after it.
			var rejected = s.Server.LogLines.FindLastIndex(l => l.EndsWith("-> 401"));
			Assert.True(rejected >= 0 && s.Server.LogLines.Skip(rejected).Any(l => l.StartsWith("POST /api/Auth/login -> 200")));
			// The refused request is sent again with the new token.
			var login = s.Server.LogLines.FindLastIndex(l => l.StartsWith("POST /api/Auth/login -> 200"));
			// Keeps the method and path by cutting at the first space or question mark. For
			// example, "GET /api/User/Start?x -> 401" gives "GET /api/User/Start".
			var request = string.Join(" ", s.Server.LogLines[rejected].Split(' ', '?').Take(2));
			// That request must appear again with status 200 at or after the new login.
			Assert.Contains(s.Server.LogLines.Skip(login), l => l.StartsWith(request) && l.EndsWith("-> 200"));
		}
	}
}
