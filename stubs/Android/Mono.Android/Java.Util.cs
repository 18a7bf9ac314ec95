// Stand-in for Mono.Android (Java.Util, Java.Math, and namespaces only imported: Java.Text,
// Java.Security.Cert, Android.Provider): Android is a device; not available here.
// The default locale is the host's current UI culture.
using System;
using System.Globalization;

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public Locale (string language, string country)
		{
			Language = (language ?? "").ToLowerInvariant ();
			Country = (country ?? "").ToUpperInvariant ();
		}

		public string Language { get; }
		public string Country { get; }

		public static Locale Default {
			get {
				var parts = CultureInfo.CurrentUICulture.Name.Split ('-');
				var country = parts.Length > 1 && parts [parts.Length - 1].Length == 2 ? parts [parts.Length - 1] : "";
				return new Locale (parts [0].Length == 0 ? "en" : parts [0], country);
			}
		}

		public string DisplayCountry {
			get {
				if (Country.Length == 0)
					return "";
				try {
					var region = new RegionInfo (Country);
					return Default.Language == "en" ? region.EnglishName : region.DisplayName;
				} catch (ArgumentException) {
					return Country;
				}
			}
		}

		public override string ToString () => Country.Length == 0 ? Language : Language + "_" + Country;
	}
}

namespace Java.Math
{
	public class BigDecimal : Java.Lang.Object
	{
		readonly decimal value;

		public BigDecimal (double val) { value = (decimal) val; }

		public override string ToString () => value.ToString (CultureInfo.InvariantCulture);
	}
}

// A namespace exists for other assemblies only through a type in it.
namespace Java.Text { sealed class NamespaceMarker { } }
namespace Java.Security.Cert { sealed class NamespaceMarker { } }
namespace Android.Provider { sealed class NamespaceMarker { } }
