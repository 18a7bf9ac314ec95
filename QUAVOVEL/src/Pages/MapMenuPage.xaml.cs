/*
 * Shows a side menu with the current user's avatar and name in a header, and a list of menu items.
 * The constructor loads the profile data, and callers can reload it through UpdateUserProfileData.
 * SetMenuItems sets the list's binding context to the items allowed on the running platform.
 * Picking an item clears the selection and then runs that item's handlers. Each time the page
 * appears, it puts a white BoxView behind the header's contents if one is not already there.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using QUAVOVEL.Core;

using Xamarin.Forms;

using QUAVOVEL.Models;

namespace QUAVOVEL.Pages
{
	public partial class MapMenuPage : ContentPage
	{
        private FileImageSource IconSource;
        /// <summary>
        /// Created on the first appearance and reused afterwards, so the header only ever holds
        /// this one instance.
        /// </summary>
        private BoxView AndroidFixer;

        public MapMenuPage()
		{
			InitializeComponent ();

            UpdateUserProfileData ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (AndroidFixer == null)
            {
                AndroidFixer = new BoxView
                {
                    Color = Color.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
            }

            // The check keeps repeated appearances from adding a second copy.
            if (!HeaderGrid.Children.Contains(AndroidFixer))
            {

                HeaderGrid.Children.Add(AndroidFixer, 0, 0);
                // LowerChild moves the box behind the other header children, so it serves as a
                // white background.
                HeaderGrid.LowerChild(AndroidFixer);
            }
        }

	    public void UpdateUserProfileData(bool clear = false)
	    {
           

            string userProfilePictureURL = App.CurrentUser.ProfilePictureURL;
            string userName = App.CurrentUser.Name;

	        var vm = new ViewModels.GMAvatarViewModel();

	        // A null or empty URL gives no avatar image. A non-empty URL must be absolute, or the
	        // Uri constructor throws.
	        if (string.IsNullOrEmpty(userProfilePictureURL))
	        {
	            vm.AvatarImage = null;
	        }
	        else
	        {
	            vm.AvatarImage = ImageSource.FromUri(new Uri(userProfilePictureURL));
	        }

	        // With clear set, the avatar is bound to an empty model first and then replaced by vm
	        // below.
	        if (clear)
	        {
	            AvatarImage.BindingContext = new ViewModels.GMAvatarViewModel
	            {
	                AvatarImage = null
	            };

	        }

	        AvatarImage.BindingContext = vm;


            UserNameLabel.Text = userName;
	    }

        public void SetMenuItems(List<GMMenuItem> items)
        {
            bool isiOS = Device.OS == TargetPlatform.iOS;
            bool isAndroid = Device.OS == TargetPlatform.Android;

            // An item is kept only if it is flagged for the current platform and not disabled. On
            // any platform other than iOS or Android, the list is empty.
            BindingContext = items.Where(i => ((isiOS && i.iOS) || (isAndroid && i.Android))
                && !i.Disabled).ToList();
        }

        private void MenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, and this return ends
            // that second call.
            if (e.SelectedItem == null)
                return;

            var item = e.SelectedItem as GMMenuItem;

            ((sender as ListView).SelectedItem) = null;

            if (item == null) return;

            // Handlers run in list order, with the ListView as sender and empty EventArgs.
            foreach (var handler in item.SelectedHandlers)
            {
                handler(sender, new EventArgs());
            }
        }
	}
}
