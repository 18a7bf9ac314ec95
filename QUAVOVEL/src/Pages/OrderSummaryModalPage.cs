/*
 * Modal dialog that shows an order summary through GMOrderSummaryViewModel and asks for a light
 * status bar. Its cancel handler closes the dialog by awaiting DismissDialogAsync.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

using QUAVOVEL.Models;
using QUAVOVEL.Views;
using QUAVOVEL.ViewModels;
using QUAVOVEL.UI;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Pages
{
	public partial class OrderSummaryModalPage : GMModalDialogPage
	{
		GMOrderSummaryViewModel ViewModel 
		{ 
			get { return BindingContext as GMOrderSummaryViewModel; }
			set { BindingContext = value; }
		}

		public override bool NeedsLightStatusBar
		{
			get { return true; }
		}

		public OrderSummaryModalPage(GMOrder order)
		{
			InitializeComponent();
			ViewModel = new GMOrderSummaryViewModel(order);

			ReferenceView.ParentLevelOffset = 2;
		}

		async private void OnCancelClicked(object sender, EventArgs args)
		{
			await DismissDialogAsync();
		}
	}
}
