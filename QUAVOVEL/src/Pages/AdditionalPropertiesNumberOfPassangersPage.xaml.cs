/*
 * Code-behind for a passenger-count page bound to a GMOrderPassengersViewModel built from the
 * flag, availability and limit arguments. The constructor can cap the slider at the available
 * count, and the value-changed handler keeps the slider on whole numbers.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class AdditionalPropertiesNumberOfPassangersPage : ContentPage
    {
        private GMOrderPassengersViewModel ViewModel
        {
            get { return BindingContext as GMOrderPassengersViewModel; }
            set { BindingContext = value; }
        }

        #region Constructor
        public AdditionalPropertiesNumberOfPassangersPage() : this(true) { }

        public AdditionalPropertiesNumberOfPassangersPage(bool isStandalone, bool isFlexx = false, ushort available = ushort.MaxValue, ushort limit = ushort.MaxValue)
        {
            InitializeComponent();

            if (!isStandalone || Device.OS != TargetPlatform.WinPhone)
            {
                if (!isStandalone || Device.OS == TargetPlatform.iOS) ToolbarItems.Clear();

                PageTitleContainer.IsVisible = false;
            }

            // ushort.MaxValue is the default meaning no availability was given, so the slider
            // keeps its XAML maximum; available = 4 caps it at 4.
            if(available < ushort.MaxValue)
            {
                PassengersSlider.Maximum = available;
            }

            ViewModel = new GMOrderPassengersViewModel(isFlexx, available, limit);
        }
        #endregion

        #region Events handlers
        private async void ConfirmClicked(object sender, EventArgs args)
        {
            await this.Navigation.PopAsync();
        }

        /// <summary>
        /// Setting Value raises this handler again. A drag to 2.6 becomes 3, then the second call
        /// sees 3.0 equal to its rounding and stops. Math.Round rounds halves to even, so 2.5
        /// becomes 2.
        /// </summary>
        public void SliderValueChanged(object sender, ValueChangedEventArgs args)
        {
            Slider slider = (Slider)sender;
            double newStep = args.NewValue;
            double num = Math.Round((double)newStep);
            if (newStep != num)
            {
                slider.Value = (double)num;
            }
        }
        #endregion
    }
}
