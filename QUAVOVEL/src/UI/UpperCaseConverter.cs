/*
 * One-way value converter that upper-cases strings for display using the current culture; other
 * values pass through. A "WinPhone" parameter leaves the value unchanged. Converting back throws,
 * so it suits bindings that only flow to the view.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace QUAVOVEL.UI
{
    public class UpperCaseConverter : IValueConverter
    {
        const string WinPhoneOnly = "WinPhone";

        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With the parameter "WinPhone" the value is returned as it is.
            if (parameter is string && (string)parameter == WinPhoneOnly) {
                return value;
            }

            if (value is string) {
                return ((string)value).ToUpper ();
            }

            return value;
        }

        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException ();
        }
    }
}
