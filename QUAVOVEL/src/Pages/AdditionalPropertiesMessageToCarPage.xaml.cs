/*
 * Code-behind for a page bound to a new GMOrderAdditionalExtrasViewModel. It follows the same
 * standalone and platform rules for toolbar and title as the other additional-property pages, and
 * confirming simply pops the page.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class AdditionalPropertiesMessageToCarPage : ContentPage
    {
        private GMOrderAdditionalExtrasViewModel ViewModel
        {
            get { return BindingContext as GMOrderAdditionalExtrasViewModel; }
            set { BindingContext = value; }
        }

        #region Constructor
        public AdditionalPropertiesMessageToCarPage() : this(true)
        { }

        public AdditionalPropertiesMessageToCarPage(bool isStandalone)
        {
            InitializeComponent();

            // Standalone on Windows Phone skips this block and keeps both title and toolbar; a
            // non-standalone page always loses both.
            if (!isStandalone || Device.OS != TargetPlatform.WinPhone)
            {
                if (!isStandalone || Device.OS == TargetPlatform.iOS) ToolbarItems.Clear();

                PageTitleContainer.IsVisible = false;
            }
            
            // Here the context is assigned only after InitializeComponent, so XAML bindings get
            // their source once the markup has already loaded.
            ViewModel = new GMOrderAdditionalExtrasViewModel();
        }
        #endregion

        #region Events handlers
        private async void ConfirmClicked(object sender, EventArgs args)
        {
            await this.Navigation.PopAsync();
        }
        #endregion
    }
}
