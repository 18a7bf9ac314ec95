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
		public Phone Phone { get; } = new Phone();
		public BackendServer Server => Phone.Server;
		public string Screen => Phone.ScreenText;
		readonly string dataDir = Path.Combine(Path.GetTempPath(), "quavovel-test-" + Guid.NewGuid().ToString("N"));

		public PhoneSession()
		{
			Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dataDir);
			Phone.Start();
		}

		public string Run(params string[] commands)
		{
			foreach (var command in commands) Phone.Run(command);
			return Screen;
		}

		/// <summary>Registers a new user through the registration pages (J1) and returns the screen after it.</summary>
		public string Register(string phone = "98765432", string pin = "1357", string name = "Test User", string email = "test@example.org")
		{
			Run("type PhoneInput " + phone, "wait 1");
			Run("type CodeInput " + Server.LastSmsCode(phone), "wait 1");
			Run("type PINEntry " + pin, "wait 1");
			Run("type PINEntry " + pin, "wait 1");
			return Run("type NameInput " + name, "type EmailInput " + email, "tap Register", "wait 3");
		}

		public void Dispose()
		{
			Phone.Dispose();
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
