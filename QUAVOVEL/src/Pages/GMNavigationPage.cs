using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
    /// <summary>
    /// GMNavigationPage
    /// This is an extension of the Xamarin Forms NavigationPage class.
    /// This is so we can make of it Model and do extra things when the modal page is pushed or popped
    /// </summary>
    public class GMNavigationPage : NavigationPage
    {
        /// <summary>
        /// Gets or sets a value indicating whether [use modal dialog transitions].
        /// This is used to let register user page have a different transition that the other pages.
        /// </summary>
        /// <value><c>true</c> if [use modal dialog transitions]; otherwise, <c>false</c>.</value>
        public bool UseModalDialogTransitions { get; set; }

        /// <summary>
        /// UseModalDialogTransitions starts false here and must be set by the caller when a page
        /// needs the modal dialog transition.
        /// </summary>
        public GMNavigationPage()
            : base()
        {

        }

        public GMNavigationPage(Page rootPage)
            : base(rootPage)
        {
        }
    }
}
