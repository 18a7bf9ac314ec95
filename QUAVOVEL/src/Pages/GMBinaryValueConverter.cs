/*
 * Picks one of two strings from a bar-separated binding parameter ("whenTrue|whenFalse") based on
 * a bool value, and returns it as a string or an ImageSource. The converter is one-way, since
 * ConvertBack throws.
 */
using System;

using Xamarin.Forms;
using System.Globalization;

namespace QUAVOVEL.Pages
{
	public class GMBinaryValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool && parameter is string)
			{
				var boolValue = (bool)value;
				// Empty pieces are dropped, so "on.png|" yields one component and "a|b|c" yields
				// three; both fall through to returning the original value.
				var parameterComponents = ((string)parameter).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				if (parameterComponents.Length == 2)
				{
					var targetString = boolValue ? parameterComponents[0] : parameterComponents[1];
					if (targetType == typeof(ImageSource))
					{
						// This relies on ImageSource's implicit conversion from a string.
						return (ImageSource)targetString;
					}
					else if (targetType == typeof(string))
					{
						return targetString;
					}
				}
			}
			// A non-bool value, a missing parameter or any other target type leaves the value
			// unchanged.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
