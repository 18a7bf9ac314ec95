using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class FlexxAndPushTests
	{
		readonly ITestOutputHelper log;
		public FlexxAndPushTests(ITestOutputHelper log) { this.log = log; }

		static string SignIn(PhoneSession s) =>
			s.Run("gps 59.91 10.75", "type PhoneInput 91234567", "wait 1", "type PINEntry 1234", "wait 2");

		[Fact]
		public void Explore()
		{
			using var s = new PhoneSession();
			s.Server.StepLength = TimeSpan.FromSeconds(60);
			var all = new System.Text.StringBuilder();
			void R(params string[] c) { foreach (var x in c) { all.AppendLine("> " + x); all.Append(s.Phone.Run(x)); } }
			R("gps 59.91 10.75", "type PhoneInput 91234567", "wait 1", "type PINEntry 1234", "wait 2");
			var r = s.Server.BookTrip("91234567");
			R("wait 1");
			string P(string key, string arg, string extra = "") => "push {\"alert\":{\"loc-key\":\"" + key + "\",\"loc-args\":[\"" + arg + "\"]},\"e\":{\"o\":\"" + r + "\"" + extra + "}}";
			R(P("BFMT", r, ",\"r\":\"" + r + "\""), "wait 2");
			R(P("MFMT", "Hi"), "wait 1");
			R(P("OFMT_6", "x"), "wait 1");
			R("back"); s.Server.AdvanceSteps(4); R(P("OFMT_3", r), "tap finished", "wait 2");
			File.WriteAllText("/tmp/explore/out.txt", all.ToString() + "\n----\n" + string.Join("\n", s.Server.LogLines));
		}
	}
}
