// SCRATCH (helper 8b) - to be deleted
using System;
using System.Linq;
using QUAVOVEL.Core;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Pages;
using QUAVOVEL.Services;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class ScratchH8b
	{
		readonly ITestOutputHelper o;
		public ScratchH8b(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Explore()
		{
			using var s = new PhoneSession();
			s.Run("gps 59.9111 10.7528", "type PhoneInput 91234567", "wait 1", "type PINEntry 1234", "wait 3");
			Host.MainLoop.Post(async () =>
			{
				var order = App.CurrentUser.CurrentOrder;
				if (order.PickUpPoint == null) order.PickUpPoint = new GMAddress(new GMPosition(59.9111, 10.7528));
				order.Destination = new GMAddress(new GMPosition(59.9298, 10.7150));
				var opts = await new GMCompaniesService().GetOptions(order.PickUpPoint, order.Destination, DateTime.Now);
				order.TripOption = opts.First(x => x.Company.ID == (Environment.GetEnvironmentVariable("H8B_CO") ?? "c1"));
				var map = Host.Screen.VisiblePages().OfType<MapOrderPage>().First();
				await map.Navigation.PushAsync(new ConfirmOrderPage(order.TripOption.Company.SupportsInAppPayment));
			});
			o.WriteLine(s.Run("wait 2"));
			var cmds = (Environment.GetEnvironmentVariable("H8B_CMDS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries);
			foreach (var c in cmds) { o.WriteLine("> " + c); if (c.StartsWith("adv ")) { s.Server.AdvanceSteps(int.Parse(c.Substring(4))); continue; } o.WriteLine(s.Run(c)); }
			o.WriteLine(string.Join("\n", s.Server.LogLines));
		}
	}
}
