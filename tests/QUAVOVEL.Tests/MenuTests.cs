// Jobs of the side menu (issue 9): order history, cancel, remove, details and receipt, e-mail receipt, profile and
// avatar, log out, share, help/privacy. Orders are set up with the backend stand-in's BookTrip (as the app's
// Orders call books) for City Cab ("c2", paid in the car), and moved on with AdvanceSteps.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class MenuTests
	{
		const string Phone = "98765432";

		/// <summary>A registered user on the map.</summary>
		static PhoneSession SignedIn()
		{
			var s = new PhoneSession();
			Assert.Contains("MapOrderPage", s.Register(Phone));
			return s;
		}

		/// <summary>Books a trip for the user (finished after <paramref name="steps"/> steps) and returns its booking number.</summary>
		static string Book(PhoneSession s, int steps = 0, string company = "c2")
		{
			s.Server.BookTrip(Phone, company);
			s.Server.AdvanceSteps(steps);
			var booked = s.Server.LogLines.FindLast(l => l.Contains(" booked with "));
			return booked.Split(' ')[1];
		}

		static string OpenMenuEntry(PhoneSession s, string entry)
		{
			Assert.Contains("Cell \"" + entry + "\"", s.Run("tap menu"));
			return s.Run("tap " + entry, "wait 0.5");
		}

		static string OpenHistory(PhoneSession s) => OpenMenuEntry(s, "My trips");

		/// <summary>Opens the receipt of a finished order the way the app does: a tapped "trip finished" notification.</summary>
		static string OpenReceiptFromNotification(PhoneSession s, string orderRef)
		{
			s.Run("back", "push {\"alert\":{\"loc-key\":\"OFMT_3\",\"loc-args\":[\"x\"]},\"e\":{\"o\":\"" + orderRef + "\",\"loc-key\":\"OFMT_3\"}}");
			var screen = s.Run("tap trip is finished", "wait 0.5");
			if (screen.Contains("RateTripModalPage")) screen = s.Run("tap Skip", "wait 0.5");
			return screen;
		}

		static void InOrder(string screen, params string[] texts)
		{
			var at = -1;
			foreach (var text in texts)
			{
				var next = screen.IndexOf(text, at + 1, StringComparison.Ordinal);
				Assert.True(next > at, "\"" + text + "\" not after the previous text in:\n" + screen);
				at = next;
			}
		}

		#region Jobs

		[Fact]
		public void MenuListsItsEntries()
		{
			using var s = SignedIn();
			var menu = s.Run("tap menu");
			InOrder(menu, "MapMenuPage", "Cell \"Profile\"", "Cell \"My trips\"", "Cell \"Payment\"", "Cell \"Share\"", "Cell \"Help\"", "Cell \"Privacy\"");
		}

		[Fact]
		public void OrderHistoryShowsOrdersGroupedByState()
		{
			using var s = SignedIn();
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
			var details = s.Run("tap " + order, "wait 0.5");
			Assert.Contains("OrderDetailsPage \"" + order + "\"", details);
			Assert.Contains("Do you want to cancel the order?", s.Run("tap Cancel order"));
			Assert.Contains("[alert] : Canceled", s.Run("answer Yes", "wait 0.5"));
			s.Run("answer OK", "wait 1");
			InOrder(s.Run("back"), "OrderHistoryPage", "Cell \"Canceled\"", order);
			Assert.Contains("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void CancelTooCloseToPickupOffersToCallTheCompany()
		{
			using var s = SignedIn();
			var order = Book(s);
			OpenHistory(s);
			s.Run("tap " + order, "wait 0.5");
			s.Server.AdvanceSteps(1);                        // meanwhile the car set off
			s.Run("tap Cancel order");
			var refused = s.Run("answer Yes", "wait 0.5");
			Assert.Contains("too close to the pick-up time", refused);
			Assert.Contains("[Call City Cab]", refused);
			Assert.Contains("tel:+4722000002", s.Run("answer Call City Cab", "wait 1"));
			Assert.DoesNotContain("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void RemoveFinishedOrderFromHistory()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			Assert.Contains(order, OpenHistory(s));
			Assert.Contains("Do you want to remove", s.Run("tap Remove"));
			var screen = s.Run("answer Yes", "wait 0.5");
			Assert.DoesNotContain(order, screen);
			Assert.Contains(s.Server.LogLines, l => l.StartsWith("GET /api/Orders/hide/") && l.EndsWith("200"));
			s.Run("back");
			Assert.Contains("No orders", OpenHistory(s));
		}

		[Fact]
		public void OrderDetailsAndReceipt()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			OpenHistory(s);
			var details = s.Run("tap " + order, "wait 0.5");
			InOrder(details, "OrderDetailsPage \"" + order + "\"", "Toolbar \"E-mail receipt\"", "Toolbar \"Call\"", "Pick-up point", "Jernbanetorget 1",
				"Destination", "Karl Johans gate 22", "Amount", "58,00 NOK");
			Assert.DoesNotContain("Cancel order", details);

			var receipt = OpenReceiptFromNotification(s, order);
			InOrder(receipt, "ReceiptPage \"Receipt\"", "Toolbar \"Done\"", "Toolbar \"E-mail receipt\"", order, "Pick-up point", "Jernbanetorget 1",
				"Destination", "Karl Johans gate 22", "Arrival", "Car C-201", "Paid in the car", "Total", "58,00 NOK", "VAT 12 %", "6,21 NOK",
				"City Cab", "Org. no. 999777666");
			Assert.Contains("MapOrderPage", s.Run("tap Done"));
		}

		[Fact]
		public void EmailReceipt()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			OpenReceiptFromNotification(s, order);
			Assert.Contains("[alert] The receipt has been sent", s.Run("tap E-mail receipt", "wait 0.5"));
			Assert.Contains("E-mail to test@example.org: receipt for trip " + order + ", 58,00 NOK", s.Server.LogLines);
		}

		[Fact]
		public void EditProfileAndAvatar()
		{
			using var s = SignedIn();
			var image = Path.Combine(Path.GetTempPath(), "quavovel-avatar-" + Guid.NewGuid().ToString("N") + ".jpg");
			File.WriteAllBytes(image, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
			try
			{
				var profile = OpenMenuEntry(s, "Profile");
				InOrder(profile, "UserProfilePage \"Profile\"", "NameInput \"Test User\"", "EmailInput \"test@example.org\"", Phone);
				s.Run("type NameInput Kari Nordmann", "type EmailInput kari@example.org");
				Assert.Contains("[Choose photo]", s.Run("tap Change profile picture"));
				Assert.Contains("android.intent.action.PICK", s.Run("answer Choose photo"));
				s.Run("pick " + image);
				Assert.Contains("MapOrderPage", s.Run("tap Done", "wait 1"));
				Assert.Contains("UserNameLabel \"Kari Nordmann\"", s.Run("tap menu"));
				Assert.Contains("POST /api/Me/Picture -> 200", s.Server.LogLines);
				Assert.Contains("EmailInput \"kari@example.org\"", s.Run("tap Profile", "wait 0.5"));
			}
			finally { File.Delete(image); }
		}

		[Fact]
		public void LogOutShowsRegistrationAlsoAfterRestart()
		{
			using var s = SignedIn();
			OpenMenuEntry(s, "Profile");
			Assert.Contains("Do you want to log out?", s.Run("tap Log out"));
			Assert.Contains("CreateUserPageStep1", s.Run("answer Yes", "wait 1"));
			var restarted = s.Restart();
			Assert.Contains("CreateUserPageStep1", restarted);
			Assert.DoesNotContain("LoginUserPage", restarted);
		}

		[Fact]
		public void ShareOnFacebook()
		{
			using var s = SignedIn();
			Assert.Contains("SharingPage \"Share\"", OpenMenuEntry(s, "Share"));
			var shared = s.Run("tap Share on Facebook", "wait 0.5");
			Assert.Contains("[intent] view https://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Fwww.cityride.example%2F&quote=", shared);
			Assert.Contains("MapOrderPage", shared);
		}

		[Fact]
		public void HelpAndPrivacyOpenTheBrowser()
		{
			using var s = SignedIn();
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
			Assert.Contains("Do you want to cancel the order?", s.Run("tap Remove"));
			InOrder(s.Run("answer Yes", "wait 0.5"), "Cell \"Canceled\"", order);
			Assert.Contains("Order " + order + " canceled", s.Server.LogLines);
		}

		[Fact]
		public void UnpaidReceiptShowsNoSumsAndNoEmailAction()
		{
			using var s = SignedIn();
			var order = Book(s, 4, "c1");                   // Taxi One is paid in the app: not yet paid
			var receipt = OpenReceiptFromNotification(s, order);
			if (receipt.Contains("ConfirmPaymentPage")) receipt = s.Run("back", "wait 0.5");
			Assert.Contains("ReceiptPage", receipt);
			Assert.Contains(order, receipt);
			Assert.DoesNotContain("Total", receipt);
			Assert.DoesNotContain("VAT", receipt);
			Assert.DoesNotContain("E-mail receipt", receipt);
		}

		[Fact]
		public void InvalidEmailIsRefusedAndBlankEmailClearsIt()
		{
			using var s = SignedIn();
			var order = Book(s, 4);
			OpenMenuEntry(s, "Profile");
			s.Run("type EmailInput kari@");
			var refused = s.Run("tap Done", "wait 0.5");
			Assert.Contains("UserProfilePage", refused);
			Assert.Contains("[alert] Error", refused);
			s.Run("answer OK", "type EmailInput  ");
			Assert.Contains("MapOrderPage", s.Run("tap Done", "wait 0.5"));
			OpenHistory(s);
			s.Run("tap " + order, "wait 0.5");
			Assert.Contains("[alert] E-mail missing", s.Run("tap E-mail receipt"));
			Assert.DoesNotContain(s.Server.LogLines, l => l.StartsWith("E-mail to"));
		}

		#endregion
	}
}
