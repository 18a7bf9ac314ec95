// SCRATCH (helper 8b) - to be deleted
using System;
using System.Linq;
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
			s.Register("98765432");
			var cmds = (Environment.GetEnvironmentVariable("H8B_CMDS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries);
			foreach (var c in cmds)
			{
				o.WriteLine("> " + c);
				if (c.StartsWith("adv ")) { s.Server.AdvanceSteps(int.Parse(c.Substring(4))); continue; }
				if (c.StartsWith("book ")) { s.Server.BookTrip("98765432", c.Substring(5)); continue; }
				if (c == "tapref") { var r = s.Server.LogLines.FindLast(l => l.Contains(" booked with ")).Split(' ')[1]; o.WriteLine(s.Phone.Run("tap " + r)); continue; }
				o.WriteLine(s.Phone.Run(c));
			}
			o.WriteLine(string.Join("\n", s.Server.LogLines));
		}
	}
}
