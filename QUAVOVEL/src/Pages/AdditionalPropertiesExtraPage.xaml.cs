/*
 * Builds a page for choosing order extras, backed by a new GMOrderAdditionalExtrasViewModel as its
 * binding context. The constructor sets toolbar, title and message-section visibility from whether
 * the page is standalone and the current platform. Confirm closes the page.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class AdditionalPropertiesExtraPage : ContentPage
    {
        private GMOrderAdditionalExtrasViewModel ViewModel
        {
            get { return BindingContext as GMOrderAdditionalExtrasViewModel; }
            set { BindingContext = value; }
        }

        #region Constructor
        public AdditionalPropertiesExtraPage() : this(true) { }

        public AdditionalPropertiesExtraPage(bool isStandalone)
        {
            InitializeComponent();

            // A standalone page keeps its title only on WinPhone, and its toolbar on WinPhone and
            // Android.
            if (!isStandalone || Device.OS != TargetPlatform.WinPhone)
            {
                if (!isStandalone || Device.OS == TargetPlatform.iOS) ToolbarItems.Clear();

                PageTitleContainer.IsVisible = false;
            }

            // When standalone, this page hides the message section.
            if (isStandalone) MessageToCarContainer.IsVisible = false;

            // Set last, so XAML bindings rebind to this view model on assignment.
            ViewModel = new GMOrderAdditionalExtrasViewModel();
        }
        #endregion

        #region Events handlers
        /// <summary>
        /// Popping is enough, since bound edits already sit in the view model.
        /// </summary>
        private async void ConfirmClicked(object sender, EventArgs args)
        {
            await this.Navigation.PopAsync();
        }
        #endregion
    }
}
