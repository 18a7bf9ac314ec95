/*
 * Drives a registered phone session through ordering a taxi: the pickup address following the GPS
 * position, address search, choosing a destination and route, the offers list with sorting and
 * favourites, and booking with its summary. Each test in the jobs region starts from SignedIn,
 * which registers and then waits until the server-resolved pickup address shows. ChooseDestination
 * and ShowOffers chain onto it in that order, because offers need a confirmed pickup and a chosen
 * destination. Checks read either the rendered screen text or the backend's request log. The rules
 * region instead builds view models and services directly, to test sorting, price texts and the
 * parameters sent when posting an order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QUAVOVEL.Core;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.ViewModels;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>Pickup, address search, destination and route, offers, favourite, book and booking summary.</summary>
	[Collection("phone")]
	public class OrderTests
	{
		/// <summary>
		/// Every test in the class uses this number; each PhoneSession creates its own
		/// BackendServer, so reusing it does not collide.
		/// </summary>
		const string Phone = "98765432";

		/// <summary>Signs in (registration) with the position at Oslo S and waits for the pickup address.</summary>
		static PhoneSession SignedIn()
		{
			var s = new PhoneSession();
			s.Register(Phone);
			// Register sets a slightly different fix, so this moves the position and taps the
			// my-position control to make the app resolve the pickup again from the new fix.
			s.Run("gps 59.9111 10.7528", "tap MyPositionTouchView");
			// Waits for the address the server returns for this position, so later steps start
			// with the pickup already filled in.
			s.WaitFor("Jernbanetorget 1");
			return s;
		}

		/// <summary>From the map: confirms the pickup and chooses Gardermoen as destination.</summary>
		static string ChooseDestination(PhoneSession s, string query = "gardermoen", string row = "Oslo lufthavn Gardermoen")
		{
			// The pickup must be confirmed before the destination control is used; the short wait
			// separates the two taps.
			s.Run("tap Confirm pick-up point", "wait 0.5", "tap DestinationTouchView");
			s.WaitFor("SearchAddressPage");
			s.Run("type AddressSearchBar " + query);
			s.WaitFor(row);
			s.Run("tap " + row);
			// The quote is opened but not closed, so the match holds whatever follows the row text
			// in the destination label.
			return s.WaitFor("DestinationAddressLabel \"" + row);
		}

		/// <summary>
		/// Returns the screen once at least one price label is listed; callers run
		/// ChooseDestination first, because the button only appears once a destination is set.
		/// </summary>
		static string ShowOffers(PhoneSession s)
		{
			s.Run("tap Show offers");
			return s.WaitFor("PriceLabel");
		}

		/// <summary>
		/// Collects company names in the order their labels appear on screen and ignores all other
		/// labels, so the list shows the displayed order of offers.
		/// </summary>
		static List<string> Companies(string screen) =>
			Regex.Matches(screen, "Label \"(City Cab|Taxi One|Phone Taxi)\"").Select(m => m.Groups[1].Value).ToList();

		/// <summary>
		/// Substring match against every logged server line, so it only tells whether a request was
		/// made, not how often.
		/// </summary>
		static bool Requested(PhoneSession s, string request) => s.Server.LogLines.Any(l => l.Contains(request));

		#region jobs

		[Fact]
		public void PickupShowsServerAddressAndFollowsMyPosition()
		{
			using var s = SignedIn();
			Assert.Contains("PickUpPointValueLabel \"Jernbanetorget 1\"", s.Screen);
			// Moving the fix and tapping my-position again must replace the pickup with the newly
			// resolved address.
			s.Run("gps 59.9146 10.7343", "tap MyPositionTouchView");
			var screen = s.WaitFor("Johanne Dybwads plass 1");
			Assert.Contains("PickUpPointValueLabel \"Johanne Dybwads plass 1\"", screen);
			Assert.Contains("Confirm pick-up point", screen);
		}

		[Fact]
		public void MapListsNearbyCarsFromCheckIn()
		{
			using var s = SignedIn();
			Assert.Contains("Marker \"in_car\"", s.WaitFor("Marker \"in_car\"", 30));
		}

		[Fact]
		public void CyclicCheckInRunsOnceAfterAMenuPage()
		{
			using var s = SignedIn();
			// Local function that counts check-in requests, re-reading the log on each call.
			int CheckIns() => s.Server.LogLines.Count(l => l.StartsWith("GET /api/User/Start"));
			s.Run("tap menu", "tap My trips", "back");   // a menu page stops the timer, the map starts it again
			// The baseline is taken after returning to the map, so only check-ins from the
			// restarted timer are counted.
			var checkIns = CheckIns();
			s.Run("wait 16");
			// Exactly one more check-in in 16 seconds is expected, so a second timer left running
			// after the menu round trip would fail this.
			Assert.Equal(checkIns + 1, CheckIns());
		}

		[Fact]
		public void SearchFillsDestinationFromNearbyTabAndTypedText()
		{
			using var s = SignedIn();
			s.Run("tap Confirm pick-up point", "wait 0.5", "tap DestinationTouchView");
			s.WaitFor("SearchAddressPage");
			// The Nearby tab lists places around the pickup without any typing; the test waits for
			// one entry and checks that another is listed too.
			s.Run("tap Nearby");
			Assert.Contains("Cell \"Oslo S\"", s.WaitFor("Operahuset"));
			// Typed text replaces the nearby list with matches, and both house numbers on the
			// street appear.
			s.Run("type AddressSearchBar karl johans");
			var typed = s.WaitFor("Karl Johans gate 22");
			Assert.Contains("Karl Johans gate 1", typed);
			// A full address with a house number goes straight back to the map, unlike the bare
			// street in StreetWithoutHouseNumberIsNotAcceptedOnFirstTap.
			s.Run("tap Karl Johans gate 22");
			var map = s.WaitFor("MapOrderPage");
			Assert.Contains("DestinationAddressLabel \"Karl Johans gate 22\"", map);
		}

		[Fact]
		public void DestinationDrawsRouteAndRemovingItReturnsToPickup()
		{
			using var s = SignedIn();
			var screen = ChooseDestination(s);
			Assert.Contains("Button \"Show offers\"", screen);
			// The route is requested after the destination is set, so time is allowed to pass
			// before the log is checked.
			s.Run("wait 1");
			Assert.True(Requested(s, "GET /api/Geo/route"), "route requested");
			// Removing the destination resets the label to its placeholder and brings back the
			// pickup confirmation step.
			screen = s.Run("tap Remove", "wait 1");
			Assert.Contains("DestinationAddressLabel \"Choose address\"", screen);
			Assert.Contains("Button \"Confirm pick-up point\"", screen);
		}

		[Fact]
		public void OffersListServerPricesSortAndToggleFavourite()
		{
			using var s = SignedIn();
			ChooseDestination(s);
			var screen = ShowOffers(s);
			// Bookable offers first, cheapest first; the phone-only company last.
			Assert.Equal(new[] { "City Cab", "Taxi One", "Phone Taxi" }, Companies(screen));
			// Both price kinds appear: at least one offer has an estimated price and another has a
			// fixed one.
			Assert.Matches("PriceLabel \"Estimated \\d+ NOK\"", screen);
			Assert.Matches("PriceLabel \"Fixed \\d+ NOK\"", screen);
			// Sorting by rating swaps the top two companies, while the offer that can only be
			// phoned stays last.
			screen = s.Run("type FilterPicker Rating");
			Assert.Equal(new[] { "Taxi One", "City Cab", "Phone Taxi" }, Companies(screen));

			// Setting a favourite posts to the server, and exactly one offer is then drawn as
			// active.
			s.Run("tap Favorite");
			screen = s.WaitFor("favActive.png");
			Assert.True(Requested(s, "POST /api/Me/favourite"), "favourite set on the server");
			Assert.Single(Regex.Matches(screen, "favActive.png"));

			// The call action puts the company's phone number on screen.
			screen = s.Run("tap Call us");
			Assert.Contains("+4722000003", screen);
		}

		[Fact]
		public void BookingShowsSummaryWithServerReference()
		{
			using var s = SignedIn();
			ChooseDestination(s);
			ShowOffers(s);
			// Order takes the first offer in the default sort to a confirmation page, which shows
			// that offer's company and an estimated price.
			s.Run("tap Order");
			var confirm = s.WaitFor("ConfirmOrderButton");
			Assert.Contains("ConfirmOrderPage \"City Cab\"", confirm);
			Assert.Matches("PriceValueLabel \"\\d+ NOK \\(Estimated\\)\"", confirm);
			s.Run("tap ConfirmOrderButton");
			var summary = s.WaitFor("OrderSummaryModalPage");
			// The server writes exactly one booking line; its reference is parsed so the summary
			// can be compared with the server's own value, for example a line "Order AB12 booked"
			// yields AB12.
			var booked = s.Server.LogLines.Single(l => l.Contains(" booked with City Cab"));
			var reference = Regex.Match(booked, "Order (\\w+) booked").Groups[1].Value;
			Assert.Contains("Reference: " + reference, summary);
			// Dismissing the summary returns to the map, ready for a new order with the pickup
			// still to confirm.
			var map = s.Run("tap OK", "wait 1");
			Assert.Contains("MapOrderPage", map);
			Assert.Contains("Confirm pick-up point", map);
			// The booked destination is now a recent address in the search.
			s.Run("tap DestinationTouchView");
			Assert.Contains("Label \"Recent\"", s.WaitFor("Cell \"Oslo lufthavn Gardermoen"));
		}

		#endregion

		#region rules

		[Fact]
		public void NoPositionOffersRetryAndSkipThenShowsLocationUnknown()
		{
			using var s = new PhoneSession();
			// This phone has no position fix (the fix of an earlier test's phone is dropped).
			typeof(Host.Screen).GetProperty("Location").SetValue(null, null);
			// Registration is done by hand here because Register would set a GPS position first.
			s.Run("type PhoneInput 91234567");
			s.WaitFor("PINEntry", 5);
			s.Run("type PINEntry 1234");
			// With no position, a prompt offers Retry and Skip; the longer timeout covers the
			// location attempt that happens before the prompt appears.
			var alert = s.WaitFor("[Skip]", 20);
			Assert.Contains("[Retry]", alert);
			s.Run("answer Skip");
			// After Skip, the pickup shows "Location unknown" instead of an address.
			var map = s.WaitFor("PickUpPointValueLabel \"Location unknown\"");
			Assert.Contains("Location unknown", map);
		}

		[Fact]
		public void StreetWithoutHouseNumberIsNotAcceptedOnFirstTap()
		{
			using var s = SignedIn();
			s.Run("tap PickUpPointTouchView");
			s.WaitFor("SearchAddressPage");
			s.Run("type AddressSearchBar akersgata");
			s.WaitFor("Cell \"Akersgata");
			// One tap on a bare street keeps the search page open, so a street without a house
			// number is not accepted at once.
			var asked = s.Run("tap Akersgata", "wait 0.5");
			Assert.Contains("SearchAddressPage", asked);
			// A second tap on the same row is accepted, and the map shows that street as the
			// pickup.
			var map = s.Run("tap Akersgata");
			map = s.WaitFor("PickUpPointValueLabel \"Akersgata");
			Assert.Contains("MapOrderPage", map);
		}

		[Fact]
		public void OfferTextsForPriceAndWaitingTime()
		{
			// The session starts the app before the view models below are built, although no
			// screen is used.
			using var s = new PhoneSession();
			var priced = new GMOfferViewModel(new GMTripOption { Company = new GMCompany { Name = "A", WaitingTime = "4" },
				Cost = new GMTripCost { Price = 250, IsFixed = true, Currency = Currency.NOK } }, true);
			// A fixed price of 250 and a waiting time of "4" render as "Fixed 250 NOK" and the
			// plain "4".
			Assert.Equal("Fixed 250 NOK", priced.FormattedPriceLabel.ToString());
			Assert.Equal("4", priced.WaitingTimeLabel);

			var unknown = new GMOfferViewModel(new GMTripOption { Company = new GMCompany { Name = "B" }, Cost = new GMTripCost { Price = 0 } }, true);
			// A price of 0 renders as the placeholder; with no waiting time the label ends in "
			// min", and the same offer built with false gets an empty waiting label.
			Assert.Equal(",–", unknown.FormattedPriceLabel.ToString());
			Assert.EndsWith(" min", unknown.WaitingTimeLabel);
			Assert.Equal("", new GMOfferViewModel(unknown.Offer, false).WaitingTimeLabel);
		}

		[Fact]
		public void OffersSortBookableFirstThenPriceOrShortestWait()
		{
			using var s = new PhoneSession();
			// Every offer is marked as a direct order in its cost, while the direct argument sets
			// whether the company takes direct orders, which separates bookable offers from
			// phone-only ones.
			GMTripOption Offer(string id, float price, double wait, bool direct = true) => new GMTripOption
			{
				Company = new GMCompany { ID = id, Name = id, DirectOrdersEnabled = direct },
				Cost = new GMTripCost { Price = price, WaitingTimeValue = wait, IsDirectOrder = true }
			};
			var vm = new GMOffersListViewModel(null);
			// The options are set through reflection, so no server call is needed to fill the
			// list.
			typeof(GMOffersListViewModel).GetProperty("AvailableOptions").SetValue(vm, new List<GMTripOption>
				{ Offer("phone", 10, 1, false), Offer("noprice", 0, 9), Offer("dear", 300, 0), Offer("cheap", 100, 6) });

			// Default sort: phone goes last despite its price of 10 because its company takes no
			// direct orders; priced offers come by price (100, then 300), and the price-0 offer
			// comes after them.
			Assert.Equal(new[] { "cheap", "dear", "noprice", "phone" }, vm.GetSortedOffers().Select(o => o.Company.ID));
			vm.SortOffers(GMOffersListViewModel.SortOrder.WaitingTime, null, null);
			// Shortest known wait first, an unknown (0) wait after the known ones.
			Assert.Equal(new[] { "cheap", "noprice", "dear", "phone" }, vm.GetSortedOffers().Select(o => o.Company.ID));
		}

		[Fact]
		public void PostOrderSendsNowForPastDateAndSplitsHouseNumber()
		{
			using var s = SignedIn();
			// The order has a pickup two hours in the past, a house number with a letter, no
			// destination, and a company that takes direct orders.
			var order = new GMOrder
			{
				Date = DateTime.Now.AddHours(-2),
				Passengers = 2,
				PickUpPoint = new GMAddress(new GMPosition(59.9127, 10.7430)) { StreetName = "Karl Johans gate", StreetNumber = "22b", City = "Oslo" },
				TripOption = new GMTripOption { Company = new GMCompany { ID = "c1", DirectOrdersEnabled = true }, Cost = new GMTripCost() },
			};
			GMOrdersService service = null;
			GMBookingResult result = null;
			// Lower bound for the sent pickup time: a time sent as now falls after it, while the
			// order's own time two hours back does not.
			var before = DateTime.Now.AddSeconds(-1);
			// PostOrder runs on the app's main loop, and its service and result are copied out to
			// locals for the checks.
			Host.MainLoop.Post(async () => { service = new GMOrdersService(); result = await service.PostOrder(order, GMPaymentType.InCar); });
			// Polls in quarter-second steps, at most 40 times (10 seconds), until the post has
			// finished.
			for (var i = 0; i < 40 && result == null; i++) s.Run("wait 0.25");

			Assert.NotNull(result);
			Assert.NotNull(result.OrderID);
			Assert.NotNull(result.ReferenceID);
			var sent = service.LastSentParameters;
			Assert.True(DateTime.Parse((string)sent["PickupTime"]) >= before, "a past pickup time goes out as now");
			var from = (Dictionary<string, object>)sent["From"];
			// "22b" is split into house number "22" and letter "b".
			Assert.Equal("22", from["HouseNumber"]);
			Assert.Equal("b", from["HouseLetter"]);
			// The order has no destination and no price offer, so those keys are left out of the
			// request.
			Assert.False(sent.ContainsKey("To"));
			Assert.False(sent.ContainsKey("PriceOfferId"));
			// In-car payment is sent as payment method 1.
			Assert.Equal(1, Convert.ToInt32(sent["PaymentMethod"]));
			Assert.Equal(2, Convert.ToInt32(sent["Passengers"]));
			// The server books company c1 under the reference it returned to the app.
			Assert.Contains(s.Server.LogLines, l => l.Contains("Order " + result.ReferenceID + " booked with Taxi One"));
		}

		#endregion
	}
}
