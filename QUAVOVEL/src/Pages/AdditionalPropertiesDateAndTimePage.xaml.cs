/*
 * Code-behind for a page bound to a new GMOrderDateSelectionViewModel. The constructor sets
 * toolbar and title visibility from the platform and from whether the page is shown standalone,
 * and confirming pops the page off the navigation stack.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class AdditionalPropertiesDateAndTimePage : ContentPage
    {
        private GMOrderDateSelectionViewModel ViewModel
        {
            get { return BindingContext as GMOrderDateSelectionViewModel; }
            set { BindingContext = value; }
        }

        #region Constructor
        public AdditionalPropertiesDateAndTimePage() : this(true) { }

        public AdditionalPropertiesDateAndTimePage(bool isStandalone)
        {
            ViewModel = new GMOrderDateSelectionViewModel();

            InitializeComponent();

            // The title container stays visible only for a standalone page on Windows Phone.
            // Toolbar items are kept only for a standalone page on a platform other than iOS; for
            // example, standalone on Android keeps the toolbar but hides the title.
            if (!isStandalone || Device.OS != TargetPlatform.WinPhone)
            {
                if (!isStandalone || Device.OS == TargetPlatform.iOS) ToolbarItems.Clear();

                PageTitleContainer.IsVisible = false;
            }
        }
        #endregion

        #region Events Handlers
        private async void ConfirmClicked(object sender, EventArgs args)
        {
            await this.Navigation.PopAsync();
        }

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #endregion


        #endregion
    }
}
