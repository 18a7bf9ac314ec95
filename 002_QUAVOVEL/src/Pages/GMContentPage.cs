using System;
using Xamarin.Forms;
using QUAVOVEL.UI;
using QUAVOVEL.Core;
using QUAVOVEL.Analytics;

namespace QUAVOVEL.Pages
{
    /// <summary>
    /// DEPRECATED: Base class for all content pages.  All other pages inherits from this.
    /// This class provides common functionalities needed within all pages of this app.
    /// </summary>
    [Obsolete]
    public class GMContentPage : ContentPage
    {
        /// <summary>
        /// Indicates if this page should have the menu button or not.
        /// Override to returns false if the page doesn't need a menu button.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance should show menu button; otherwise, <c>false</c>.
        /// </value>
        public virtual bool HidesMenuButton { get { return false; } }
    }
}
