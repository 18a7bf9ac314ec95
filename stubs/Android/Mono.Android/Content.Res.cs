// Stand-in for Mono.Android (Android.Content.Res): Android is a device; not available here.
// Resource ids come from the app's generated Resource class; string values from
// Resources/values/strings.xml and assets from Assets/, both beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager ();

		AssetManager () { }

		public Stream Open (string fileName) => File.OpenRead (Path.Combine (AppContext.BaseDirectory, "Assets", fileName));
	}

	public class Resources : Java.Lang.Object
	{
		static Resources forApp;
		readonly Type resourceClass;
		Dictionary<string, string> strings;

		Resources (Type resourceClass) { this.resourceClass = resourceClass; }

		internal static Resources ForApp {
			get {
				if (forApp == null || forApp.resourceClass == null)
					forApp = new Resources (FindResourceClass ());
				return forApp;
			}
		}

		/// <summary>The generated class "Resource" (with a nested "String") in the application's assembly.</summary>
		static Type FindResourceClass ()
		{
			var app = Android.App.Application.Context;
			var assemblies = app != null ? new [] { app.GetType ().Assembly } : AppDomain.CurrentDomain.GetAssemblies ();
			foreach (var asm in assemblies) {
				Type[] types;
				try {
					types = asm.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types.Where (t => t != null).ToArray ();
				}
				var found = types.FirstOrDefault (t => t.Name == "Resource" && !t.IsNested && t.GetNestedType ("String") != null);
				if (found != null)
					return found;
			}
			return null;
		}

		IEnumerable<FieldInfo> Ids (string defType)
		{
			var kind = resourceClass?.GetNestedTypes ().FirstOrDefault (t => t.Name.Equals (defType, StringComparison.OrdinalIgnoreCase));
			return kind == null ? Enumerable.Empty<FieldInfo> () : kind.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int));
		}

		/// <summary>
		/// defPackage is ignored and only the app's own Resource class is searched, whereas Android
		/// looks the name up in the given package; an unknown name gives 0, as on Android.
		/// </summary>
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			var field = Ids (defType).FirstOrDefault (f => f.Name == name);
			return field == null ? 0 : (int) field.GetValue (null);
		}

		public string GetString (int id)
		{
			var name = Ids ("String").FirstOrDefault (f => (int) f.GetValue (null) == id)?.Name;
			if (name != null && Strings.TryGetValue (name, out var value))
				return value;
			throw new NotFoundException ("String resource ID #0x" + id.ToString ("x"));
		}

		/// <summary>The name of a resource id of any kind.</summary>
		public string GetResourceEntryName (int id)
		{
			var field = resourceClass?.GetNestedTypes ().SelectMany (t => Ids (t.Name)).FirstOrDefault (f => (int) f.GetValue (null) == id);
			return field?.Name ?? throw new NotFoundException ("Unable to find resource ID #0x" + id.ToString ("x"));
		}

		/// <summary>
		/// Any known drawable id gives a fully transparent ColorDrawable instead of the image
		/// Android would load; an unknown id throws, as on Android.
		/// </summary>
		public Drawable GetDrawable (int id)
		{
			if (!Ids ("Drawable").Any (f => (int) f.GetValue (null) == id))
				throw new NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			return new ColorDrawable (new Android.Graphics.Color (0));
		}

		Dictionary<string, string> Strings {
			get {
				if (strings == null) {
					var map = new Dictionary<string, string> ();
					var path = Path.Combine (AppContext.BaseDirectory, "Resources", "values", "strings.xml");
					if (File.Exists (path))
						foreach (var e in XDocument.Load (path).Root.Elements ("string"))
							map [(string) e.Attribute ("name")] = Unescape (e.Value);
					strings = map;
				}
				return strings;
			}
		}

		/// <summary>aapt's rules: outer double quotes keep spaces, backslash escapes a character.</summary>
		static string Unescape (string text)
		{
			// Only the ends are trimmed, so runs of spaces inside unquoted text are kept, where
			// aapt collapses each run to one space.
			text = text.Trim ();
			if (text.Length >= 2 && text [0] == '"' && text [text.Length - 1] == '"')
				text = text.Substring (1, text.Length - 2);
			var sb = new StringBuilder ();
			for (int i = 0; i < text.Length; i++) {
				char c = text [i];
				if (c != '\\' || i + 1 == text.Length) {
					sb.Append (c);
					continue;
				}
				c = text [++i];
				if (c == 'n') sb.Append ('\n');
				else if (c == 't') sb.Append ('\t');
				else if (c == 'u' && i + 4 < text.Length) { sb.Append ((char) Convert.ToInt32 (text.Substring (i + 1, 4), 16)); i += 4; }
				else sb.Append (c);
			}
			return sb.ToString ();
		}

		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message) { }
		}
	}
}
