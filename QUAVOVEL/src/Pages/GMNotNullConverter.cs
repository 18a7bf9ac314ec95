/*
 * Reduces any value to a flag that means non-null and, for the checked numeric types, non-zero.
 * The flag is then shaped to the binding target as 1.0f/0.0f, 1/0 or a bool.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
	public class GMNotNullConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo cultureInfo)
		{
			var result = value != null;
			// For example, a boxed 0.0 gives false even though it is non-null. Numeric types not
			// listed here, such as long or byte, are only tested for null.
			if (value is float || value is double)
			{
				result = System.Convert.ToDouble(value) != 0;
			}
			else if (value is int || value is short || value is ushort)
			{
				result = System.Convert.ToInt32(value) != 0;
			}
			else if (value is decimal)
			{
				result = System.Convert.ToDecimal(value) != 0;
			}

			if (targetType == typeof(float) || targetType == typeof(double))
			{
				// A float is returned even when the target is double.
				return result ? 1.0f : 0.0f;
			}
			else if (targetType == typeof(int) || targetType == typeof(long))
			{
				return result ? 1 : 0;
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo cultureInfo)
		{
			// The reverse direction only reports whether the incoming value is non-null.
			return value != null;
		}
	}
}
