/*
 * Shows a page bound to a fresh campaign-code view model, which the ViewModel property reads back
 * from BindingContext; the confirm handler returns to the previous page.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
namespace QUAVOVEL.Pages
{
	public partial class AdditionalPropertiesCampainPage : ContentPage
	{
		public AdditionalPropertiesCampainPage () : this (true)
		{
		}

		public AdditionalPropertiesCampainPage (bool isStandalone)
		{
			InitializeComponent ();

			// Only a standalone page on a platform other than iOS keeps its toolbar items.
			if (!isStandalone || Device.OS != TargetPlatform.WinPhone) {
				if (!isStandalone || Device.OS == TargetPlatform.iOS) {
					// Remove OK-button on iPhone or when not standalone
					ToolbarItems.Clear ();
				}
			}
			ViewModel = new GMOrderCampaignCodeViewModel ();
		}
		async void ConfirmClicked (object sender, EventArgs args)
		{
			await Navigation.PopAsync ();
		}

		/// <summary>
		/// The getter returns null when the binding context is of another type.
		/// </summary>
		public GMOrderCampaignCodeViewModel ViewModel {
			get { return BindingContext as GMOrderCampaignCodeViewModel; }
			set { BindingContext = value; }
		}
	}
}
