using System;
using System.IO;
using Xunit;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class Scratch9Tests
	{
		[Fact]
		public void Explore()
		{
			using var s = new PhoneSession();
			var log = new StringWriter();
			void R(params string[] c) { foreach (var x in c) { log.WriteLine("> " + x); log.Write(s.Run(x)); } }
			log.Write(s.Register());
			s.Server.StepLength = TimeSpan.FromSeconds(60);
			var done = s.Server.BookTrip("98765432", "c2");
			s.Server.AdvanceSteps(4);
			var open = s.Server.BookTrip("98765432", "c2");
			var script = File.ReadAllLines("/tmp/h9/script.txt");
			foreach (var line in script) R(line.Replace("$DONEID", done).Replace("$DONE", done).Replace("$OPEN", open));
			File.WriteAllText("/tmp/h9/scratch.txt", log.ToString() + "\n---LOG---\n" + string.Join("\n", s.Server.LogLines));
		}
	}
}
