/*
 * A navigation page carrying three presentation flags. The two transition flags have private
 * setters, so only the constructor sets them. Custom transitions default to on in the root-page
 * constructor, while the parameterless constructor leaves all three false.
 */
using Xamarin.Forms;
using QUAVOVEL.UI;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
    public class GMModalNavigationPage : NavigationPage
    {
        public bool UseCustomTransition
        { get; private set; }

        public bool UseModalDialogTransition
        { get; private set; }

        public bool UseLightStatusBar
        { get; set; }

        public GMModalNavigationPage(Page rootPage, bool useCustomTransition = true, bool useModalDialogTransition = false, bool useLightStatusBar = false)
            : base(rootPage)
        {
            this.UseCustomTransition = useCustomTransition;
            this.UseModalDialogTransition = useModalDialogTransition;
            this.UseLightStatusBar = useLightStatusBar;
        }

        public GMModalNavigationPage()
            : base()
        {

        }
    }
}
