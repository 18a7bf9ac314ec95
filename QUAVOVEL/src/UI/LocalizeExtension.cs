/*
 * Markup extension that lets XAML show a localized text by key through LocalizationHelper. A
 * missing key yields an empty string instead of null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL.Resources;
using QUAVOVEL.Core;
using System.Runtime.CompilerServices;

namespace QUAVOVEL.UI
{

    [ContentProperty ("Key")]
    public class LocalizeExtension: IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue (IServiceProvider services)
        {
            if (Key == null) {
                return "";
            }

            return LocalizationHelper.GetLocalizedString (Key);
        }
    }
}
