// Stand-in for what the Android device shows outside the app's pages and for the Xamarin.Forms platform's page hooks:
// the print sink for toasts, notifications and intents (stand-ins call Host.Screen), alerts and action sheets waiting
// for an answer, the notification tray, and the pages shown (IsPlatformEnabled, Appearing/Disappearing) like renderers would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Host
{
	public static class Screen
	{
		/// <summary>An alert or action sheet waiting for an answer.</summary>
		public sealed class Dialog
		{
			public string Kind, Title, Message;
			public List<string> Buttons = new List<string>();
			internal Func<string, bool> Answer;
			public override string ToString() => $"[{Kind}] {Title}{(string.IsNullOrEmpty(Message) ? "" : ": " + Message)}  " + string.Join(" ", Buttons.Select(b => "[" + b + "]"));
		}

		/// <summary>A notification in the tray; tapping it runs its content intent.</summary>
		public sealed class Notification
		{
			public int Id;
			public string Text;
			internal Action Tap;
			public override string ToString() => "[notification] " + Text;
		}

		static readonly List<string> events = new List<string>();
		static readonly object gate = new object();
		static HashSet<Page> shown = new HashSet<Page>();
		static Action<string> pick;

		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<Notification> Tray = new List<Notification>();

		/// <summary>The app's data folder (setting ANDROID_DATA_DIR).</summary>
		public static string DataDir => Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") is string dir && dir.Length > 0
			? dir : Path.Combine(Path.GetTempPath(), "quavovel-android");

		/// <summary>Last GPS fix set with the Launcher's "gps" command, or null.</summary>
		public static (double Latitude, double Longitude)? Location { get; private set; }

		public static event Action<double, double> LocationChanged;

		/// <summary>A push message arrived (JSON of a Parse push); the Parse stand-in raises its event from it.</summary>
		public static event Action<string> PushReceived;

		/// <summary>The activity that is on the screen (set by the Launcher).</summary>
		public static object Activity;

		/// <summary>A new process: nothing shown, no dialog, notification or waiting intent.</summary>
		public static void Reset()
		{
			lock (gate) { events.Clear(); Tray.Clear(); }
			Dialogs.Clear();
			shown.Clear();
			pick = null;
			InBackground = false;
			Activity = null;
		}

		#region print sink

		/// <summary>One line shown by the device (a toast, a notification, an intent...), printed with the next screen.</summary>
		public static void Print(string line)
		{
			lock (gate) events.Add(line);
		}

		public static void Toast(string text) => Print("[toast] " + text);

		/// <summary>Posts (or replaces, by id) a notification; <paramref name="tap"/> runs on the main loop when it is tapped.</summary>
		public static void Notify(int id, string text, Action tap)
		{
			lock (gate)
			{
				Tray.RemoveAll(n => n.Id == id);
				Tray.Add(new Notification { Id = id, Text = text, Tap = tap });
			}
			Print("[notification posted] " + text);
		}

		/// <summary>An intent the app started (dial, browser, share, camera...). With <paramref name="answer"/> it waits for "pick &lt;file&gt;".</summary>
		public static void Intent(string text, Action<string> answer = null)
		{
			Print("[intent] " + text);
			if (answer != null) pick = answer;
		}

		/// <summary>Lines printed since the last call.</summary>
		public static List<string> TakeEvents()
		{
			lock (gate) { var list = events.ToList(); events.Clear(); return list; }
		}

		#endregion

		#region input from the Launcher

		public static void SetLocation(double latitude, double longitude)
		{
			Location = (latitude, longitude);
			LocationChanged?.Invoke(latitude, longitude);
		}

		public static void Push(string json) => PushReceived?.Invoke(json);

		/// <summary>Answers a waiting gallery/camera intent with a file; false when none waits.</summary>
		public static bool Pick(string file)
		{
			var answer = pick;
			pick = null;
			answer?.Invoke(file);
			return answer != null;
		}

		public static bool TapNotification(Notification notification)
		{
			lock (gate) if (!Tray.Remove(notification)) return false;
			notification.Tap?.Invoke();
			return true;
		}

		/// <summary>Answers the top dialog with one of its buttons; false if nothing matches.</summary>
		public static bool Answer(string button)
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog == null || !dialog.Answer(button)) return false;
			Dialogs.Remove(dialog);
			return true;
		}

		/// <summary>Back on an open dialog cancels it.</summary>
		public static bool CancelDialog()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog == null) return false;
			dialog.Answer(null);
			Dialogs.Remove(dialog);
			return true;
		}

		#endregion

		#region pages

		/// <summary>FormsApplicationActivity.LoadApplication: the app becomes current, its pages are shown, and it starts.</summary>
		public static void Load(Application application)
		{
			Application.Current = application;
			MessagingCenter.Unsubscribe<Page, AlertArguments>(gate, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(gate, Page.ActionSheetSignalName);
			MessagingCenter.Subscribe<Page, AlertArguments>(gate, Page.AlertSignalName, (page, a) =>
			{
				var dialog = new Dialog { Kind = "alert", Title = a.Title, Message = a.Message };
				if (a.Accept != null) dialog.Buttons.Add(a.Accept);
				if (a.Cancel != null) dialog.Buttons.Add(a.Cancel);
				dialog.Answer = b =>
				{
					if (b != null && !Is(b, a.Accept) && !Is(b, a.Cancel)) return false;
					a.SetResult(b != null && Is(b, a.Accept));
					return true;
				};
				Dialogs.Add(dialog);
			});
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, Page.ActionSheetSignalName, (page, a) =>
			{
				var dialog = new Dialog { Kind = "action sheet", Title = a.Title };
				dialog.Buttons.AddRange((a.Buttons ?? new string[0]).Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null));
				dialog.Answer = b =>
				{
					var button = b == null ? a.Cancel : dialog.Buttons.FirstOrDefault(x => Is(b, x));
					if (b != null && button == null) return false;
					a.SetResult(button);
					return true;
				};
				Dialogs.Add(dialog);
			});
			MainLoop.AfterItem -= ShowPages;
			MainLoop.AfterItem += ShowPages;
			ShowPages();
			application.SendStart();
		}

		static bool Is(string answer, string button) => button != null && string.Equals(answer.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);

		/// <summary>The pages on the screen: the top modal page (or the main page), down through master-detail, navigation and tabs.</summary>
		public static List<Page> VisiblePages()
		{
			var list = new List<Page>();
			var app = Application.Current;
			if (app == null) return list;
			var modal = app.NavigationProxy.ModalStack;
			Add(list, modal.Count > 0 ? modal[modal.Count - 1] : app.MainPage, true);
			return list;
		}

		static void Add(List<Page> list, Page page, bool visible)
		{
			if (page == null) return;
			if (visible) list.Add(page);
			switch (page)
			{
				case MasterDetailPage md: Add(list, md.Master, md.IsPresented); Add(list, md.Detail, visible); break;
				case IPageContainer<Page> container: Add(list, container.CurrentPage, visible); break;
			}
		}

		/// <summary>True while the app is in the background (Home or Back at the root).</summary>
		public static bool InBackground { get; private set; }

		/// <summary>The activity stopped (back at the root) or started again; the Forms activity tells the app that it sleeps or resumes.</summary>
		public static void SetBackground(bool background)
		{
			if (InBackground == background || Application.Current == null) return;
			InBackground = background;
			shown.Clear();
		}

		/// <summary>Does what the renderers do as pages come and go: platform-enables them (so their alerts show) and sends Appearing/Disappearing.</summary>
		public static void ShowPages()
		{
			var app = Application.Current;
			if (app == null || InBackground) return;
			// As on Android, the shown elements have their renderers before their pages appear.
			CreateRenderers(app);
			var now = VisiblePages();
			var gone = shown.Where(p => !now.Contains(p)).ToList();
			shown = new HashSet<Page>(now);
			foreach (var page in gone) page.SendDisappearing();
			foreach (var page in now)
			{
				page.IsPlatformEnabled = true;
				page.SendAppearing();
			}
			// So do the views the pages added as they appeared, and the activity lays each window out on the 360 x 640 dp screen.
			CreateRenderers(app);
			foreach (var root in Windows(app))
			{
				if (root is IMasterDetailPageController split && split.DetailBounds.Width <= 0) split.MasterBounds = split.DetailBounds = new Rectangle(0, 0, 360, 640);
				if (root.Bounds != new Rectangle(0, 0, 360, 640)) root.Layout(new Rectangle(0, 0, 360, 640));
			}
		}

		static IEnumerable<Page> Windows(Application app) => new[] { app.MainPage }.Concat(app.NavigationProxy.ModalStack).Where(p => p != null);

		/// <summary>Platform-enables every element in the windows and creates the renderers.</summary>
		static void CreateRenderers(Application app)
		{
			foreach (var root in Windows(app))
			{
				foreach (var view in root.Descendants().OfType<VisualElement>()) view.IsPlatformEnabled = true;
				foreach (var view in root.Descendants().OfType<Xamarin.Forms.Maps.Map>().Concat<VisualElement>(root.Descendants().OfType<Entry>())) CreateRenderer(view);
			}
		}

		static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		/// <summary>As the platform does for an element it shows: creates the renderer registered for its type
		/// ([assembly: ExportRenderer]) once and gives it the element. Only maps (their renderer keeps the markers) and entries
		/// (their renderer keeps the typed text) get one here.</summary>
		static void CreateRenderer(VisualElement element)
		{
			if (renderers.TryGetValue(element, out _)) return;
			var type = Registrar.Registered.GetHandlerType(element.GetType());
			if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return;
			var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
			renderers.Add(element, renderer);
			renderer.SetElement(element);
		}

		/// <summary>The native text box of a shown entry whose renderer made one, where a keyboard types; else null.</summary>
		public static global::Android.Widget.EditText TextBox(VisualElement entry) =>
			renderers.TryGetValue(entry, out var renderer) && renderer is EntryRenderer shown ? shown.Control : null;

		/// <summary>The markers on a shown map's Google map: each one's title, or its icon's drawable name, and position,
		/// with the tap on it.</summary>
		public static IEnumerable<(string Line, string Title, Action Tap)> MapMarkers(VisualElement map)
		{
			if (!renderers.TryGetValue(map, out var renderer) || !(renderer is Xamarin.Forms.Maps.Android.MapRenderer shown)) yield break;
			foreach (var marker in shown.NativeMap.Markers.ToList())
			{
				var o = marker.Options;
				var name = o.Title ?? (o.Icon == null ? null : Android.Content.Res.Resources.ForApp.GetResourceEntryName(o.Icon.ResourceId));
				yield return (FormattableString.Invariant($"Marker \"{name ?? "marker"}\" {o.Position?.Latitude:0.#####},{o.Position?.Longitude:0.#####}"),
					o.Title, () => shown.NativeMap.ClickMarker(marker));
			}
		}

		#endregion
	}
}
