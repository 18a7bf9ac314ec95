/*
 * Shows an order summary from a new view model and closes it from either a button or the hardware
 * back button. Both paths call Close, which leaves the page and then gives the user a fresh order
 * that keeps the old pickup point.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.UI;

namespace QUAVOVEL.Pages
{ 
	public partial class OrderSummaryPage : GMBasePage
	{
        private GMOrderSummaryViewModel ViewModel
        {
			get { return BindingContext as GMOrderSummaryViewModel; }
			set { BindingContext = value; }
		}

		public OrderSummaryPage ()
		{
			InitializeComponent ();

            ViewModel = new GMOrderSummaryViewModel();

            // The back button is hidden on iOS and shown on other platforms.
            NavigationPage.SetHasBackButton(this, (Device.OS != TargetPlatform.iOS));
        }

        protected override bool OnBackButtonPressed()
        {
            Close();

            // Close already handles navigation. The returned constant tells the platform whether
            // to also run its own back action.
            return Constants.PreventBackButtonActionValue;
        }
        
		public void CloseSummaryPageClicked (object sender, EventArgs args)
		{
            Close();
		}

        public async void Close()
        {
            if (Device.OS == TargetPlatform.WinPhone)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopToRootAsync();
            }
            // This runs after navigation finishes. The new order starts with one passenger and the
            // previous order's pickup point.
            GMOrder newOrder = new GMOrder();
            newOrder.Passengers = 1;
            newOrder.PickUpPoint = ViewModel.Order.PickUpPoint;
            App.CurrentUser.CurrentOrder = newOrder;
        }
	}
}
