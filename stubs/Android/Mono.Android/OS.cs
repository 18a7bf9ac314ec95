// Stand-in for Mono.Android (Android.OS): Android is a device; not available here.
// Build describes the stand-in phone; a Handler posts to the thread it was made on (its
// SynchronizationContext, on the main thread Host.MainLoop), or to the thread pool where that
// thread has none.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
	public class Build : Java.Lang.Object
	{
		public static string Manufacturer => "stand-in";
		public static string Model => Environment.MachineName;
		public static string Product => "stubs/Android";
		public static string Hardware => RuntimeInformation.OSArchitecture.ToString ().ToLowerInvariant ();

		public class VERSION : Java.Lang.Object
		{
			/// <summary>The stand-in answers as Android 6.0 (API 23).</summary>
			public static string Release => "6.0";
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
		}
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		M = 23,
	}

	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values;

		internal Bundle (IDictionary<string, object> values) { this.values = new Dictionary<string, object> (values); }

		public int GetInt (string key) => values.TryGetValue (key, out var v) && v is int i ? i : 0;
		public string GetString (string key) => values.TryGetValue (key, out var v) ? v as string : null;
		public ICollection<string> KeySet () => values.Keys;
	}

	public interface IBinder : IJavaObject
	{
	}

	public class Handler : Java.Lang.Object
	{
		readonly SynchronizationContext context;

		public Handler () { context = SynchronizationContext.Current; }
		internal Handler (SynchronizationContext context) { this.context = context; }

		public bool Post (Action action)
		{
			if (context != null)
				context.Post (_ => action (), null);
			else
				ThreadPool.QueueUserWorkItem (_ => action ());
			return true;
		}

		public bool PostDelayed (Action action, long delayMillis)
		{
			Task.Delay (TimeSpan.FromMilliseconds (Math.Max (0, delayMillis))).ContinueWith (_ => Post (action));
			return true;
		}
	}
}
