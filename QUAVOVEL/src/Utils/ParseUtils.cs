using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Services;

namespace QUAVOVEL.Utils
{
	/// <summary>
	/// Reads the values Json.NET puts into a Dictionary&lt;string, object&gt; (string, long, double,
	/// bool, DateTime, or JValue/JObject/JArray inside nested objects) and writes server formats.
	/// </summary>
	public static class ParseUtils
	{
		/// <summary>
		/// Calls onValue only when the key exists with a non-null value. A JValue is unwrapped to
		/// its plain value; JObject and JArray are passed on as they are.
		/// </summary>
		public static void ExtractValueFromServiceResult(this Dictionary<string, object> dict, string key, Action<object> onValue)
		{
			object value;
			if (dict == null || key == null || !dict.TryGetValue(key, out value))
				return;

			value = Unwrap(value);
			if (value != null)
				onValue(value);
		}

		static object Unwrap(object value)
		{
			return value is JValue ? ((JValue)value).Value : value;
		}

		/// <summary>
		/// Numbers, numeric strings (invariant culture) and bools; anything unreadable gives 0.
		/// </summary>
		public static double ParseDouble(object value)
		{
			value = Unwrap(value);
			if (value == null)
				return 0;
			if (value is string)
			{
				double result;
				return double.TryParse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public static int ParseInt(this object value)
		{
			return (int)Math.Round(ParseDouble(value));
		}

		public static float ParseFloat(object value)
		{
			return (float)ParseDouble(value);
		}

		public static decimal ParseDecimal(object value)
		{
			value = Unwrap(value);
			if (value is string)
			{
				decimal result;
				return decimal.TryParse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			return value == null ? 0 : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// true/false in any case, or a number (non-zero is true).
		/// </summary>
		public static bool ParseBoolean(this object value)
		{
			value = Unwrap(value);
			if (value is bool)
				return (bool)value;
			if (value is string)
			{
				bool result;
				return bool.TryParse(((string)value).Trim(), out result) ? result : ParseDouble(value) != 0;
			}
			return value != null && Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
		}

		/// <summary>
		/// Json.NET already turns ISO-8601 strings into DateTime; other strings are parsed here.
		/// A value with an offset comes back in local time. Unreadable values give DateTime.MinValue.
		/// </summary>
		public static DateTime DateFromServerValue(object value)
		{
			value = Unwrap(value);
			if (value is DateTime)
				return (DateTime)value;
			if (value is DateTimeOffset)
				return ((DateTimeOffset)value).LocalDateTime;

			DateTime result;
			if (value is string && DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
				return result;

			return DateTime.MinValue;
		}

		public static string DateToServerDateString(this DateTime date)
		{
			return date.ToString(GMBaseService.ServerDateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// "latitude,longitude" in invariant culture, e.g. "59.9139,10.7522".
		/// </summary>
		public static string GetCoordinateString(GMPosition position)
		{
			return position?.ToCoordinateString();
		}

		/// <summary>
		/// Trims the text and collapses runs of white space into one space.
		/// </summary>
		public static string TrimSpaces(string text)
		{
			return text == null ? null : Regex.Replace(text.Trim(), @"\s+", " ");
		}
	}
}
