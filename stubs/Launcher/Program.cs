// The start of the app on this machine: `dotnet run --project stubs/Launcher`, then commands on standard input
// (tap, type, back, answer, wait, gps, push, open, pick, quit); the phone's screen is printed to standard output.
using System;

namespace QUAVOVEL.Launcher
{
	static class Program
	{
		static void Main()
		{
			using (var phone = new Phone(Console.Out))
			{
				phone.Start();
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					Console.WriteLine("> " + line);
					if (phone.Run(line) == null) break;
				}
			}
		}
	}
}
