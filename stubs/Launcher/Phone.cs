// The phone's screen and touch: prints the shown page, dialogs, notifications and what the device did, and turns
// commands (tap, type, back, answer, wait, gps, push, open, pick) into what a user's finger would cause.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QUAVOVEL.Launcher
{
	public partial class Phone : IDisposable
	{
		/// <summary>One thing shown on the screen: its line, the element behind it, and what a tap does.</summary>
		sealed class Item
		{
			public string Name, Text, Line;
			public Element Element;
			public Action Tap;
		}

		readonly TextWriter output;
		readonly List<Item> items = new List<Item>();
		readonly Dictionary<WebView, string> webPages = new Dictionary<WebView, string>(), webSources = new Dictionary<WebView, string>();
		readonly HttpClient web = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
		VisualElement focused;
		bool disposed;

		/// <summary>Rows of a list printed (the rest is scrolled off but can be tapped).</summary>
		const int MaxRows = 25;

		/// <summary>The last screen printed.</summary>
		public string ScreenText { get; private set; } = "";

		/// <param name="output">Where screens are printed (besides <see cref="ScreenText"/>); null prints nowhere.</param>
		public Phone(TextWriter output = null)
		{
			this.output = output;
			MainLoop.Error += OnError;
		}

		static void OnError(Exception e) => Host.Screen.Print("[error] " + (e is TargetInvocationException t ? t.InnerException : e));

		#region commands

		/// <summary>Runs one command line (as typed on standard input) and returns the screen printed after it; null after "quit".</summary>
		public string Run(string line)
		{
			var parts = (line ?? "").Trim().Split(new[] { ' ' }, 2);
			var arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0].ToLowerInvariant())
			{
				case "": return ScreenText;
				case "tap": return Tap(arg);
				case "type":
					var target = Regex.Match(arg, "^(\"[^\"]*\"|\\S+)\\s?(.*)$");
					return Type(target.Groups[1].Value.Trim('"'), target.Groups[2].Value);
				case "back": return Back();
				case "answer": return Answer(arg);
				case "wait": return Wait(double.Parse(arg, CultureInfo.InvariantCulture));
				case "gps":
					var ll = arg.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
					return Gps(double.Parse(ll[0], CultureInfo.InvariantCulture), double.Parse(ll[1], CultureInfo.InvariantCulture));
				case "push": return Push(arg);
				case "open": return Open(arg);
				case "pick": return Pick(arg);
				case "quit": return null;
				default: return Show("! unknown command: " + parts[0]);
			}
		}

		/// <summary>Taps the element, toolbar item, cell, map marker or notification with this x:Name or text.</summary>
		public string Tap(string target) => Do(() =>
		{
			if (Host.Screen.Dialogs.Count > 0) { Host.Screen.Print("! a dialog is open: answer it"); return; }
			var notification = Host.Screen.Tray.FirstOrDefault(n => Matches(n.Text, target));
			if (Host.Screen.InBackground && notification == null) { Resume(); return; }
			var item = Find(target, i => i.Tap != null) ?? Find(target, i => true);
			if (item != null)
			{
				Focus(null);
				if (item.Tap != null) item.Tap(); else Host.Screen.Print("! nothing happens on " + target);
				return;
			}
			if (notification == null) { Host.Screen.Print("! not on the screen: " + target); return; }
			Resume();
			Host.Screen.TapNotification(notification);
		});

		/// <summary>Types text into the entry (editor, search bar, picker, date, slider...) with this x:Name or placeholder.
		/// A text ending in "\n" also presses the keyboard's done key.</summary>
		public string Type(string target, string text) => Do(() =>
		{
			var item = Find(target, i => i.Element is InputView || i.Element is Picker || i.Element is DatePicker || i.Element is TimePicker || i.Element is Slider)
				?? Find(target, i => i.Element != null && Inputs(i.Element).Any());
			var element = item == null ? null : item.Element is InputView || item.Element is Picker || item.Element is DatePicker || item.Element is TimePicker || item.Element is Slider
				? (VisualElement)item.Element : Inputs(item.Element).First();
			if (element == null) { Host.Screen.Print("! no entry: " + target); return; }
			var done = text.EndsWith("\\n");
			if (done) text = text.Substring(0, text.Length - 2);
			Focus(element);
			switch (element)
			{
				case Picker picker: picker.SelectedIndex = picker.Items.IndexOf(picker.Items.FirstOrDefault(x => Matches(x, text))); break;
				case DatePicker date: date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
				case TimePicker time: time.Time = TimeSpan.Parse(text, CultureInfo.InvariantCulture); break;
				case Slider slider: slider.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
				case InputView input:
					// Key by key over the selected old text, as a keyboard does (each key raises TextChanged).
					if (text.Length == 0) Key(input, "");
					for (var i = 1; i <= text.Length; i++) Key(input, text.Substring(0, i));
					break;
			}
			if (done)
			{
				if (element is Entry entry) entry.SendCompleted();
				if (element is SearchBar search) search.OnSearchButtonPressed();
				if (element is Editor editor) editor.SendCompleted();
			}
		});

		/// <summary>One key's new text, in the entry's native text box where its renderer made one.</summary>
		static void Key(InputView input, string text)
		{
			var box = Host.Screen.TextBox(input);
			if (box != null) box.Text = text; else input.Text = text;
		}

		/// <summary>The Android back key: closes a dialog, the side menu or a modal page, or goes back; at the root, leaves the app.</summary>
		public string Back() => Do(() =>
		{
			if (Host.Screen.CancelDialog()) return;
			var app = Application.Current;
			if (app == null || Host.Screen.InBackground) return;
			if (app.MainPage is MasterDetailPage md && md.IsPresented && app.NavigationProxy.ModalStack.Count == 0) { md.IsPresented = false; return; }
			var modal = app.NavigationProxy.ModalStack.LastOrDefault();
			if (modal != null)
			{
				if (!modal.SendBackButtonPressed()) app.MainPage.Navigation.PopModalAsync();
				return;
			}
			if (app.MainPage?.SendBackButtonPressed() == true) return;
			Host.Screen.Print("[home screen] the app went to the background");
			Lifecycle(true);
			Host.Screen.SetBackground(true);
		});

		/// <summary>Answers the open alert or action sheet with a button.</summary>
		public string Answer(string button) => Do(() =>
		{
			if (!Host.Screen.Answer(button)) Host.Screen.Print("! no such button: " + button);
		});

		/// <summary>Lets time pass (timers run, the server moves orders on).</summary>
		public string Wait(double seconds)
		{
			MainLoop.RunFor(TimeSpan.FromSeconds(seconds));
			return Show();
		}

		/// <summary>The device's location changes.</summary>
		public string Gps(double latitude, double longitude) => Do(() => Host.Screen.SetLocation(latitude, longitude));

		/// <summary>A Parse push arrives with this JSON payload.</summary>
		public string Push(string json) => Do(() => Host.Screen.Push(json));

		/// <summary>Answers a waiting gallery or camera intent with this image file.</summary>
		public string Pick(string file) => Do(() =>
		{
			if (!Host.Screen.Pick(Path.GetFullPath(file))) Host.Screen.Print("! no gallery or camera is waiting");
		});

		/// <summary>The shown web view goes to this address (a tapped link or a sent form; relative to the shown page).</summary>
		public string Open(string url) => Do(() =>
		{
			var view = items.Select(i => i.Element).OfType<WebView>().FirstOrDefault();
			if (view == null) { Host.Screen.Print("! no web view on the screen"); return; }
			if (webPages.TryGetValue(view, out var current) && Uri.TryCreate(current, UriKind.Absolute, out var baseUri))
				url = new Uri(baseUri, url).ToString();
			webPages[view] = url;
			Navigate(view, url);
		});

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			MainLoop.Error -= OnError;
			web.Dispose();
			StopServer();
		}

		#endregion

		#region running

		/// <summary>Runs an action on the main loop, lets the app settle, and prints the screen.</summary>
		string Do(Action action)
		{
			MainLoop.Post(action);
			return Show();
		}

		/// <summary>Settles the app (and loads web views that got a new address), then prints the screen.</summary>
		string Show(string note = null)
		{
			if (note != null) Host.Screen.Print(note);
			do MainLoop.RunUntilIdle(); while (LoadWebViews());
			ScreenText = Render();
			output?.Write(ScreenText);
			output?.Flush();
			return ScreenText;
		}

		void Resume()
		{
			if (!Host.Screen.InBackground) return;
			Lifecycle(false);
			Host.Screen.SetBackground(false);
		}

		void Focus(VisualElement element)
		{
			if (focused == element) return;
			((IVisualElementController)focused)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
			focused = element;
			((IVisualElementController)element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
		}

		static IEnumerable<VisualElement> Inputs(Element element) =>
			element.Descendants().OfType<VisualElement>().Where(e => e is InputView || e is Picker || e is DatePicker || e is TimePicker);

		Item Find(string target, Func<Item, bool> filter) =>
			items.Where(filter).FirstOrDefault(i => string.Equals(i.Name, target, StringComparison.OrdinalIgnoreCase))
			?? items.Where(filter).FirstOrDefault(i => string.Equals(i.Text?.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase))
			?? items.Where(filter).FirstOrDefault(i => Matches(i.Text, target));

		static bool Matches(string text, string target) =>
			text != null && target.Length > 0 && text.IndexOf(target.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

		#endregion

		#region web views

		/// <summary>Loads, like the WebView renderer does, the address of each shown web view whose source changed.</summary>
		bool LoadWebViews()
		{
			var loaded = false;
			foreach (var view in Host.Screen.VisiblePages().SelectMany(p => p.Descendants()).OfType<WebView>().Where(v => v.IsVisible).ToList())
			{
				var url = (view.Source as UrlWebViewSource)?.Url;
				if (url == null || webSources.TryGetValue(view, out var last) && last == url) continue;
				webSources[view] = webPages[view] = url;
				MainLoop.Post(() => Navigate(view, url));
				loaded = true;
			}
			return loaded;
		}

		readonly Dictionary<WebView, string> webContent = new Dictionary<WebView, string>();

		/// <summary>Fetches an address for real, raising Navigating for it and each redirect, then Navigated.</summary>
		async void Navigate(WebView view, string url)
		{
			var result = WebNavigationResult.Success;
			for (var hops = 0; ; hops++)
			{
				// The app's Navigating handlers run outside the try: their exceptions reach MainLoop.Error.
				var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
				view.SendNavigating(navigating);
				if (navigating.Cancel) { Host.Screen.Print("[web] navigation to " + url + " cancelled by the app"); return; }
				try
				{
					var response = await web.GetAsync(url);
					var location = response.Headers.Location;
					if ((int)response.StatusCode / 100 == 3 && location != null && hops < 10)
					{
						url = new Uri(new Uri(url), location).ToString();
						continue;
					}
					webContent[view] = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) result = WebNavigationResult.Failure;
				}
				catch (Exception e)
				{
					webContent[view] = "";
					result = e is TaskCanceledException ? WebNavigationResult.Timeout : WebNavigationResult.Failure;
				}
				break;
			}
			webPages[view] = url;
			view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
		}

		/// <summary>What the user sees of a web page: its title, links and forms.</summary>
		IEnumerable<string> WebPage(WebView view)
		{
			if (!webContent.TryGetValue(view, out var html)) yield break;
			var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			if (title.Success) yield return "page \"" + WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) + "\"";
			foreach (Match a in Regex.Matches(html, "<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				yield return "link \"" + Regex.Replace(a.Groups[2].Value, "<[^>]*>", "").Trim() + "\" -> " + a.Groups[1].Value;
			foreach (Match f in Regex.Matches(html, "<form[^>]*action=\"([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				yield return "form -> " + f.Groups[1].Value + " fields: " + string.Join(", ",
					Regex.Matches(f.Groups[2].Value, "name=\"([^\"]*)\"").Select(m => m.Groups[1].Value).Distinct());
		}

		#endregion

		#region screen

		/// <summary>Prints what is on the screen: device lines since the last screen, the pages, dialogs and the notification tray.</summary>
		string Render()
		{
			items.Clear();
			faded = false;
			var text = new StringBuilder();
			foreach (var line in Host.Screen.TakeEvents()) text.AppendLine(line);
			var inBackground = Host.Screen.InBackground;
			if (inBackground) text.AppendLine("(home screen: tap the app or a notification)");
			var app = Application.Current;
			var pages = Host.Screen.VisiblePages();
			if (app != null && !inBackground)
			{
				var modals = app.NavigationProxy.ModalStack.Count;
				var marks = modals > 0 ? " (modal " + modals + ")" : "";
				foreach (var page in pages)
				{
					if (page is MasterDetailPage md)
					{
						if (!md.IsPresented) items.Add(new Item { Name = "menu", Text = "menu", Tap = () => md.IsPresented = true });
						marks += md.IsPresented ? "" : " [menu]";
					}
					else if (page is NavigationPage nav)
						marks += nav.Navigation.NavigationStack.Count > 1 ? " [back]" : "";
					else
					{
						var side = page.Parent is MasterDetailPage parent && parent.Master == page ? " (side menu)" : "";
						text.AppendLine("== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"") + side + (side == "" ? marks : "") + (page.IsBusy ? " (busy)" : ""));
						if (side == "") marks = "";
					}
					if (page is TabbedPage tabs)
						foreach (var tab in tabs.Children)
							Add(text, 1, new Item { Text = tab.Title, Line = "Tab \"" + tab.Title + "\"" + (tab == tabs.CurrentPage ? " (selected)" : ""), Tap = () => tabs.CurrentPage = tab });
					foreach (var tool in page.ToolbarItems)
						Add(text, 1, new Item { Name = NameOf(tool, page), Text = tool.Text, Line = "Toolbar" + Describe(NameOf(tool, page), tool.Text) + (tool.IsEnabled ? "" : " (disabled)"), Tap = tool.IsEnabled ? ((IMenuItemController)tool).Activate : (Action)null });
					if (page is ContentPage content && content.Content != null)
						Walk(text, content.Content, 1);
				}
			}
			foreach (var dialog in Host.Screen.Dialogs) text.AppendLine(dialog.ToString());
			foreach (var notification in Host.Screen.Tray) text.AppendLine(notification.ToString());
			text.AppendLine();
			return text.ToString();
		}

		/// <summary>Walking an element with Opacity 0 (and what it holds): on the screen but unseen, so found by name and not printed
		/// (an entry stays printed: it still takes what is typed, as the hidden entry of a PIN field does).</summary>
		bool faded;

		void Add(StringBuilder text, int depth, Item item)
		{
			items.Add(item);
			if (!faded) text.Append(' ', 2 * depth).AppendLine(item.Line);
		}

		/// <param name="outerTap">The tap of the element around it (a tap on a label goes to the view or row under it).</param>
		void Walk(StringBuilder text, Element element, int depth, Action outerTap = null)
		{
			if (element is VisualElement visual && !visual.IsVisible) return;
			if (!faded && element is VisualElement faint && faint.Opacity == 0 && !(element is InputView)) { faded = true; Walk(text, element, depth, outerTap); faded = false; return; }
			var name = NameOf(element);
			var tap = TapOf(element);
			string line = null, shown = null;
			switch (element)
			{
				case Label label: shown = label.FormattedText?.ToString() ?? label.Text; line = "Label"; break;
				case Button button: shown = button.Text; line = "Button" + (button.ImageSource is FileImageSource icon ? " [" + icon.File + "]" : ""); break;
				case ImageButton _: line = "Button"; break;
				case SearchBar search: shown = search.Text; line = "SearchBar"; break;
				case Entry entry: shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text; line = "Entry"; break;
				case Editor editor: shown = editor.Text; line = "Editor"; break;
				case Switch toggle: shown = toggle.IsToggled ? "on" : "off"; line = "Switch"; tap = () => toggle.IsToggled = !toggle.IsToggled; break;
				case CheckBox check: shown = check.IsChecked ? "checked" : "unchecked"; line = "CheckBox"; tap = () => check.IsChecked = !check.IsChecked; break;
				case Picker picker: shown = picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null; line = "Picker"; break;
				case DatePicker date: shown = date.Date.ToString("yyyy-MM-dd"); line = "DatePicker"; break;
				case TimePicker time: shown = time.Time.ToString(@"hh\:mm"); line = "TimePicker"; break;
				case Slider slider: shown = slider.Value.ToString(CultureInfo.InvariantCulture); line = "Slider"; break;
				case Stepper stepper: shown = stepper.Value.ToString(CultureInfo.InvariantCulture); line = "Stepper"; break;
				case ActivityIndicator spinner: if (!spinner.IsRunning) return; line = "ActivityIndicator (running)"; break;
				case Xamarin.Forms.Maps.Map map: line = map.GetType().Name; var c = map.LastMoveToRegion?.Center; shown = c == null ? null : FormattableString.Invariant($"{c.Value.Latitude:0.#####},{c.Value.Longitude:0.#####}"); break;
				case WebView web: shown = webPages.TryGetValue(web, out var url) ? url : null; line = "WebView"; break;
				case ListView list: WalkList(text, list, name, depth); return;
				case TableView table: WalkTable(text, table, name, depth); return;
			}
			if (line == null && (tap != null || name != null && !(element is Layout) && !(element is ContentView)))
				line = element.GetType().Name;
			if (line != null)
			{
				var placeholder = (element as InputView)?.Placeholder ?? (element as Picker)?.Title;
				line += Describe(name, shown) + (string.IsNullOrEmpty(placeholder) ? "" : " (" + placeholder + ")")
					+ (element is VisualElement v && !v.IsEnabled ? " (disabled)" : "") + (tap != null && !(element is Button) ? " (tap)" : "");
				Add(text, depth, new Item { Name = name, Text = shown ?? placeholder, Line = line, Element = element, Tap = tap ?? outerTap });
				if (element is WebView webView)
					foreach (var webLine in WebPage(webView)) text.Append(' ', 2 * depth + 2).AppendLine(webLine);
				if (element is Xamarin.Forms.Maps.Map && !faded)
					foreach (var marker in Host.Screen.MapMarkers((VisualElement)element)) Add(text, depth + 1, new Item { Text = marker.Title, Line = marker.Line, Tap = marker.Tap });
				depth++;
			}
			else if (name != null)
				items.Add(new Item { Name = name, Element = element, Tap = tap ?? outerTap });
			// In a grid, a later child in the same cell lies on top: a tap on what it covers reaches it.
			var children = ((IElementController)element).LogicalChildren.ToList();
			for (var i = 0; i < children.Count; i++)
			{
				var below = children[i];
				var cover = element is Grid ? children.Skip(i + 1).OfType<View>().Where(o => o.IsVisible && !o.InputTransparent
					&& Grid.GetRow(o) == Grid.GetRow(below) && Grid.GetColumn(o) == Grid.GetColumn(below)).Select(TapOf).LastOrDefault(t => t != null) : null;
				Walk(text, below, depth, cover ?? tap ?? outerTap);
			}
		}

		void WalkList(StringBuilder text, ListView list, string name, int depth)
		{
			var cells = list.TemplatedItems;
			var count = 0;
			IReadOnlyList<Cell> Group(int g) => ((ITemplatedItemsList<Cell>)cells).GetGroup(g);
			for (var g = 0; g < cells.Count; g++) count += list.IsGroupingEnabled ? Group(g).Count : 1;
			Add(text, depth, new Item { Name = name, Line = "List" + Describe(name, null) + " (" + count + " items)" + (list.IsRefreshing ? " (refreshing)" : ""), Element = list });
			if (list.Header is Element header) Walk(text, header, depth + 1);
			var shown = 0;
			for (var g = 0; g < (list.IsGroupingEnabled ? cells.Count : 1); g++)
			{
				var group = list.IsGroupingEnabled ? Group(g) : cells;
				if (list.IsGroupingEnabled) WalkCell(text, cells[g], depth + 1, null);
				for (var i = 0; i < group.Count; i++)
				{
					int groupIndex = list.IsGroupingEnabled ? g : -1, index = i;
					var cell = group[i];
					var length = text.Length;
					WalkCell(text, cell, depth + 1, () => { if (groupIndex < 0) list.NotifyRowTapped(index, cell); else list.NotifyRowTapped(groupIndex, index, cell); });
					if (++shown > MaxRows) text.Length = length;

				}
			}
			if (shown > MaxRows) text.Append(' ', 2 * depth + 2).AppendLine("... " + (shown - MaxRows) + " more rows (scrolled off; tap finds them)");
			if (list.Footer is Element footer) Walk(text, footer, depth + 1);
		}

		void WalkTable(StringBuilder text, TableView table, string name, int depth)
		{
			Add(text, depth, new Item { Name = name, Line = "Table" + Describe(name, null), Element = table });
			foreach (var section in table.Root)
			{
				if (!string.IsNullOrEmpty(section.Title)) text.Append(' ', 2 * depth + 2).AppendLine("Section \"" + section.Title + "\"");
				foreach (var cell in section)
					WalkCell(text, cell, depth + 1, () => table.Model.RowSelected(cell));
			}
		}

		void WalkCell(StringBuilder text, Cell cell, int depth, Action tap)
		{
			if (cell == null) return;
			var name = NameOf(cell);
			string shown = null;
			switch (cell)
			{
				case TextCell t: shown = t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " | " + t.Detail); break;
				case SwitchCell s: shown = s.Text + ": " + (s.On ? "on" : "off"); tap = () => s.On = !s.On; break;
				case EntryCell e: shown = e.Label + ": " + e.Text; break;
			}
			var actions = cell.ContextActions.Count == 0 ? "" : " actions: " + string.Join(" ", cell.ContextActions.Select(a => "[" + a.Text + "]"));
			var line = new Item { Name = name, Text = shown, Line = "Cell" + Describe(name, shown) + actions, Element = cell, Tap = cell.IsEnabled ? tap : null };
			var view = (cell as ViewCell)?.View;
			if (view == null || actions != "") Add(text, depth, line);
			var printed = items.Count;
			if (view != null) Walk(text, view, depth + (actions == "" ? 0 : 1), line.Tap);
			if (view != null && actions == "" && printed == items.Count) Add(text, depth, line);
			foreach (var action in cell.ContextActions)
				items.Add(new Item { Name = NameOf(action), Text = action.Text, Element = action, Tap = ((IMenuItemController)action).Activate });
		}

		static string Describe(string name, string shown) =>
			(name == null ? "" : " " + name) + (shown == null ? "" : " \"" + shown.Replace("\n", "\\n") + "\"");

		/// <summary>What a tap on the element does: a button click, its tap gesture, or the tap its renderer would raise.</summary>
		static Action TapOf(Element element)
		{
			switch (element)
			{
				case Button button: return button.IsEnabled ? button.SendClicked : (Action)null;
				case ImageButton image: return image.IsEnabled ? image.SendClicked : (Action)null;
				case Picker picker: return null;
			}
			if (element is View view)
			{
				var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
				if (gesture != null) return () => gesture.SendTapped(view);
			}
			// Views whose renderer raises their tap (GMLabel, GMImage, GMTouchInterceptingView...), when someone listens.
			var type = element.GetType();
			var listened = false;
			for (var t = type; t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
				listened |= t.GetField("Tapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.GetValue(element) != null;
			var raise = type.GetMethod("RaiseTapped", System.Type.EmptyTypes);
			var touch = type.GetMethod("OnTouchesEnded", new[] { typeof(bool) });
			if (!listened || raise == null && touch == null) return null;
			return () => { if (raise != null) raise.Invoke(element, null); else touch.Invoke(element, new object[] { true }); };
		}

		/// <summary>The element's x:Name, or the field that holds it in the page or view that contains it.</summary>
		static string NameOf(object element, Element owner = null)
		{
			if (element is Element e && !string.IsNullOrEmpty(e.StyleId) && e.StyleId != e.GetType().FullName) return e.StyleId;
			if (element is Element a && !string.IsNullOrEmpty(a.AutomationId)) return a.AutomationId;
			for (var parent = owner ?? (element as Element)?.Parent; parent != null; parent = parent.Parent)
				for (var type = parent.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!field.FieldType.IsValueType && field.FieldType.IsInstanceOfType(element) && ReferenceEquals(field.GetValue(parent), element))
							return field.Name.TrimStart('_').Replace("k__BackingField", "").Trim('<', '>');
			return null;
		}

		#endregion
	}
}
