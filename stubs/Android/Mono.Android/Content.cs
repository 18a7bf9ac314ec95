// Stand-in for Mono.Android (Android.Content): Android is a device; not available here.
// One Context serves the whole app: resources from the app's Resource class and strings.xml,
// preferences in a file under ANDROID_DATA_DIR, started intents shown on the host's screen (Host.Screen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string LayoutInflaterService = "layout_inflater";
		public const string NotificationService = "notification";
		public const string WindowService = "window";
		public const string LocationService = "location";

		protected Context () { }
		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

		public virtual AssetManager Assets => AssetManager.Instance;

		public virtual Resources Resources => Resources.ForApp;

		/// <summary>The application's namespace in lower case, as Xamarin names the package by default.</summary>
		public virtual string PackageName => (Android.App.Application.Context ?? this).GetType ().Namespace?.ToLowerInvariant ();

		public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName };

		public virtual PackageManager PackageManager => new PackageManager ((Android.App.Application.Context ?? this).GetType ().Assembly);

		public string GetString (int resId) => Resources.GetString (resId);

		/// <summary>
		/// The mode is ignored.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => SharedPreferences.Open (name);

		/// <summary>
		/// Each call builds a new manager, where Android hands back one cached per context; an
		/// unknown name gives null, as on Android.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case WindowService: return new Android.Views.WindowManager ();
			case ConnectivityService: return new Android.Net.ConnectivityManager ();
			case NotificationService: return new Android.App.NotificationManager ();
			case LayoutInflaterService: return Android.Views.LayoutInflater.From (this);
			case LocationService: return new Android.Locations.LocationManager ();
			default: return null;
			}
		}

		/// <summary>
		/// Nothing is launched: the intent's text is only shown on the host screen, and its Flags
		/// play no part.
		/// </summary>
		public virtual void StartActivity (Intent intent)
		{
			Host.Screen.Intent (intent.ToString ());
		}

		/// <summary>Starts (or, if it runs, calls again) the app's service that the intent names.</summary>
		public virtual void StartService (Intent service) => Android.App.Service.Start (service);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public enum FileCreationMode
	{
		Private = 0,
	}

	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionDial = "android.intent.action.DIAL";

		readonly Dictionary<string, object> extras = new Dictionary<string, object> ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		/// <summary>
		/// packageContext is ignored, and Component keeps the Type itself instead of a component
		/// name.
		/// </summary>
		public Intent (Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; private set; }
		public ActivityFlags Flags { get; private set; }
		/// <summary>The activity or service class the intent names, if any.</summary>
		public Type Component { get; }

		public Android.OS.Bundle Extras => extras.Count == 0 ? null : new Android.OS.Bundle (extras);

		public bool GetBooleanExtra (string name, bool defaultValue) => extras.TryGetValue (name, out var v) && v is bool b ? b : defaultValue;

		public Intent PutExtra (string name, int value) { extras [name] = value; return this; }
		public Intent PutExtra (string name, string value) { extras [name] = value; return this; }
		public Intent PutExtra (string name, bool value) { extras [name] = value; return this; }
		public Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public Intent SetFlags (ActivityFlags flags) { Flags = flags; return this; }

		public override string ToString ()
		{
			var parts = new List<string> ();
			if (Action != null) parts.Add ("act=" + Action);
			if (Data != null) parts.Add ("dat=" + Data);
			if (Component != null) parts.Add ("cmp=" + Component.Name);
			if (extras.Count > 0) parts.Add ("extras={" + string.Join (", ", extras.Select (e => e.Key + "=" + e.Value)) + "}");
			return "Intent { " + string.Join (" ", parts) + " }";
		}
	}

	public interface ISharedPreferences : IJavaObject
	{
		ISharedPreferencesEditor Edit ();
		string GetString (string key, string defValue);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor Remove (string key);
		bool Commit ();
	}

	/// <summary>One file per name, {ANDROID_DATA_DIR}/shared_prefs/{name}.xml, in Android's own format.</summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences> ();
		readonly string path;
		readonly Dictionary<string, string> values = new Dictionary<string, string> ();

		SharedPreferences (string path)
		{
			this.path = path;
			// Only string entries are read, so int, boolean and other typed entries in Android's
			// format are dropped and vanish on the next write.
			if (File.Exists (path))
				foreach (var e in XDocument.Load (path).Root.Elements ("string"))
					values [(string) e.Attribute ("name")] = e.Value;
		}

		public static SharedPreferences Open (string name)
		{
			var path = Path.Combine (Host.Screen.DataDir, "shared_prefs", name + ".xml");
			lock (open) {
				if (!open.TryGetValue (path, out var prefs))
					open [path] = prefs = new SharedPreferences (path);
				return prefs;
			}
		}

		public ISharedPreferencesEditor Edit () => new Editor (this);

		public string GetString (string key, string defValue)
		{
			lock (values)
				return key != null && values.TryGetValue (key, out var v) ? v : defValue;
		}

		bool Write (Dictionary<string, string> puts, HashSet<string> removes)
		{
			lock (values) {
				foreach (var key in removes)
					values.Remove (key);
				foreach (var kv in puts)
					values [kv.Key] = kv.Value;
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				var doc = new XDocument (new XElement ("map", values.Select (kv => new XElement ("string", new XAttribute ("name", kv.Key), kv.Value))));
				var tmp = path + ".tmp";
				doc.Save (tmp);
				File.Move (tmp, path, true);
				return true;
			}
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, string> puts = new Dictionary<string, string> ();
			readonly HashSet<string> removes = new HashSet<string> ();

			public Editor (SharedPreferences prefs) { this.prefs = prefs; }

			public ISharedPreferencesEditor PutString (string key, string value)
			{
				if (value == null)
					return Remove (key);
				puts [key] = value;
				removes.Remove (key);
				return this;
			}

			public ISharedPreferencesEditor Remove (string key)
			{
				removes.Add (key);
				puts.Remove (key);
				return this;
			}

			/// <summary>
			/// puts and removes stay pending after Commit, so committing the same editor again
			/// reapplies them, whereas Android clears an editor's changes once they are committed.
			/// </summary>
			public bool Commit () => prefs.Write (puts, removes);
		}
	}
}
