// Test helper: a phone started as Android starts the app (stubs/Launcher), against the in-process backend stand-in.
using System;
using System.IO;
using QUAVOVEL.Launcher;
using QUAVOVEL.Server;
using Xunit;

namespace QUAVOVEL.Tests
{
	[CollectionDefinition("phone", DisableParallelization = true)]
	public class PhoneCollection { }

	public sealed class PhoneSession : IDisposable
	{
		public Phone Phone { get; private set; } = new Phone();
		/// <summary>The backend stand-in; it outlives <see cref="Restart"/>, as the real backend outlives the app.</summary>
		public BackendServer Server { get; } = new BackendServer();
		public string Screen => Phone.ScreenText;
		readonly string dataDir = Path.Combine(Path.GetTempPath(), "quavovel-test-" + Guid.NewGuid().ToString("N"));

		public PhoneSession()
		{
			Server.Start();
			Environment.SetEnvironmentVariable("QUAVOVEL_API_URL", Server.ApiUrl);
			Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dataDir);
			Phone.Start();
		}

		public string Run(params string[] commands)
		{
			foreach (var command in commands) Phone.Run(command);
			return Screen;
		}

		/// <summary>Lets time pass in small steps until the screen shows the text (or the time is up); returns the screen.</summary>
		public string WaitFor(string text, double seconds = 20)
		{
			for (var waited = 0.0; !Screen.Contains(text) && waited < seconds; waited += 0.25) Phone.Run("wait 0.25");
			return Screen;
		}

		/// <summary>Quits the app and starts it again in a new Phone on the same data folder and server.</summary>
		public string Restart()
		{
			Phone.Dispose();
			Phone = new Phone();
			return Phone.Start();
		}

		/// <summary>Registers a new user through the registration pages and returns the screen after it (the map).</summary>
		public string Register(string phone = "98765432", string pin = "1357")
		{
			Run("gps 59.9139 10.7522", "type PhoneInput " + phone);
			WaitFor("CodeInput", 5);
			Run("type CodeInput " + Server.LastSmsCode(phone));
			WaitFor("CreateUserPageStep3", 5);
			Run("type PINEntry " + pin);
			WaitFor("CreateUserPageStep4", 5);
			Run("type PINEntry " + pin);
			WaitFor("NameInput", 5);
			Run("type NameInput Test User", "type EmailInput test@example.org", "tap RegisterButton");
			return WaitFor("MapOrderPage");
		}

		public void Dispose()
		{
			Phone.Dispose();
			Server.Stop();
			Environment.SetEnvironmentVariable("QUAVOVEL_API_URL", null);
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
