// Order options, order for later, campaign code, tracking the car, pending alerts, calling the company;
// then the rules they rest on.
using System;
using System.Globalization;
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
	/// <summary>
	/// The class is in the xUnit collection "phone", so its facts never run in parallel with the
	/// other app facts.
	/// </summary>
	[Collection("phone")]
	public class OrderOptionsTests
	{
		/// <summary>
		/// The number every fact here registers and books for.
		/// </summary>
		const string Phone = "98765432";

		/// <summary>Registers, confirms the pickup, picks Operahuset as destination and opens Taxi One's offer (best rated).</summary>
		static string OpenConfirmOrderPage(PhoneSession s)
		{
			s.Register(Phone);
			s.Run("tap Confirm pick-up point", "wait 0.5", "tap DestinationTouchView");
			// Each WaitFor names text that appears only once the previous step has finished.
			s.WaitFor("SearchAddressPage", 5);
			s.Run("type AddressSearchBar Operahuset");
			// This is text from the search result for Operahuset, shown before it can be tapped.
			s.WaitFor("Kirsten Flagstads", 5);
			s.Run("tap Operahuset");
			s.WaitFor("DestinationAddressLabel \"Operahuset", 5);
			s.Run("tap Show offers");
			s.WaitFor("PriceLabel", 10);
			// Sorting the offers by Rating puts Taxi One first, so Order takes its offer.
			s.Run("type FilterPicker Rating", "tap Order");
			return s.WaitFor("ConfirmOrderButton", 10);
		}

		/// <summary>The app's check-in call, waited for here (the test thread is the app's main loop between commands).</summary>
		static GMNearbyData CheckIn(GMPosition position) =>
#pragma warning disable xUnit1031
			new GMUserService().CheckIn(position).GetAwaiter().GetResult();
#pragma warning restore xUnit1031

		/// <summary>
		/// Reads the number before the first space after PriceValueLabel and turns a decimal comma
		/// into a point, so "128,50 NOK" parses as 128.5 in any culture. With no match the value is
		/// empty and Parse throws.
		/// </summary>
		static double Price(string screen) =>
			double.Parse(Regex.Match(screen, "PriceValueLabel \"([0-9.,]+) ").Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);

		#region jobs

		[Fact]
		public void OrderOptionsChangeTheOrderAndThePrice()
		{
			using var s = new PhoneSession();
			var before = Price(OpenConfirmOrderPage(s));

			s.Run("tap Big car");
			// The slider takes steps rather than counts; 2.4 ends on step 2, which stands for 5
			// passengers.
			var screen = s.Run("type PassengersSlider 2.4");
			Assert.Contains("Slider PassengersSlider \"2\"", screen);        // snapped to the step "5 passengers"
			s.Run("tap OK");
			screen = s.WaitFor("Label \"5\"", 10);
			// The price is read again from the page; a big car must raise it.
			Assert.True(Price(screen) > before, "a big car costs more");

			s.Run("tap Order options", "tap Wheelchair: off", "tap OK");
			s.Run("tap Message to the driver", "type \"Message to the driver\" Ring the bell", "tap OK");
			screen = s.WaitFor("Ring the bell", 10);
			Assert.Contains("Label \"Wheelchair\"", screen);
			// The price request carries the options: people=5 from the slider, and properties=1
			// once wheelchair is turned on.
			Assert.Contains(s.Server.LogLines, l => l.Contains("Companies/wPrice") && l.Contains("people=5") && l.Contains("properties=1"));
		}

		[Fact]
		public void OrderForLaterShowsTheTimeAndAPastTimeMeansNow()
		{
			using var s = new PhoneSession();
			OpenConfirmOrderPage(s);
			var tomorrow = DateTime.Today.AddDays(1);

			// The pickers take yyyy-MM-dd and HH:mm, and the page shows the date as dd.MM.yyyy.
			s.Run("tap Advance booking", "type OrderDatePicker " + tomorrow.ToString("yyyy-MM-dd"), "type OrderTimePicker 10:30", "tap OK");
			var screen = s.WaitFor(tomorrow.ToString("dd.MM.yyyy") + " 10:30", 10);
			Assert.Contains("Label \"" + tomorrow.ToString("dd.MM.yyyy") + " 10:30\"", screen);
			// The price request carries the start time URL-encoded, with the colon as %3A.
			Assert.Contains(s.Server.LogLines, l => l.Contains("startTime=" + tomorrow.ToString("yyyy-MM-dd") + "T10%3A30"));

			// A time in the past: the order becomes an order for now again, no error.
			s.Run("tap Advance booking", "type OrderDatePicker " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "tap OK");
			screen = s.WaitFor("ConfirmOrderPage", 5);
			// Advance booking falls back to "No".
			Assert.Matches("Label \"Advance booking\"\\s+Label \"No\"", screen);
			Assert.DoesNotContain("[alert]", screen);
		}

		[Fact]
		public void CampaignCodeUnknownIsInvalidKnownLowersThePrice()
		{
			using var s = new PhoneSession();
			var before = Price(OpenConfirmOrderPage(s));

			// An unknown code is reported as invalid, and the entry can be retyped and verified
			// again.
			s.Run("tap Campaign code", "type CampaignCodeEntry NOPE", "tap Verify code");
			Assert.Contains("The code is not valid", s.WaitFor("The code is not valid", 5));
			s.Run("type CampaignCodeEntry WELCOME10", "tap Verify code");
			Assert.Contains("The code is valid", s.WaitFor("The code is valid", 5));
			s.Run("tap OK");
			var screen = s.WaitFor("Campaign code WELCOME10", 10);
			Assert.Contains("Label \"Campaign code WELCOME10\"", screen);
			// WELCOME10 takes off 10 %, compared after rounding: a price of 200 before gives 180.
			Assert.Equal(Math.Round(before * 0.9), Price(screen));
		}

		[Fact]
		public void TrackingFollowsTheCarUntilTheTripEnds()
		{
			using var s = new PhoneSession();
			s.Register(Phone);
			s.Server.BookTrip(Phone, "c2");
			// One step after booking with City Cab, the car is on its way.
			s.Server.AdvanceSteps(1);

			var screen = s.Run("tap MessagesToolbarItem");                // nothing pending: the button checks in
			Assert.Contains("The car is on its way", screen);
			Assert.Contains("City Cab", screen);
			Assert.Contains("Button \"Back to order\"", screen);
			// Either of the company's cars, C-201 or C-202, may be the one assigned.
			Assert.Matches("Label \"C-20[12]\"", screen);

			s.Server.AdvanceSteps(1);
			Assert.Contains("The car has arrived", s.Run("tap MessagesToolbarItem"));

			s.Server.AdvanceSteps(2);                                      // the trip is over
			screen = s.Run("tap MessagesToolbarItem");
			Assert.DoesNotContain("Back to order", screen);
			Assert.Contains("RateTripModalPage", screen);                  // the pending rating opens by itself
		}

		[Fact]
		public void CallButtonOfAnOrderDialsItsCompany()
		{
			using var s = new PhoneSession();
			s.Register(Phone);
			s.Server.BookTrip(Phone, "c2");
			// The booking number is the second word of the latest booking line, as in MenuTests.
			var reference = s.Server.LogLines.FindLast(l => l.Contains(" booked with ")).Split(' ')[1];
			s.Run("tap menu", "tap My trips");
			s.WaitFor(reference, 5);
			s.Run("tap " + reference);
			Assert.Contains("Toolbar \"Call\"", s.WaitFor("OrderDetailsPage", 5));
			// The dial intent carries the company's number, the same one the refused cancel offers
			// to call.
			Assert.Contains("[intent] Intent { act=android.intent.action.DIAL dat=tel:+4722000002 }", s.Run("tap Call"));
		}

		#endregion

		#region rules

		[Fact]
		public void PassengerSliderStepsMapToCountsAndFractionsAreIgnored()
		{
			using var s = new PhoneSession();
			// The view models read the order from App.CurrentUser, so it is set up before they are
			// built.
			App.CurrentUser.CurrentOrder = new GMOrder { Passengers = 1 };

			var vm = new GMOrderPassengersViewModel();
			Assert.Equal(1, vm.PassengersSliderValue);
			Assert.Equal("1-4", vm.PassengersString);
			vm.PassengersSliderValue = 2.5;                                // between two steps: no change
			Assert.Equal(1, App.CurrentUser.CurrentOrder.Passengers);
			vm.PassengersSliderValue = 2;
			Assert.Equal(5, App.CurrentUser.CurrentOrder.Passengers);
			vm.PassengersSliderValue = 13;
			// Steps past 1 stand for step + 3 passengers: 2 gives 5, 4 gives 7 and 13 gives 16,
			// while step 1 covers 1-4.
			Assert.Equal("16", vm.PassengersString);
			vm.PassengersSliderValue = 1;
			Assert.Equal(1, App.CurrentUser.CurrentOrder.Passengers);

			App.CurrentUser.CurrentOrder.Passengers = 7;
			// Read the other way, 7 passengers opens the slider on step 4.
			Assert.Equal(4, new GMOrderPassengersViewModel().PassengersSliderValue);

			// With useAllNumbers the slider value is the count itself; 7 is more than the 3 seats
			// available, and the message names the 3.
			var exact = new GMOrderPassengersViewModel(useAllNumbers: true, available: 3, limit: 8);
			Assert.Equal(7, exact.PassengersSliderValue);
			Assert.True(exact.IsOverCapacity);
			exact.PassengersSliderValue = 1;
			Assert.Equal("1", exact.PassengersString);
			Assert.Contains("3", exact.CapacityMessage);
		}

		[Fact]
		public void OrderDatePickersStartAtNowDropSecondsAndReadTheStoredDate()
		{
			using var s = new PhoneSession();
			App.CurrentUser.CurrentOrder = new GMOrder { Passengers = 1 };
			var order = App.CurrentUser.CurrentOrder;

			var vm = new GMOrderDateSelectionViewModel();
			Assert.Equal(DateTime.Today, vm.OrderDate.Date);              // no date yet: the pickers start at now
			Assert.Equal(DateTime.MinValue, order.Date);

			vm.OrderDate.Date = DateTime.Today.AddDays(2);
			Assert.Equal(0, order.Date.Second);                            // seconds are dropped

			order.Date = DateTime.Today.AddDays(3).AddHours(8);
			// A stored date is read back, so 08:00 on that day sets the time picker.
			Assert.Equal(new TimeSpan(8, 0, 0), new GMOrderDateSelectionViewModel().OrderDate.Time);
		}

		[Fact]
		public void TripCostTextsAndSeatRange()
		{
			using var s = new PhoneSession();
			var cost = new GMTripCost { Price = 0, Currency = Currency.NOK, IsFixed = true };
			// A price of 0 reads as unknown even when the price is fixed.
			Assert.Equal("Price unknown", cost.PriceDescriptionString);
			cost.Price = 128;
			Assert.Equal("128 NOK (Fixed)", cost.PriceDescriptionString);

			cost.Passengers = "5-8";
			// "5-8" gives a range, a single number gives the same value at both ends, and an empty
			// text gives the full 1 to 16.
			Assert.Equal((5, 8), ((int)cost.MinPassnegers, (int)cost.MaxPassengers));
			cost.Passengers = "3";
			Assert.Equal((3, 3), ((int)cost.MinPassnegers, (int)cost.MaxPassengers));
			cost.Passengers = "";
			Assert.Equal((1, 16), ((int)cost.MinPassnegers, (int)cost.MaxPassengers));

			// With no waiting time the label reads Unknown; "5" becomes "5 min".
			Assert.Equal("Waiting time Unknown", cost.WaitingTimeLabel);
			cost.WaitingTime = "5";
			Assert.Equal("Waiting time 5 min", cost.WaitingTimeLabel);
		}

		[Fact]
		public void TrackingLabelsOfTheCheckedInCarAndTheActionsAfterTheTrip()
		{
			using var s = new PhoneSession();
			s.Register(Phone);
			s.Server.BookTrip(Phone, "c1");
			s.Server.AdvanceSteps(1);

			// CheckIn is called directly, outside the UI, and the tracked car comes from its
			// response one step after booking.
			var car = CheckIn(new GMPosition(59.9111, 10.7528)).TrackedCar;
			Assert.NotNull(car);
			var tracking = new GMCarTrackingViewModel(car);
			Assert.Equal("The car is on its way", tracking.StatusLabel);
			// The label is the ETA divided by 60, rounded up, followed by " min".
			Assert.Equal(Math.Ceiling(car.ETA / 60) + " min", tracking.ETALabelString);

			s.Server.AdvanceSteps(3);
			// CheckIn is called with a null position. Three more steps end the trip, and the
			// check-in then returns exactly one pay action and one rate action for this Taxi One
			// trip.
			var data = CheckIn(null);
			Assert.Single(data.UserActions.OfType<GMPayForTripUserAction>());
			Assert.Single(data.UserActions.OfType<GMRateTripUserAction>());
		}

		#endregion
	}
}
