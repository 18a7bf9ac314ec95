using System.IO;
using Xunit;
namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class ScratchH7Tests
	{
		[Fact]
		public void Scratch()
		{
			var log = new StringWriter();
			using var s = new PhoneSession();
			void R(params string[] c) { foreach (var x in c) { log.WriteLine("> " + x); log.Write(s.Run(x)); } }
			R("gps 59.9139 10.7522", "tap Log in with e-mail", "type EmailInput legacy", "type PasswordInput secret1", "tap Log in", "answer OK", "type EmailInput legacy@example.org", "tap Log in");
			log.Write(s.WaitFor("MapOrderPage"));
			log.WriteLine("=== RESTART"); log.Write(s.Restart());
			R("gps 59.9139 10.7522", "wait 3");
			R("type PINEntry 2468", "wait 1", "type PINEntry 2468", "wait 1");
			R("tap RegisterButton"); log.Write(s.WaitFor("MapOrderPage"));
			log.WriteLine("=== RESTART"); log.Write(s.Restart());
			R("type PINEntry 2468"); log.Write(s.WaitFor("MapOrderPage"));
			File.WriteAllText("/tmp/h7/scratch.txt", log.ToString());
		}
	}
}
