/*
 * Two stateless Xamarin.Forms binding converters. The first negates booleans. The second reports
 * whether a value is null, zero or empty, and returns that flag as a bool or as 1/0, depending on
 * the binding's target type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public class GMNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            if (value is bool)
                return !(bool)value;

            // The OnPlatform value is cast to the bool chosen for the running platform, then
            // negated.
            if (value is OnPlatform<bool>)
                return !(bool)(value as OnPlatform<bool>);

            // Values that are not booleans pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // The value must be a bool here.
            return !(bool)value;
        }
    }

    public class GMNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null starts as true. A non-numeric, non-enumerable object stays false.
            bool hack = value == null;

            if (value is float || value is double)
                hack = System.Convert.ToDouble(value) == 0d;
            else if (value is int || value is short || value is ushort)
                hack = System.Convert.ToInt32(value) == 0;
            else if (value is decimal)
                hack = System.Convert.ToDecimal(value) == decimal.Zero;
            else if (value is System.Collections.IEnumerable)
                hack = ((System.Collections.IEnumerable)value).Cast<object>().Count() == 0;

            // For example, an empty list bound to a double property yields 1, and a non-empty list
            // yields 0.
            if (targetType == typeof(float) || targetType == typeof(double))
                return hack ? 1f : 0f;

            if (targetType == typeof(int) || targetType == typeof(long))
                return hack ? 1 : 0;

            return hack;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null maps back to true.
            return value == null;
        }
    }
}
