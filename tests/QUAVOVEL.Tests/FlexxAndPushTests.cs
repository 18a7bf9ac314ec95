using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QUAVOVEL.Models;
using QUAVOVEL.Notifications;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>J33 (Flexx ride) and J34 (pushes about the order), and the rules they rest on.</summary>
	[Collection("phone")]
	public class FlexxAndPushTests
	{
		const string Phone = "91234567";
		static string L(PhoneSession s, params string[] c) { foreach (var x in c) { var r = s.Run(x); System.IO.File.AppendAllText("/tmp/explore/dbg.txt", "> " + x + "\n" + r); } System.IO.File.WriteAllLines("/tmp/explore/dbglog.txt", s.Server.LogLines); return s.Screen; }

		/// <summary>Signs in with the seeded PIN account at Oslo S (a stop of the seeded Flexx route).</summary>
		static void SignIn(PhoneSession s)
		{
			L(s, "gps 59.9115 10.7510", "type PhoneInput " + Phone);
			s.WaitFor("PINEntry", 5);
			L(s, "type PINEntry 1234");
			s.WaitFor("PickUpPointValueLabel \"Karl");
		}

		/// <summary>Map → destination → offers list → the Flexx offer's order button: ConfirmFlexxOrderPage.</summary>
		static string OpenFlexx(PhoneSession s)
		{
			L(s, "tap DestinationTouchView", "type AddressSearchBar Bogstadveien", "tap Bogstadveien", "wait 1", "tap Confirm pick-up point", "tap Show offers");
			Assert.Contains("Flexx Sentrum", s.Screen);
			return L(s, "tap ActionTouchView");
		}

		static string Tomorrow => DateTime.Today.AddDays(1).ToString("dddd, d MMMM yyyy", CultureInfo.InvariantCulture);

		static string Push(string key, string arg, string order, string extra = "") =>
			"push {\"alert\":{\"loc-key\":\"" + key + "\",\"loc-args\":[\"" + arg + "\"]},\"e\":{\"o\":\"" + order + "\"" + extra + "}}";

		static int FlexxBookings(PhoneSession s) => s.Server.LogLines.Count(l => l.Contains("booked with Flexx Sentrum"));

		[Fact]
		public void BookFlexxRide()
		{
			using var s = new PhoneSession();
			SignIn(s);
			var screen = OpenFlexx(s);
			Assert.Contains("ConfirmFlexxOrderPage", screen);
			Assert.Contains("Picker PickUpPointPicker \"Oslo S\"", screen);

			L(s, "tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 09:00", "tap PassengersTouchView", "type PassengersSlider 3", "tap OK");
			Assert.Contains("Label \"3 (8 seats available)\"", s.Screen);
			screen = L(s, "tap Confirm order");

			Assert.Contains("OrderSummaryModalPage", screen);
			Assert.Contains(s.Server.LogLines, l => l.Contains("booked with Flexx Sentrum for " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "T09:00:00"));
		}

		[Fact]
		public void FlexxDepartureWithoutSeatsBooksNothing()
		{
			using var s = new PhoneSession();
			SignIn(s);
			OpenFlexx(s);
			L(s, "tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 10:00", "tap PassengersTouchView", "type PassengersSlider 8", "tap OK", "tap Confirm order");
			Assert.Equal(1, FlexxBookings(s));

			L(s, "tap OK");
			s.WaitFor("Keep booking", 5);
			L(s, "tap Keep booking");
			OpenFlexx(s);
			var screen = L(s, "tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 10:00");
			Assert.Contains("Label \"No seats available\"", screen);
			Assert.Contains("[alert] : Only 0 seats are available.", L(s, "tap PassengersTouchView"));
			screen = L(s, "answer OK", "tap Confirm order");
			Assert.Contains("[alert] : No seats available", screen);
			Assert.Equal(1, FlexxBookings(s));
		}

		[Fact]
		public void FlexxStopSelectionAndCancel()
		{
			using var s = new PhoneSession();
			SignIn(s);
			OpenFlexx(s);
			// A later from-stop leaves only the stops after it as destinations.
			var screen = L(s, "type PickUpPointPicker Nationaltheatret");
			Assert.Contains("Label \"Majorstuen\"", screen);
			L(s, "tap AdditionalPropertiesTouchView", "tap Wheelchair", "tap OK");
			Assert.Contains("Label \"Wheelchair\"", s.Screen);

			// Back cancels: the order gets its snapshot back, so the extra is gone when the page opens again.
			L(s, "back", "tap ActionTouchView");
			Assert.DoesNotContain("Wheelchair", s.Screen);
			Assert.Contains("Picker PickUpPointPicker \"Oslo S\"", s.Screen);
			Assert.Equal(0, FlexxBookings(s));
		}

		[Fact]
		public void PushesAboutTheOrder()
		{
			using var s = new PhoneSession();
			SignIn(s);
			Assert.Contains(s.Server.LogLines, l => l.Contains("GET /api/User/enableParse"));
			var order = s.Server.BookTrip(Phone);

			// In the foreground pushes are toasts (GMAppStatusCheckService runs, so SelvinoApplication posts nothing).
			var screen = L(s, Push("BFMT", order, order, ",\"r\":\"" + order + "\""));
			Assert.Contains("[toast] Your booking reference is " + order + ".", screen);
			screen = L(s, Push("MFMT", "Two minutes away", order));
			Assert.Contains("[toast] Message from your driver: Two minutes away", screen);
			Assert.DoesNotContain("[notification posted]", screen);

			// In the background the finished trip becomes a notification; tapping it opens the receipt.
			L(s, "back");
			s.Server.AdvanceSteps(4);
			screen = L(s, Push("OFMT_3", order, order));
			Assert.Contains("[notification posted] QUAVOVEL: Your trip is finished.", screen);
			L(s, "tap Your trip is finished");
			for (var i = 0; i < 20 && !s.Server.LogLines.Any(l => l.Contains("GET /api/Orders/receipt")); i++) L(s, "wait 0.25");
			Assert.Contains(s.Server.LogLines, l => l.Contains("GET /api/Orders/receipt?Id=" + order));
		}

		[Fact]
		public void LocKeyGivesTypeAndSubtype()
		{
			Assert.Equal(Tuple.Create(GMRemoteNotifications.MessageType.CarStatusWithCarID, 2), GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey("TXFMT_2"));
			Assert.Equal(Tuple.Create(GMRemoteNotifications.MessageType.OrderStatusWithReferenceID, 9), GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey("OXFMT_9"));
			Assert.Equal(Tuple.Create(GMRemoteNotifications.MessageType.BookingReference, 0), GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey("BFMT"));
			Assert.Equal(Tuple.Create(GMRemoteNotifications.MessageType.Unknown, 1), GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey("XFMT_1"));
			Assert.Equal(Tuple.Create(GMRemoteNotifications.MessageType.Unknown, -1), GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey(null));
			Assert.Throws<FormatException>(() => GMRemoteNotifications.GetMessageSubtypeForMessageKey("TFMT_x"));
			Assert.Equal(GMOrderStatus.Finished, GMPushService.GetOrderStatus((PushOrderStatus)3));
			Assert.Equal(GMOrderStatus.Unknown, GMPushService.GetOrderStatus((PushOrderStatus)2));
			Assert.Equal(GMCarStatus.Sent, GMPushService.GetCarStatus((PushCarStatus)2));
		}

		[Fact]
		public void SamePayloadTwiceIsDropped()
		{
			using var s = new PhoneSession();
			SignIn(s);
			L(s, "back");
			// In the background a canceled order (loc-key in the extras of a plain alert) becomes a notification.
			IDictionary<string, object> payload = new Dictionary<string, object> {
				{ "alert", "Order canceled by the operator" },
				{ "e", new Dictionary<string, object> { { "o", "x1" }, { "loc-key", "OFMT_6" } } } };
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(payload, null));
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(payload, null));
			var screen = L(s, "wait 0.5");
			Assert.Single(screen.Split('\n'), l => l.Contains("[notification posted] QUAVOVEL: Order canceled by the operator"));

			// A new payload object with the same content is posted again.
			var copy = new Dictionary<string, object>(payload);
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(copy, null));
			Assert.Contains("[notification posted] QUAVOVEL: Order canceled by the operator", L(s, "wait 0.5"));
		}
	}
}
