/*
 * Exercises what the app asks after a trip ends: paying by card with a PIN, a payment app that is
 * not installed, adding and managing cards, rating, and operator messages. FinishedTrip registers,
 * has the server book a trip for a company and advances it four steps, after which tapping the
 * messages toolbar item opens the next pending action. StoreCard adds cards by calling the
 * server's card form over HTTP, so no card pages are needed. Checks count request substrings in
 * the server log or inspect the modal stack.
 */
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>After a trip: pay, add a card, manage cards, rate, answer an operator message.</summary>
	[Collection("phone")]
	public class PaymentTests
	{
		/// <summary>
		/// The same PIN is used to register and to pay, so any other PIN, as in
		/// WrongPinChargesNothing, counts as wrong.
		/// </summary>
		const string Phone = "98765432", Pin = "1357";

		/// <summary>Registers, then lets the server take a trip of that company to its end; returns the order id.</summary>
		static string FinishedTrip(PhoneSession s, string company = "c1")
		{
			Assert.Contains("MapOrderPage", s.Register(Phone, Pin));
			// The server books the trip, not the app, and four steps take it to its end.
			var order = s.Server.BookTrip(Phone, company);
			s.Server.AdvanceSteps(4);
			return order;
		}

		/// <summary>Sends the server's card form as the card window would (for the signed-in user).</summary>
		static void StoreCard(PhoneSession s, string number)
		{
			using var web = new HttpClient();
			// Waits for the request to finish, so the card is stored before the test goes on.
			web.GetAsync(s.Server.BaseUrl + "/paymentView/save?number=" + number + "&month=12&year=30").Wait();
		}

		/// <summary>
		/// Counts log lines containing the text, to check how often a request went out.
		/// </summary>
		static int Count(PhoneSession s, string request) => s.Server.LogLines.Count(l => l.Contains(request));

		[Fact]
		public void PayForTripWithCard()
		{
			using var s = new PhoneSession();
			var order = FinishedTrip(s);
			StoreCard(s, "4111111111111111");
			// The unpaid trip opens the payment page, which lists the stored card by its last four
			// digits.
			Assert.Contains("ConfirmPaymentPage", s.Run("tap MessagesToolbarItem"));
			Assert.Contains("---- 1111", s.Screen);
			Assert.Contains("EnterPINPage", s.Run("tap 1111"));
			Assert.Contains("Error: Please try again.", s.Run("type PINEntry " + Pin));      // the charge answers unpaid
			// Once the server marks the order paid, dismissing the error and paying again
			// succeeds.
			s.Server.SetPaid(order);
			s.Run("answer OK", "tap 1111", "type PINEntry " + Pin);
			Assert.Contains("paid with card 1", string.Join("\n", s.Server.LogLines));
			Assert.DoesNotContain("ConfirmPaymentPage", s.WaitFor("RateTripModalPage", 5));  // the prompt stops; the next one comes
		}

		[Fact]
		public void MobilePayNotInstalledOffersInstall()
		{
			using var s = new PhoneSession();
			FinishedTrip(s);
			s.Run("tap MessagesToolbarItem");
			// Choosing the app payment offers to install the app; answering Yes returns to the
			// payment page, and no payment request is made.
			Assert.Contains("MobilePay is not installed", s.Run("tap MobilePay"));
			Assert.Contains("ConfirmPaymentPage", s.Run("answer Yes"));
			Assert.Equal(0, Count(s, "pay/setPayment"));
		}

		[Fact]
		public void AddCardFromPaymentDialog()
		{
			using var s = new PhoneSession();
			FinishedTrip(s);
			s.Run("tap MessagesToolbarItem");
			// Add card shows the web form; opening its save URL, as the form would, adds a card
			// ending 4444 to the page.
			Assert.Contains("form -> /paymentView/save", s.Run("tap Add card"));
			var screen = s.Run("open /paymentView/save?number=5555555555554444&month=11&year=29");
			Assert.Contains("ConfirmPaymentPage", screen);
			Assert.Contains("---- 4444", screen);
			Assert.Contains("PaymentWindowPage", s.Run("tap Add card"));
			screen = s.Run("tap Cancel");                                             // cancelling the form adds nothing
			Assert.Contains("ConfirmPaymentPage", screen);
			// Exactly one card row remains after the cancel.
			Assert.Single(screen.Split('\n'), l => l.Contains("----"));
		}

		[Fact]
		public void ManageCardsFromMenu()
		{
			using var s = new PhoneSession();
			Assert.Contains("MapOrderPage", s.Register(Phone, Pin));
			StoreCard(s, "4111111111111111");
			StoreCard(s, "5555555555554444");
			s.Run("tap menu");
			var screen = s.Run("tap Payment");
			Assert.Contains("PaymentInfoPage", screen);
			Assert.Contains("CardsListView (2 items)", screen);
			s.Run("tap 1111");                                                        // the first card stored is the default
			Assert.Equal(0, Count(s, "setDefault"));
			s.Run("tap 4444");
			// Choosing the second stored card makes it the default by its server id, 2.
			Assert.Equal(1, Count(s, "payment/setDefault?Id=2"));
			// Deleting the first row removes card id 1 on the server and in the list.
			screen = s.Run("tap Delete");                                             // the first row's delete action
			Assert.Equal(1, Count(s, "DELETE /api/Account/payment?Id=1"));
			Assert.Contains("CardsListView (1 items)", screen);
			Assert.DoesNotContain("1111", screen);
			Assert.Contains("MapOrderPage", s.Run("tap Done"));
		}

		[Fact]
		public void RateTrip()
		{
			using var s = new PhoneSession();
			FinishedTrip(s, "c2");                                                             // paid in the car: only the rating is asked
			var screen = s.Run("tap MessagesToolbarItem");
			Assert.Contains("RateTripModalPage", screen);
			Assert.Contains("Jernbanetorget 1, Oslo", screen);
			// Send stays disabled, and tapping it does nothing, until a rating is entered.
			Assert.Contains("SendButton \"Send\" (disabled)", screen);
			Assert.Contains("nothing happens on Send", s.Run("tap Send"));
			s.Run("type RatingInput 4", "type CommentInput Friendly driver");
			// With a rating and a comment, Send posts to the rate endpoint and the modal closes.
			screen = s.Run("tap SendButton");
			Assert.Contains("POST /api/Companies/rate/", string.Join("\n", s.Server.LogLines));
			Assert.DoesNotContain("RateTripModalPage", screen);
			s.Run("tap MessagesToolbarItem");                                         // nothing pending: just a check-in
			Assert.DoesNotContain("RateTripModalPage", s.Screen);
		}

		[Fact]
		public void AnswerOperatorMessageOnce()
		{
			using var s = new PhoneSession();
			Assert.Contains("MapOrderPage", s.Register(Phone, Pin));
			s.Server.PostMessage(Phone, "Road works", "Pick-ups at the station move to the north side.", new[] { "OK", "Call me" });
			var screen = s.Run("tap MessagesToolbarItem");
			Assert.Contains("GenericModalDialogPage", screen);
			Assert.Contains("Pick-ups at the station move to the north side.", screen);
			Host.MainLoop.Post(() =>
			{
				var button = Application.Current.NavigationProxy.ModalStack.Last().Descendants().OfType<Button>().First(b => b.Text == "Call me");
				button.SendClicked();
				button.SendClicked();                                                           // a second tap while the first is in flight
			});
			Assert.DoesNotContain("GenericModalDialogPage", s.Run("wait 1"));
			// Only one read request goes out, carrying the index of the tapped action, 1 for the
			// second button.
			Assert.Equal(1, Count(s, "User/messageRead"));
			Assert.Contains("actionIndex=1", s.Server.LogLines.Single(l => l.Contains("messageRead")));
		}

		[Fact]
		public void PendingActionsComePayThenRateThenMessage()
		{
			using var s = new PhoneSession();
			FinishedTrip(s);
			s.Server.PostMessage(Phone, "Hello", "A message from the operator", new[] { "OK" });
			// Prompts come in a fixed order: payment first; declining sends one decline and the
			// rating follows; skipping the rating shows the message.
			Assert.Contains("ConfirmPaymentPage", s.Run("tap MessagesToolbarItem"));
			Assert.Contains("RateTripModalPage", s.Run("tap Decline"));
			Assert.Equal(1, Count(s, "pay/decline"));
			Assert.Contains("GenericModalDialogPage", s.Run("tap Skip"));
			Assert.Contains("A message from the operator", s.Screen);
		}

		[Fact]
		public void ThirdFailedChargeClosesTheDialog()
		{
			using var s = new PhoneSession();
			FinishedTrip(s);
			StoreCard(s, "4111111111111111");
			s.Run("tap MessagesToolbarItem");
			// Kept so the loop can check that failed charges leave the same dialog open.
			var dialog = Application.Current.NavigationProxy.ModalStack.Last();
			for (var i = 0; i < 2; i++)
			{
				// The first two failures offer a retry and leave the same dialog on top.
				Assert.Contains("Error: Please try again.", s.Run("tap 1111", "type PINEntry " + Pin));
				s.Run("answer OK");
				Assert.Same(dialog, Application.Current.NavigationProxy.ModalStack.Last());
			}
			Assert.Contains("[alert] Error  [OK]", s.Run("tap 1111", "type PINEntry " + Pin));   // no retry offered
			s.Run("answer OK");
			Assert.DoesNotContain(dialog, Application.Current.NavigationProxy.ModalStack);       // closed (the still unpaid trip may come again)
			// Three charge requests in all, one for each attempt.
			Assert.Equal(3, Count(s, "pay/accept"));
		}

		[Fact]
		public void PaidTripInThisSessionIsNotAskedAgain()
		{
			using var s = new PhoneSession();
			var order = FinishedTrip(s);
			// Recording the order as paid in the session, on the main loop, makes the app skip the
			// payment prompt and send no payment request.
			Host.MainLoop.Post(() => Core.App.CurrentUser.SuccessfulPayments.Add(order));
			var screen = s.Run("tap MessagesToolbarItem");
			Assert.DoesNotContain("ConfirmPaymentPage", screen);
			Assert.Equal(0, Count(s, "Account/payment"));
			Assert.Contains("RateTripModalPage", s.Run("tap MessagesToolbarItem"));     // the next pending action
		}

		[Fact]
		public void WrongPinChargesNothing()
		{
			using var s = new PhoneSession();
			FinishedTrip(s);
			StoreCard(s, "4111111111111111");
			s.Run("tap MessagesToolbarItem", "tap 1111");
			var screen = s.Run("type PINEntry 2468");
			// A wrong PIN shows a toast and stays on the PIN page; Cancel goes back, and no charge
			// is sent.
			Assert.Contains("[toast] Wrong PIN", screen);
			Assert.Contains("EnterPINPage", screen);
			Assert.Contains("ConfirmPaymentPage", s.Run("tap Cancel"));
			Assert.Equal(0, Count(s, "pay/accept"));
		}
	}
}
