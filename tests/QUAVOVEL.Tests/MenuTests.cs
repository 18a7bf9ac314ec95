// Jobs of the side menu: order history, cancel, remove, details and receipt, e-mail receipt, profile and avatar,
// log out, share, help/privacy. Orders are set up with the backend
// stand-in's BookTrip (as the app's Orders call books) for City Cab ("c2", paid in the car), and moved on with AdvanceSteps.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>
	/// The class is in the xUnit collection "phone", so its facts never run in parallel with the
	/// login and order-option facts.
	/// </summary>
	[Collection("phone")]
	public class MenuTests
	{
		/// <summary>
		/// This is the number SignedIn registers; Book books for it and the profile page shows it.
		/// </summary>
		const string Phone = "98765432";

		/// <summary>Runs the commands and returns every screen printed on the way (intents and alerts show once).</summary>
		static string Do(PhoneSession s, params string[] commands)
		{
			// Text that an early command prints, such as an alert or an intent, stays in the
			// result even though later commands print other screens.
			var screens = "";
			foreach (var command in commands) screens += s.Phone.Run(command);
			return screens;
		}

		/// <summary>A registered user on the map.</summary>
		static PhoneSession SignedIn()
		{
			var s = new PhoneSession();
			// The session is returned undisposed; each caller owns it and disposes it with using.
			Assert.Contains("MapOrderPage", s.Register(Phone));
			return s;
		}

		/// <summary>Books a trip for the user (finished after <paramref name="steps"/> steps) and returns its booking number.</summary>
		static string Book(PhoneSession s, int steps = 0, string company = "c2")
		{
			// BookTrip only books the trip. AdvanceSteps then moves the order on: 0 leaves it
			// upcoming, one step puts the car on its way, and 4 is used here for a finished trip.
			s.Server.BookTrip(Phone, company);
			s.Server.AdvanceSteps(steps);
			// The booking number is the second space-separated word of the latest line containing
			// " booked with ". If there is no such line, booked is null and Split throws.
			var booked = s.Server.LogLines.FindLast(l => l.Contains(" booked with "));
			return booked.Split(' ')[1];
		}

		static string OpenMenuEntry(PhoneSession s, string entry)
		{
			// The entry is checked in the menu before it is tapped, so a missing entry fails here
			// and not on the tap.
			Assert.Contains("Cell \"" + entry + "\"", Do(s, "tap menu"));
			// The half-second wait lets the opened page print before it is returned.
			return Do(s, "tap " + entry, "wait 0.5");
		}

		static string OpenHistory(PhoneSession s) => OpenMenuEntry(s, "My trips");

		/// <summary>Opens the receipt of a finished order the way the app does: a tapped "trip finished" notification.</summary>
		static string OpenReceiptFromNotification(PhoneSession s, string orderRef)
		{
			// Goes back to the map first, then delivers a push whose payload carries the order
			// reference under "e" and "o".
			Do(s, "back", "push {\"alert\":{\"loc-key\":\"OFMT_3\",\"loc-args\":[\"x\"]},\"e\":{\"o\":\"" + orderRef + "\",\"loc-key\":\"OFMT_3\"}}");
			// The app may show the rating page first; Skip dismisses it so that s.Screen is the
			// receipt.
			if (Do(s, "tap trip is finished", "wait 0.5").Contains("RateTripModalPage")) Do(s, "tap Skip", "wait 0.5");
			return s.Screen;
		}

		static void InOrder(string screen, params string[] texts)
		{
			// at starts at -1, so the first text may match at index 0. Each later search starts
			// one past the previous match. For example, in "ABAB" with texts "B" and "A", B is
			// found at 1 and A at 2, so the check passes.
			var at = -1;
			foreach (var text in texts)
			{
				var next = screen.IndexOf(text, at + 1, StringComparison.Ordinal);
				// IndexOf gives -1 for a missing text, and -1 is never greater than at, so a
				// missing text fails as well.
				Assert.True(next > at, "\"" + text + "\" not after the previous text in:\n" + screen);
				at = next;
			}
		}

		#region Jobs

		[Fact]
		public void MenuListsItsEntriesAndOpensPayment()
		{
			using var s = SignedIn();
			var menu = Do(s, "tap menu");
			InOrder(menu, "MapMenuPage", "Cell \"Profile\"", "Cell \"My trips\"", "Cell \"Payment\"", "Cell \"Share\"", "Cell \"Help\"", "Cell \"Privacy\"");
			Assert.Contains("PaymentInfoPage", Do(s, "tap Payment", "wait 0.5"));
		}

		[Fact]
		public void OrderHistoryShowsOrdersGroupedByState()
		{
			using var s = SignedIn();
			// The finished trip is booked first, yet the history lists Upcoming before Finished.
			var finished = Book(s, 4);
			var upcoming = Book(s);
			var screen = OpenHistory(s);
			InOrder(screen, "OrderHistoryPage", "Cell \"Upcoming\"", upcoming, "Cell \"Finished\"", finished);
			Assert.Contains("GET /api/Orders/history -> 200", s.Server.LogLines);
		}

		[Fact]
		public void CancelOrderFromDetails()
		{
			using var s = SignedIn();
			var order = Book(s);
			OpenHistory(s);
			var details = Do(s, "tap " + order, "wait 0.5");
			Assert.Contains("OrderDetailsPage \"" + order + "\"", details);
			// Details of an upcoming order offer Cancel order but no receipt by e-mail.
			Assert.DoesNotContain("E-mail receipt", details);
			Assert.Contains("Do you want to cancel the order?", Do(s, "tap Cancel order"));
			// Yes confirms the cancel, OK dismisses the Canceled alert, and back returns to the
			// history, where the order now sits under Canceled.
			Assert.Contains("[alert] : Canceled", Do(s, "answer Yes", "wait 0.5"));
			Do(s, "answer OK", "wait 1");
			InOrder(Do(s, "back"), "OrderHistoryPage", "Cell \"Canceled\"", order);
			Assert.Contains("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void CancelTooCloseToPickupOffersToCallTheCompany()
		{
			using var s = SignedIn();
			var order = Book(s);
			OpenHistory(s);
			Do(s, "tap " + order, "wait 0.5");
			s.Server.AdvanceSteps(1);                        // meanwhile the car set off
			Do(s, "tap Cancel order");
			var refused = Do(s, "answer Yes", "wait 0.5");
			// Once the car has set off, the server refuses the cancel and the alert offers to call
			// the booking company.
			Assert.Contains("too close to the pick-up time", refused);
			Assert.Contains("[Call City Cab]", refused);
			// Answering the alert dials City Cab's number.
			Assert.Contains("tel:+4722000002", Do(s, "answer Call City Cab", "wait 1"));
			Assert.DoesNotContain("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void RemoveFinishedOrderFromHistory()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			Assert.Contains(order, OpenHistory(s));
			// For a finished order Remove asks to remove it; for an upcoming order the same action
			// asks to cancel it.
			Assert.Contains("Do you want to remove", Do(s, "tap Remove"));
			Do(s, "answer Yes", "wait 0.5");
			Assert.DoesNotContain(order, s.Screen);
			// Hiding the order is a GET with the order in the path; only its success is checked.
			Assert.Contains(s.Server.LogLines, l => l.StartsWith("GET /api/Orders/hide/") && l.EndsWith("200"));
			if (Do(s, "back", "wait 0.5").Contains("RateTripModalPage")) Do(s, "tap Skip", "wait 0.5");     // the map's check-in asks to rate the trip
			// After the only order is hidden, the history is empty.
			Assert.Contains("No orders", OpenHistory(s));
		}

		[Fact]
		public void OrderDetailsAndReceipt()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			var receipt = OpenReceiptFromNotification(s, order);
			// 6,21 NOK is the VAT included in the 58,00 NOK total at 12 %: 58 × 12 / 112 ≈ 6,21.
			InOrder(receipt, "ReceiptPage \"Receipt\"", "Toolbar \"Done\"", "Toolbar \"E-mail receipt\"", order, "Pick-up point", "Jernbanetorget 1",
				"Destination", "Karl Johans gate 22", "Arrival", "Car C-201", "Paid in the car", "Total", "58,00 NOK", "VAT 12 %", "6,21 NOK",
				"City Cab", "Org. no. 999777666");
			// Done from the receipt returns to the map.
			Assert.Contains("MapOrderPage", Do(s, "tap Done"));

			OpenHistory(s);
			var details = Do(s, "tap " + order, "wait 0.5");
			// Details of a finished order show Amount where the receipt shows Total, and they
			// offer the receipt and Call actions.
			InOrder(details, "OrderDetailsPage \"" + order + "\"", "Toolbar \"E-mail receipt\"", "Toolbar \"Call\"", "Pick-up point", "Jernbanetorget 1",
				"Destination", "Karl Johans gate 22", "Amount", "58,00 NOK");
			// A finished order cannot be cancelled.
			Assert.DoesNotContain("Cancel order", details);
		}

		[Fact]
		public void EmailReceipt()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			OpenReceiptFromNotification(s, order);
			Assert.Contains("[alert] The receipt has been sent", Do(s, "tap E-mail receipt", "wait 0.5"));
			// The mail goes to the profile's address and carries the order and its total.
			Assert.Contains("E-mail to test@example.org: receipt for trip " + order + ", 58,00 NOK", s.Server.LogLines);
		}

		[Fact]
		public void EditProfileAndAvatar()
		{
			using var s = SignedIn();
			// The unique name keeps repeated runs apart; the file is deleted in finally even when
			// an assertion fails.
			var image = Path.Combine(Path.GetTempPath(), "quavovel-avatar-" + Guid.NewGuid().ToString("N") + ".jpg");
			File.WriteAllBytes(image, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
			try
			{
				var profile = OpenMenuEntry(s, "Profile");
				// The phone number is shown after the name and the e-mail.
				InOrder(profile, "UserProfilePage \"Profile\"", "NameInput \"Test User\"", "EmailInput \"test@example.org\"", Phone);
				Do(s, "type NameInput Kari Nordmann", "type EmailInput kari@example.org");
				Assert.Contains("[Choose photo]", Do(s, "tap Change profile picture"));
				// Choosing a photo fires a PICK intent, and the pick command then hands the file
				// over.
				Assert.Contains("android.intent.action.PICK", Do(s, "answer Choose photo"));
				Do(s, "pick " + image);
				// One Done saves the name, the e-mail and the picture, then returns to the map.
				Assert.Contains("MapOrderPage", Do(s, "tap Done", "wait 1"));
				Assert.Contains("UserNameLabel \"Kari Nordmann\"", Do(s, "tap menu"));
				Assert.Contains("POST /api/Me/Picture -> 200", s.Server.LogLines);
				Assert.Contains("EmailInput \"kari@example.org\"", Do(s, "tap Profile", "wait 0.5"));
			}
			finally { File.Delete(image); }
		}

		[Fact]
		public void LogOutShowsRegistrationAlsoAfterRestart()
		{
			using var s = SignedIn();
			// The push installation is read directly: signed in it has channels, and after logging
			// out it has none.
			var push = Parse.ParseInstallation.CurrentInstallation;
			Assert.NotEmpty(push.Channels);
			OpenMenuEntry(s, "Profile");
			Assert.Contains("Do you want to log out?", Do(s, "tap Log out"));
			Assert.Contains("CreateUserPageStep1", Do(s, "answer Yes", "wait 1"));
			Assert.Empty(push.Channels);
			// After the restart the app opens at registration, with no stored number leading to
			// the PIN login.
			var restarted = s.Restart();
			Assert.Contains("CreateUserPageStep1", restarted);
			Assert.DoesNotContain("LoginUserPage", restarted);
		}

		[Fact]
		public void ShareOnFacebook()
		{
			using var s = SignedIn();
			Assert.Contains("SharingPage \"Share\"", OpenMenuEntry(s, "Share"));
			var shared = Do(s, "tap Share on Facebook", "wait 0.5");
			// The shared address is URL-encoded in u, and quote follows it.
			Assert.Contains("[intent] view https://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Fwww.cityride.example%2F&quote=", shared);
			Assert.Contains("MapOrderPage", shared);
		}

		[Fact]
		public void HelpAndPrivacyOpenTheBrowser()
		{
			using var s = SignedIn();
			// Anything without spaces may follow v=, so only its presence is checked.
			Assert.Matches(new Regex(@"\[intent\] view https://appmaker\.example/faq\?v=\S+"), OpenMenuEntry(s, "Help"));
			Assert.Matches(new Regex(@"\[intent\] view https://appmaker\.example/legal\?v=\S+"), OpenMenuEntry(s, "Privacy"));
		}

		#endregion

		#region Rules the jobs rest on

		[Fact]
		public void HistoryRowActionCancelsAnOrderThatCannotBeRemoved()
		{
			using var s = SignedIn();
			var order = Book(s);
			OpenHistory(s);
			// For an upcoming order the history row's Remove asks to cancel, and Yes moves the
			// order under Canceled.
			Assert.Contains("Do you want to cancel the order?", Do(s, "tap Remove"));
			InOrder(Do(s, "answer Yes", "wait 0.5"), "Cell \"Canceled\"", order);
			Assert.Contains("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void UnpaidReceiptShowsNoSumsAndNoEmailAction()
		{
			using var s = SignedIn();
			var order = Book(s, 4, "c1");                   // Taxi One is paid in the app: not yet paid
			var receipt = OpenReceiptFromNotification(s, order);
			// A trip paid in the app may open a payment page first; back leaves it, and the
			// receipt behind it is read.
			if (receipt.Contains("ConfirmPaymentPage")) { Do(s, "back", "wait 0.5"); receipt = s.Screen; }
			Assert.Contains("ReceiptPage", receipt);
			Assert.Contains(order, receipt);
			// An unpaid trip shows neither sums nor a way to e-mail the receipt.
			Assert.DoesNotContain("Total", receipt);
			Assert.DoesNotContain("VAT", receipt);
			Assert.DoesNotContain("E-mail receipt", receipt);
		}

		[Fact]
		public void InvalidEmailIsRefusedAndBlankEmailClearsIt()
		{
			using var s = SignedIn();
			OpenMenuEntry(s, "Profile");
			// "kari@" has no domain, so Done stays on the profile and shows an error alert.
			Do(s, "type EmailInput kari@");
			var refused = Do(s, "tap Done", "wait 0.5");
			Assert.Contains("UserProfilePage", refused);
			Assert.Contains("[alert] Error", refused);
			// The command ends in blanks, so the field gets no address, and Done then accepts the
			// profile.
			Do(s, "answer OK", "type EmailInput  ");
			Assert.Contains("MapOrderPage", Do(s, "tap Done", "wait 0.5"));
			var order = Book(s, 4);
			OpenHistory(s);
			Do(s, "tap " + order, "wait 0.5");
			// With no address on the profile, the receipt action shows an alert instead of
			// sending, and the server logs no mail.
			Assert.Contains("[alert] E-mail missing", Do(s, "tap E-mail receipt"));
			Assert.DoesNotContain(s.Server.LogLines, l => l.StartsWith("E-mail to"));
		}

		#endregion
	}
}
