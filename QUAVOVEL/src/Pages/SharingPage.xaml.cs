using Xamarin.Forms;
using QUAVOVEL.UI;
using static QUAVOVEL.Core.AppServiceAccessors;
using System;

namespace QUAVOVEL.Pages
{
	public partial class SharingPage : GMResultPage
	{
		public SharingPage ()
		{
			// Set before InitializeComponent so the XAML bindings, such as TitleLabel, resolve
			// against this page from the start.
			BindingContext = this;

			InitializeComponent ();

			DisplayToolbarItems (true, false, false);
			DisplayNavigationBar (true, true, true);
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			if (Device.OS == TargetPlatform.WinPhone) {
				PlatformHelper.InvokeAfter (TimeSpan.FromMilliseconds (125), () => {
					ToolbarItems.Add (new ToolbarItem (" ", null, () => {}, ToolbarItemOrder.Primary, 0 ) );
					ToolbarItems.Clear ();
				}, true);
			}
		}

		// used by data binding to configure the UI
		public string TitleLabel {
			get { return LocalizationHelper.GetLocalizedString ("Label_Share"); }
		}

		public const string ShareOnFBIdentifier = "ShareOnFB";
		private void ShareOnFacebook (object sender, EventArgs args)
		{
			// we follow the same path as GMResultPage does
			OnDone (ShareOnFBIdentifier, args);
		}

		private void OnCancelClicked(object sender, EventArgs e)
		{
			// we follow the same path as GMResultPage
			OnCancel (sender, e);
		}
	}
}
