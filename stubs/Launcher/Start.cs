// The start: does Android's part and no more. Starts the backend stand-in (unless QUAVOVEL_API_URL is set),
// creates SelvinoApplication and MainActivity and runs their life cycle as Android does; MainActivity builds the app.
using System;
using Android.App;
using Android.Runtime;
using Host;
using QUAVOVEL.Droid;
using QUAVOVEL.Server;

namespace QUAVOVEL.Launcher
{
	public partial class Phone
	{
		readonly Instrumentation instrumentation = new Instrumentation();
		string savedApiUrl, savedHosts;

		/// <summary>The in-process backend stand-in (null when QUAVOVEL_API_URL named another server).</summary>
		public BackendServer Server { get; private set; }

		public MainActivity Activity { get; private set; }

		/// <summary>Starts the phone: server, application, MainActivity (OnCreate, OnStart, OnResume). Returns the first screen.</summary>
		public string Start()
		{
			savedApiUrl = Environment.GetEnvironmentVariable("QUAVOVEL_API_URL");
			savedHosts = Environment.GetEnvironmentVariable("ANDROID_HOSTS");
			var api = savedApiUrl;
			if (string.IsNullOrEmpty(api))
			{
				Server = new BackendServer();
				Server.Start();
				Server.Log = line => { if (line.StartsWith("SMS to ")) Host.Screen.Print("[sms] " + line); };
				api = Server.ApiUrl;
				Environment.SetEnvironmentVariable("QUAVOVEL_API_URL", api);
			}
			var uri = new Uri(api);
			Environment.SetEnvironmentVariable("ANDROID_HOSTS", "parse.com=" + uri.Host + ":" + uri.Port + (string.IsNullOrEmpty(savedHosts) ? "" : "," + savedHosts));

			// A new process: no Xamarin.Forms application yet, nothing on the screen.
			Xamarin.Forms.Application.Current = null;
			MainLoop.Reset();
			Host.Screen.Reset();
			MainLoop.Post(() =>
			{
				var application = new SelvinoApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
				instrumentation.CallApplicationOnCreate(application);
			});
			MainLoop.Post(() =>
			{
				Activity = new MainActivity();
				Host.Screen.Activity = Activity;
				instrumentation.CallActivityOnCreate(Activity, null);
			});
			MainLoop.Post(() => instrumentation.CallActivityOnStart(Activity));
			MainLoop.Post(() => instrumentation.CallActivityOnResume(Activity));
			return Show();
		}

		/// <summary>Android's calls to the activity when it leaves or comes back to the screen.</summary>
		void Lifecycle(bool stop)
		{
			if (Activity == null) return;
			if (stop)
			{
				instrumentation.CallActivityOnPause(Activity);
				instrumentation.CallActivityOnStop(Activity);
			}
			else
			{
				instrumentation.CallActivityOnStart(Activity);
				instrumentation.CallActivityOnResume(Activity);
			}
		}

		void StopServer()
		{
			Server?.Stop();
			Server = null;
			Environment.SetEnvironmentVariable("QUAVOVEL_API_URL", savedApiUrl);
			Environment.SetEnvironmentVariable("ANDROID_HOSTS", savedHosts);
		}
	}
}
