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
			var book = File.ReadAllText("/tmp/h9/script.txt").Contains("$");
			var done = book ? s.Server.BookTrip("98765432", "c2") : null;
			if (book) s.Server.AdvanceSteps(4);
			var open = book ? s.Server.BookTrip("98765432", "c2") : null;
			string Ref(int i) { var l = s.Server.LogLines.FindAll(x => x.Contains(" booked with ")); return l[i].Split(' ')[1]; }
			var doneRef = book ? Ref(0) : null; var openRef = book ? Ref(1) : null;
			var script = File.ReadAllLines("/tmp/h9/script.txt");
			foreach (var line in script) if (line.StartsWith("ADVANCE")) s.Server.AdvanceSteps(int.Parse(line.Substring(8))); else R(line.Replace("$DONEREF", doneRef).Replace("$OPENREF", openRef).Replace("$DONE", done).Replace("$OPEN", open));
			File.WriteAllText("/tmp/h9/scratch.txt", log.ToString() + "\n---LOG---\n" + string.Join("\n", s.Server.LogLines));
		}
	}
}
