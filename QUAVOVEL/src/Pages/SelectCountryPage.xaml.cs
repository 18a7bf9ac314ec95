/*
 * A country picker whose view model loads the list when the page appears. A selected GMCountry is
 * passed to the callback, and the page then closes itself. Closing uses a modal pop when IsModal
 * is true, which the callback constructor sets, and a stack pop otherwise.
 */
using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.Core;

namespace QUAVOVEL.Pages
{
	public partial class SelectCountryPage : GMResultPage
	{
		GMCountryListViewModel ViewModel { get { return this.BindingContext as GMCountryListViewModel; } set { this.BindingContext = value; } }
		Action<GMCountry> Callback;

		public bool IsModal
		{ get; set; }

		/// <summary>
		/// This constructor sets no view model, does not call InitializeComponent and sets no
		/// callback.
		/// </summary>
		[Obsolete("Do not use - for linker only")]
		public SelectCountryPage()
			: base()
		{

		}

		public SelectCountryPage(Action<GMCountry> callback)
			: base()
		{
			this.ViewModel = new GMCountryListViewModel ();
			this.IsModal = true;

			InitializeComponent ();

			// Clear out the toolbar as we don't want this item to appear in Android
			if (Device.OS != TargetPlatform.iOS) {
				this.ToolbarItems.Clear ();
			}

			this.ViewModel.PropertyChanged += (sender, args) => {
				if (args.PropertyName == "IsLoading") {
				}
			};

			this.Callback = callback;
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();

			this.ViewModel.LoadIfNeeded ();
		}

		async void OnCloseClicked (object sender, EventArgs args)
		{
			// Clearing the selection raises SelectedItemChanged with a null item, which
			// CountrySelected ignores.
			this.CountryList.SelectedItem = null;
			if (this.IsModal) {
				await this.Navigation.PopModalAsync ();
			} else {
				await this.Navigation.PopAsync ();
			}
		}

		async void CountrySelected (object sender, SelectedItemChangedEventArgs e)
		{
			// A null item, such as the one raised by clearing the selection, does nothing.
			if (e.SelectedItem != null) {
				if (this.Callback != null) {
					// The cast uses as, so an item that is not a GMCountry reaches the callback as
					// null.
					this.Callback (e.SelectedItem as GMCountry);
				}

				if (this.IsModal) {
					await this.Navigation.PopModalAsync ();
				} else {
					await this.Navigation.PopAsync ();
				}
			}
		}
	}
}
