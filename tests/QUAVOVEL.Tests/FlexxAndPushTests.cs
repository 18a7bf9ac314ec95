using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QUAVOVEL.Models;
using QUAVOVEL.Notifications;
using Xamarin.Forms;
using Xunit;

namespace QUAVOVEL.Tests
{
	/// <summary>Flexx ride and pushes about the order, and the rules they rest on.</summary>
	[Collection("phone")]
	public class FlexxAndPushTests
	{
		const string Phone = "91234567";

		/// <summary>Signs in with the seeded PIN account at Oslo S (a stop of the seeded Flexx route).</summary>
		static void SignIn(PhoneSession s)
		{
			s.Run("gps 59.9115 10.7510", "type PhoneInput " + Phone);
			s.WaitFor("PINEntry", 5);
			s.Run("type PINEntry 1234");
			s.WaitFor("PickUpPointValueLabel \"Karl");
		}

		/// <summary>Map → destination → offers list → the Flexx offer's order button: ConfirmFlexxOrderPage.</summary>
		static string OpenFlexx(PhoneSession s)
		{
			s.Run("tap DestinationTouchView", "type AddressSearchBar Bogstadveien", "tap Bogstadveien", "wait 1", "tap Confirm pick-up point", "tap Show offers");
			Assert.Contains("Flexx Sentrum", s.Screen);
			return s.Run("tap ActionTouchView");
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

			s.Run("tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 09:00", "tap PassengersTouchView", "type PassengersSlider 3", "tap OK");
			Assert.Contains("Label \"3 (8 seats available)\"", s.Screen);
			screen = s.Run("tap Confirm order");

			Assert.Contains("OrderSummaryModalPage", screen);
			Assert.Contains(s.Server.LogLines, l => l.Contains("booked with Flexx Sentrum for " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "T09:00:00"));
		}

		[Fact]
		public void FlexxDepartureWithoutSeatsBooksNothing()
		{
			using var s = new PhoneSession();
			SignIn(s);
			OpenFlexx(s);
			s.Run("tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 10:00", "tap PassengersTouchView", "type PassengersSlider 8", "tap OK", "tap Confirm order");
			Assert.Equal(1, FlexxBookings(s));

			s.Run("tap OK");
			s.WaitFor("Keep booking", 5);
			s.Run("tap Keep booking");
			OpenFlexx(s);
			var screen = s.Run("tap DateTouchView", "tap " + Tomorrow, "tap OK", "type TimePicker 10:00");
			Assert.Contains("Label \"No seats available\"", screen);
			Assert.Contains("[alert] : Only 0 seats are available.", s.Run("tap PassengersTouchView"));
			screen = s.Run("answer OK", "tap Confirm order");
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
			var screen = s.Run("type PickUpPointPicker Nationaltheatret");
			Assert.Contains("Label \"Majorstuen\"", screen);
			s.Run("tap AdditionalPropertiesTouchView", "tap Wheelchair", "tap OK");
			Assert.Contains("Label \"Wheelchair\"", s.Screen);

			// Back cancels: the order gets its snapshot back, so the extra is gone when the page opens again.
			s.Run("back", "tap ActionTouchView");
			Assert.DoesNotContain("Wheelchair", s.Screen);
			Assert.Contains("Picker PickUpPointPicker \"Oslo S\"", s.Screen);
			Assert.Equal(0, FlexxBookings(s));

			// The stop pickers are refilled with SetItems, which leaves the first stop selected.
			var picker = new Views.GMPicker();
			picker.SetItems(new[] { "Oslo S", "Nationaltheatret" });
			Assert.Equal(0, picker.SelectedIndex);
		}

		[Fact]
		public void MapStopBecomesFlexxPickup()
		{
			using var s = new PhoneSession();
			SignIn(s);
			// The check-in's Flexx routes put their stops on the map; tapping one makes it the pickup.
			Assert.Contains("Marker \"Nationaltheatret\" 59.9146,10.7343", s.WaitFor("Marker \"Nationaltheatret\"", 5));
			Assert.Contains("PickUpPointValueLabel \"Nationaltheatret\"", s.Run("tap Nationaltheatret", "wait 0.5"));

			// The Flexx page starts from the stop of that name.
			var screen = OpenFlexx(s);
			Assert.Contains("Picker PickUpPointPicker \"Nationaltheatret\"", screen);
			Assert.Contains("Label \"Majorstuen\"", screen);
		}

		[Fact]
		public void PushesAboutTheOrder()
		{
			using var s = new PhoneSession();
			SignIn(s);
			// Signed in, the app subscribes to the Parse channels (User/enableParse once per process).
			Assert.Equal(new[] { "CPYOUR_CHANNEL_ID", QUAVOVEL.Core.App.CurrentUser.ParseChannelName }, Parse.ParseInstallation.CurrentInstallation.Channels);
			var order = s.Server.BookTrip(Phone);

			// In the foreground pushes are toasts (GMAppStatusCheckService runs, so SelvinoApplication posts nothing).
			var screen = s.Run(Push("BFMT", order, order, ",\"r\":\"" + order + "\""));
			Assert.Contains("[toast] Your booking reference is " + order + ".", screen);
			screen = s.Run(Push("MFMT", "Two minutes away", order));
			Assert.Contains("[toast] Message from your driver: Two minutes away", screen);
			Assert.DoesNotContain("[notification posted]", screen);

			// A canceled order: toast, and My trips marks it canceled.
			s.Run("tap menu", "tap My trips");
			Assert.Contains("Cell \"Upcoming\"", s.Screen);
			screen = s.Run(Push("OFMT_6", order, order));
			Assert.Contains("[toast] Your order has been canceled.", screen);
			Assert.Contains("Cell \"Canceled\"", screen);
			s.Run("back");

			// In the background the finished trip becomes a notification; tapping it opens the receipt.
			s.Run("back");
			s.Server.AdvanceSteps(4);
			screen = s.Run(Push("OFMT_3", order, order));
			Assert.Contains("[notification posted] QUAVOVEL: Your trip is finished.", screen);
			s.Run("tap Your trip is finished");
			for (var i = 0; i < 20 && !s.Server.LogLines.Any(l => l.Contains("GET /api/Orders/receipt")); i++) s.Run("wait 0.25");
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
			s.Run("back");
			// In the background a canceled order (loc-key in the extras of a plain alert) becomes a notification.
			IDictionary<string, object> payload = new Dictionary<string, object> {
				{ "alert", "Order canceled by the operator" },
				{ "e", new Dictionary<string, object> { { "o", "x1" }, { "loc-key", "OFMT_6" } } } };
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(payload, null));
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(payload, null));
			var screen = s.Run("wait 0.5");
			Assert.Single(screen.Split('\n'), l => l.Contains("[notification posted] QUAVOVEL: Order canceled by the operator"));

			// A new payload object with the same content is posted again.
			var copy = new Dictionary<string, object>(payload);
			Host.MainLoop.Post(() => GMPushService.ProcessParseMessage(copy, null));
			Assert.Contains("[notification posted] QUAVOVEL: Order canceled by the operator", s.Run("wait 0.5"));

			// The same push text from Parse twice is dropped the second time.
			const string push = "push {\"alert\":\"Driver is waiting\",\"e\":{\"o\":\"x2\",\"loc-key\":\"OFMT_6\"}}";
			Assert.Contains("[notification posted] QUAVOVEL: Driver is waiting", s.Run(push));
			Assert.DoesNotContain("[notification posted] QUAVOVEL: Driver is waiting", s.Run(push));
		}
	}
}
