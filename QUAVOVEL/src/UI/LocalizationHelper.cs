/*
 * Looks up localized texts and supplies the app's fixed date and time formats. For a non-English
 * locale the lookup asks the resources for that culture; English and a missing locale use the
 * default resources. A key with no text at all is returned as itself, so missing translations show
 * the key. The format methods return constant patterns, for example FullDateFormat is "dd.MM.yyyy
 * HH:mm" and the short combination is "dd.MMM HH:mm".
 */
using System;
using QUAVOVEL.Core;
using QUAVOVEL.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Runtime.CompilerServices;

namespace QUAVOVEL.UI
{
    /// <summary>
    /// Keeps all members through linking, because they may be reached only from XAML.
    /// </summary>
    [Preserve (AllMembers = true)]
    public static class LocalizationHelper
    {
        public static string GetLocalizedString (string key)
        {
            if (key == null) return null;

            string temp = null;

            if (App.CurrentInstance.Locale != null)
            {
                if (App.CurrentInstance.Locale.TwoLetterISOLanguageName == "en")
                {
                    temp = Strings.ResourceManager.GetString (key);
                }
                else
                {
                    temp = Strings.ResourceManager.GetString (key, App.CurrentInstance.Locale);
                }
            }

            // Falls back to the default resources when the locale lookup found nothing, and then
            // to the key itself.
            if (temp == null)
            {
                temp = Strings.ResourceManager.GetString (key) ?? key;
            }

            // Turns the two-character sequence backslash-n stored in resources into a real line
            // break.
            return temp.Replace ("\\n", Environment.NewLine);
        }

        public static string GetDateFormat()
        {
            return "dd.MM.yyyy";
        }

        public static string GetShortDateFormat()
        {
            return "dd.MMM";
        }

        public static string GetTimeFormat()
        {
            return "HH:mm";
        }

        public static string FullDateFormat
        {
            get { return GetFullDateFormat(); }
        }

        public static string GetFullDateFormat()
        {
            return string.Format (
                "{0} {1}",
                GetDateFormat(),
                GetTimeFormat());
        }

        public static string GetShortDateAndTimeFormat()
        {
            return string.Format (
                "{0} {1}",
                GetShortDateFormat(),
                GetTimeFormat());
        }
    }
}
