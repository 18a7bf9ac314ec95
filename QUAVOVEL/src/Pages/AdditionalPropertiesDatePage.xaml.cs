/*
 * Code-behind for a date picker page bound to a new GMOrderViewModel.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using Xamarin.Forms.Xaml;
using QUAVOVEL.Views;

namespace QUAVOVEL.Pages
{
    public partial class AdditionalPropertiesDatePageiOS : ContentPage
    {
        private GMOrderViewModel ViewModel
        {
            get { return BindingContext as GMOrderViewModel; }
            set { BindingContext = value; }
        }

        public AdditionalPropertiesDatePageiOS()
        {
            ViewModel = new GMOrderViewModel();

            InitializeComponent();

            // The current time becomes the earliest date that can be picked, and it is fixed at
            // the moment the page is constructed.
            OrderDatePicker.MinimumDate = DateTime.Now;
        }
    }
}
