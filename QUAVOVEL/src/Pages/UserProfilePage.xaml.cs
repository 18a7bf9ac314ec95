/*
 * Lets the user review and save profile details, change the avatar and log out, while
 * GMUserProfileViewModel holds the data and does the saving, photo capture and library picking.
 * Each appearance asks the view model to load only if needed. Done saves, and the page closes only
 * when the save callback reports success; otherwise an alert keeps the page open. Logout asks for
 * confirmation, then hands the page that presented this modal to the navigation manager.
 */
using System;
using System.Collections.Generic;
using QUAVOVEL.Pages.DataValidators;
using QUAVOVEL.Core;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
    /// <summary>
    /// Displays information related to the user and updating the Avatar image.
    /// </summary>
	public partial class UserProfilePage : GMResultPage
	{
		private bool preventReloading;

		private GMUserProfileViewModel ViewModel
		{
			get { return BindingContext as GMUserProfileViewModel; }
			set { BindingContext = value; }
		}

		public UserProfilePage()
		{
			// Assigned before InitializeComponent, so the XAML bindings are created against this
			// view model.
			ViewModel = new GMUserProfileViewModel(this);

			InitializeComponent();

            DisplayToolbarItems();
            DisplayNavigationBar();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();

			ViewModel.LoadIfNeeded(false);
		}

		private void OnCancelClicked(object sender, EventArgs args)
		{
			OnCancel(sender, args);
		}

		private void OnDoneClicked(object sender, EventArgs args)
		{
			ViewModel.SaveChanges(SaveCallback);
		}

		private async void SaveCallback(bool success)
		{
			if (success)
			{
				OnDone(this, new EventArgs());
			}
			else
			{
				await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
			}
		}

		private void OnSetAvatarClicked (object sender, EventArgs args)
		{
			// The avatar button opens the same action sheet as the take-photo button.
			OnTakePhotoClicked(sender, args);
		}

		private void OnChoosePhotoClicked(object sender, EventArgs args)
		{
			ViewModel.BeginChoosePhotoFromLibrary();
		}

		private async void OnTakePhotoClicked (object sender, EventArgs args)
		{
			var title = LocalizationHelper.GetLocalizedString("Profile_ChangeProfilePicture");
			var takePhoto = LocalizationHelper.GetLocalizedString("Profile_TakePhoto");
			var choosePhoto = LocalizationHelper.GetLocalizedString("Profile_ChoosePhoto");
			var cancel = LocalizationHelper.GetLocalizedString("Cancel");

			// Choose photo is always offered, and take photo is placed first only when a camera is
			// available. With a camera, the sheet lists take photo and then choose photo; without
			// one, it lists only choose photo.
			var buttons = new List<string> { choosePhoto };

			if (ViewModel.IsCameraAvailable)
			{
				buttons.Insert(0, takePhoto);
			}

			var selection = await DisplayActionSheet(title, cancel, null, buttons.ToArray());

			// Dismissing the sheet or tapping cancel yields a value that matches neither choice,
			// so nothing happens.
			if (selection != null)
			{
				if (selection == takePhoto)
				{
					ViewModel.BeginTakePhoto();
				}
				else if (selection == choosePhoto)
				{
					ViewModel.BeginChoosePhotoFromLibrary();
				}
			}
		}

		private async void OnLogoutClicked(object sender, EventArgs args)
		{
			bool wasConfirmed = await DisplayAlert(
				                    "",
				                    LocalizationHelper.GetLocalizedString("Profile_LogOutAlert"),
				                    LocalizationHelper.GetLocalizedString("Yes"),
				                    LocalizationHelper.GetLocalizedString("No"));

			if (wasConfirmed)
			{
				// keep a reference to our modal source page because we're about to dismiss ourselves
				GMBasePage modalSource = App.ModalNavigationSource;

				if (Device.OS == TargetPlatform.iOS)
				{
					// dismiss ourselves first so that the root page isn't visible when it's populated again
					await this.DismissAsync(false);
				}
				else if (Device.OS == TargetPlatform.Android)
				{
					// leak detection
					if (modalSource is MapOrderPage)
					{
						MapOrderPage mapOrderPage = (MapOrderPage)modalSource;
						mapOrderPage.DestroyMapControl();
					}
				}

				// This runs on every platform after the platform-specific step, using the modal
				// source captured before this page could be dismissed.
				await QUAVOVEL.Core.App.Services.NavigationManager.LogOut(modalSource);
			}
		}
	}
}
