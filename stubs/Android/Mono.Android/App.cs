// Stand-in for Mono.Android (Android.App): Android is a device; not available here.
// The host (stubs/Launcher) creates the application and the activity and drives their life
// cycle through Instrumentation, as Android does; dialogs, notifications and intents go to its
// screen (Host.Screen), which answers them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Debuggable { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	public class Application : ContextWrapper
	{
		public Application () { Context = this; }
		protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { Context = this; }

		/// <summary>The running application.</summary>
		public static Context Context { get; private set; }

		public virtual void OnCreate () { }

		readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks> ();

		/// <summary>The callbacks hear each activity's life cycle (the activity dispatches after its own On... method).</summary>
		public void RegisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback) => lifecycleCallbacks.Add (callback);

		internal static void Dispatch (Action<IActivityLifecycleCallbacks> call)
		{
			if (Context is Application app)
				app.lifecycleCallbacks.ForEach (call);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated (Activity activity, Bundle savedInstanceState);
			void OnActivityDestroyed (Activity activity);
			void OnActivityPaused (Activity activity);
			void OnActivityResumed (Activity activity);
			void OnActivitySaveInstanceState (Activity activity, Bundle outState);
			void OnActivityStarted (Activity activity);
			void OnActivityStopped (Activity activity);
		}
	}

	public class Activity : ContextWrapper
	{
		Window window;

		public Activity () { }
		protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Intent Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }
		public Window Window => window ?? (window = new Window (this));

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { IsDestroyed = true; }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		/// <summary>The answer ("pick &lt;file&gt;") comes back as OnActivityResult with the file in the extra "path".</summary>
		public void StartActivityForResult (Intent intent, int requestCode)
		{
			// The result is always Ok, with the picked file in the extra "path", and it arrives
			// only when a file is picked. Unlike Android, no Canceled result ever comes back.
			Host.Screen.Intent (intent.ToString (), file => Host.MainLoop.Post (() =>
				OnActivityResult (requestCode, Result.Ok, new Intent ().PutExtra ("path", file))));
		}

		internal void Create (Bundle state) { OnCreate (state); Application.Dispatch (c => c.OnActivityCreated (this, state)); }
		internal void Start () { OnStart (); Application.Dispatch (c => c.OnActivityStarted (this)); }
		internal void Resume () { OnResume (); Application.Dispatch (c => c.OnActivityResumed (this)); }
		internal void Pause () { OnPause (); Application.Dispatch (c => c.OnActivityPaused (this)); }
		internal void Stop () { OnStop (); Application.Dispatch (c => c.OnActivityStopped (this)); }
		internal void NewIntent (Intent intent) => OnNewIntent (intent);
	}

	/// <summary>How the system calls into the app's components.</summary>
	public class Instrumentation : Java.Lang.Object
	{
		public void CallApplicationOnCreate (Application app) => app.OnCreate ();
		public void CallActivityOnCreate (Activity activity, Bundle icicle) => activity.Create (icicle);
		public void CallActivityOnStart (Activity activity) => activity.Start ();
		public void CallActivityOnResume (Activity activity) => activity.Resume ();
		public void CallActivityOnPause (Activity activity) => activity.Pause ();
		public void CallActivityOnStop (Activity activity) => activity.Stop ();
	}

	public abstract class Service : ContextWrapper
	{
		protected Service () { }

		public abstract IBinder OnBind (Intent intent);
		public virtual void OnCreate () { }
		public virtual void OnDestroy () { }
		public virtual void OnStart (Intent intent, int startId) { }
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			OnStart (intent, startId);
			return StartCommandResult.Sticky;
		}
		public virtual void OnTaskRemoved (Intent rootIntent) { }
		/// <summary>
		/// Unlike Android, where stopSelf only asks the system to stop the service and OnDestroy
		/// comes later, this stub removes the service and calls OnDestroy at once, on the caller's
		/// thread.
		/// </summary>
		public void StopSelf ()
		{
			lock (running)
				running.Remove (GetType ());
			OnDestroy ();
		}

		static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service> ();

		/// <summary>Context.StartService: the first start creates the service (OnCreate); every start calls OnStartCommand.</summary>
		internal static void Start (Intent intent)
		{
			Service service;
			bool created = false;
			lock (running)
				if (!running.TryGetValue (intent.Component, out service))
				{
					running [intent.Component] = service = (Service) Activator.CreateInstance (intent.Component);
					created = true;
				}
			if (created)
				service.OnCreate ();
			// The start id is always 1 here, while Android gives each start a new id.
			service.OnStartCommand (intent, default (StartCommandFlags), 1);
		}
	}

	/// <summary>
	/// Unlike Android's IntentService, this one queues no intents on a worker thread and does not
	/// override OnStartCommand. Its starts therefore go through Service's OnStart and return
	/// Sticky.
	/// </summary>
	public abstract class IntentService : Service
	{
		protected IntentService () { }
		protected IntentService (string name) { }

		public override IBinder OnBind (Intent intent) => null;
	}

	[Flags]
	public enum StartCommandFlags
	{
	}

	public enum StartCommandResult
	{
		Sticky = 1,
		NotSticky = 2,
	}

	public class Dialog : Java.Lang.Object
	{
		public virtual void Show () { }
	}

	public class AlertDialog : Dialog
	{
		readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)> ();

		AlertDialog (Builder builder)
		{
			Title = builder.Title;
			Message = builder.Message;
			if (builder.Positive != null) buttons.Add (builder.Positive.Value);
			if (builder.Negative != null) buttons.Add (builder.Negative.Value);
		}

		public string Title { get; }
		public string Message { get; }

		/// <summary>Waits on the screen for "answer &lt;button&gt;"; back cancels it.</summary>
		public override void Show ()
		{
			var dialog = new Host.Screen.Dialog { Kind = "alert", Title = Title, Message = Message };
			dialog.Buttons.AddRange (buttons.ConvertAll (b => b.Text));
			dialog.Answer = answer => {
				if (answer == null)
					return true;
				var i = buttons.FindIndex (b => string.Equals (b.Text, answer.Trim (), StringComparison.OrdinalIgnoreCase));
				if (i < 0)
					return false;
				var button = buttons [i];
				Host.MainLoop.Post (() => button.Handler?.Invoke (this, new DialogClickEventArgs (button.Which)));
				return true;
			};
			Host.Screen.Dialogs.Add (dialog);
		}

		public class Builder : Java.Lang.Object
		{
			internal string Title, Message;
			/// <summary>Which: -1 positive, -2 negative (DialogButtonType).</summary>
			internal (string Text, int Which, EventHandler<DialogClickEventArgs> Handler)? Positive, Negative;

			public Builder (Context context) { }

			public Builder SetTitle (string title) { Title = title; return this; }
			public Builder SetMessage (string message) { Message = message; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { Positive = (text, -1, handler); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { Negative = (text, -2, handler); return this; }

			public AlertDialog Show ()
			{
				var dialog = new AlertDialog (this);
				dialog.Show ();
				return dialog;
			}
		}
	}

	[Flags]
	public enum NotificationDefaults
	{
		Vibrate = 2,
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 134217728,
	}

	public sealed class PendingIntent : Java.Lang.Object
	{
		readonly Intent intent;

		PendingIntent (Intent intent) { this.intent = intent; }

		/// <summary>
		/// The request code and the flags are ignored, so UpdateCurrent has no effect. Each call
		/// wraps its own intent instead of matching an existing pending intent as Android does.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);

		/// <summary>Delivers the intent to the activity on screen (a single-top activity gets OnNewIntent).</summary>
		public void Send ()
		{
			// Unlike Android, which starts the activity the intent names, this stub hands the
			// intent to whatever activity is on the screen. When that activity is missing or
			// destroyed, nothing happens.
			var activity = Host.Screen.Activity as Activity;
			if (activity != null && !activity.IsDestroyed)
				activity.NewIntent (intent);
		}
	}

	public class Notification : Java.Lang.Object
	{
		public string Title { get; private set; }
		public string Text { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new Notification ();

			public Builder (Context context) { }

			public Builder SetAutoCancel (bool autoCancel) => this;
			public Builder SetContentIntent (PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetContentText (string text) { n.Text = text; return this; }
			public Builder SetContentTitle (string title) { n.Title = title; return this; }
			public Builder SetDefaults (NotificationDefaults defaults) => this;
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetSound (Android.Net.Uri sound) => this;
			public Builder SetTicker (string tickerText) => this;
			public Builder SetVibrate (long[] pattern) => this;
			public Notification Build () => n;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>Into the tray; "tap" on it sends its content intent.</summary>
		public void Notify (int id, Notification notification)
		{
			Host.Screen.Notify (id, notification.Title + ": " + notification.Text, () => notification.ContentIntent?.Send ());
		}
	}
}
