/*
 * Shows a highlighted or dehighlighted rating image for one rating slot. It rounds the float
 * rating and compares it with the slot threshold passed as the parameter. Both image paths come
 * from named resource values that are cached once, when the converter is built.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.UI;

namespace QUAVOVEL.Pages
{
	public class GMRatingImageSourceConverter : IValueConverter
	{
		GMResourceValue<string> OnSource;
		GMResourceValue<string> OffSource;

		public GMRatingImageSourceConverter()
		{
			OnSource = new GMResourceValue<string>("RatingItemHighlightedImageSource");
			OffSource = new GMResourceValue<string>("RatingItemDehighlightedImageSource");
			OnSource.Cache();
			OffSource.Cache();
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is float && parameter is string)
			{
				var passedValue = (float)value;
				// float.Parse uses the current culture and throws on a parameter that is not
				// numeric.
				var thresholdValue = float.Parse((string)parameter);
				// Math.Round rounds halves to even. A rating of 2.6 with parameter "3" rounds to
				// 3, which is at least 3, so the slot is on. A rating of 2.5 rounds to 2, so the
				// slot is off.
				return ImageSource.FromFile((string)(Math.Round(passedValue) >= thresholdValue ? OnSource : OffSource));
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
