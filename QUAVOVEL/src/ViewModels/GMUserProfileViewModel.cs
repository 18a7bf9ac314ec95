/*
 * Displays and edits the current user's profile. The constructor copies name, phone and email from
 * App.CurrentUser into a separate EditedProfile, so edits stay apart until SaveUser sends them.
 * LoadProfile fetches server data in the background, refreshes the stored email and name and syncs
 * the avatar image. A picked or taken photo is kept as bytes in avatarData, which SaveUser uploads
 * after the profile update. IsLoading and IsSaving guard against re-entry and are changed on the
 * main thread because the UI binds to them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

using Xamarin.Forms;

using QUAVOVEL.Core;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;

namespace QUAVOVEL.ViewModels
{
	public class GMUserProfileViewModel : GMBaseViewModel
	{ 
		public GMUserProfileViewModel(ContentPage parentPage) : base(parentPage)
		{
			Avatar = new GMAvatarViewModel();

			var editedProfile = new GMUser();

			editedProfile.Name = Profile.Name;
			editedProfile.Phone = Profile.Phone;
			editedProfile.Email = Profile.Email;

			if (!string.IsNullOrEmpty(App.CurrentUser.ProfilePictureURL))
				Avatar.AvatarImage = new UriImageSource() { Uri = new Uri(App.CurrentUser.ProfilePictureURL) };

			EditedProfile = editedProfile;
		}

		public GMUser Profile
		{
			get { return App.CurrentUser; }
		}

		public GMAvatarViewModel Avatar { get; private set; }

		#region - User Loading -

		Command loadDataCommand;

		public override Command LoadDataCommand
		{
			get 
			{ 
				// The command parameter is cast to bool, so it must be executed with a bool; the
				// load itself runs on a background task.
				return loadDataCommand = loadDataCommand ?? new Command(localDataOnly => 
					{
						Task.Run(() => LoadProfile((bool)localDataOnly));
					}); 
			}
		}

		async void LoadProfile(bool localDataOnly)
		{
			if (IsLoading)
				return;
			
			Device.BeginInvokeOnMainThread(() => 
				{
					IsLoading = true;
				});

			bool downloadAvatar = true;
			string newPictureURL = null;

			if (!localDataOnly || downloadAvatar)
			{
				try
				{
					var profileService = new GMProfileService();
					var profileData = await profileService.GetProfileData();
					if (profileData != null)
					{
						// Server email and name are copied in and saved only for a full load and
						// only when they differ from the stored values.
						if (!localDataOnly)
						{
							if (App.CurrentUser.Email != profileData.Email || App.CurrentUser.Name != profileData.Name)
							{
								App.CurrentUser.Email = profileData.Email;
								App.CurrentUser.Name = profileData.Name;
								App.CurrentUser.Save(); 
							}
						}

						if (downloadAvatar && profileData.PictureURL != null) {
							newPictureURL = profileData.PictureURL;
						}
					}
				}
				catch (Exception ex)
				{
					// Failures are reported silently and the method continues, so IsLoading is
					// still reset below.
					Device.BeginInvokeOnMainThread(() => 
						{
							ReportAndShowError(ex, LocalizationHelper.GetLocalizedString("Error_GetProfile"), silent: true);
						});
				}
			}

			Device.BeginInvokeOnMainThread(() => 
				{
					IsLoading = false;
					IsLoaded = true;

					// sync avatar
					if (newPictureURL != null)
					{
						var currentUri = Avatar.AvatarImage as UriImageSource;
						var newUri = new Uri(newPictureURL);
						// A new image source is built only when the URL changed, with caching
						// disabled so the new picture is fetched rather than a cached one.
						if (currentUri == null || currentUri.Uri != newUri)
						{ 
							GMLog.Log("Setting new avatar URL after profile download: {0}", newPictureURL);
							var newAvatar = new UriImageSource() { Uri = newUri, CachingEnabled = false };
							Avatar.AvatarImage = newAvatar;
						}
					}
					else if (downloadAvatar)
					{
						// No picture URL, including after a failed fetch, clears the displayed
						// avatar.
						Avatar.AvatarImage = null;
					}
				});
		}
		#endregion

		#region - Saving Changes -

		bool isSaving;
		GMUser editedProfile;

		public bool IsSaving
		{
			get { return isSaving; }
			set 
			{ 
				if (isSaving != value)
				{
					isSaving = value;
					NotifyPropertyChanged("IsSaving");
				}
			}
		}

		public GMUser EditedProfile
		{
			get { return editedProfile; }
			set 
			{ 
				if (editedProfile != value)
				{
					editedProfile = value;
					NotifyPropertyChanged("EditedProfile");
				}
			}
		}

		public bool IsCameraAvailable
		{
			get { return App.Services.MediaPicker.IsCameraAvailable; }
		}

		byte[] avatarData;

		Command beginTakePhotoCommand;
		Command beginChoosePhotoFromLibraryCommand;
		Command saveChangesCommand;

		public Command BeginTakePhotoCommand
		{
			get { return beginTakePhotoCommand = beginTakePhotoCommand ?? new Command(BeginTakePhoto); }
		}

		public void BeginTakePhoto()
		{
			App.Services.MediaPicker.BeginTakePhoto(OnImageSelected); 
		}

		public Command BeginChoosePhotoFromLibraryCommand
		{ 
			get { return beginChoosePhotoFromLibraryCommand = beginChoosePhotoFromLibraryCommand ?? new Command(BeginChoosePhotoFromLibrary); }
		}

		public void BeginChoosePhotoFromLibrary()
		{
			App.Services.MediaPicker.BeginPickPhotoFromLibrary(OnImageSelected);
		}

		void OnImageSelected(System.IO.Stream stream)
		{
			if (stream != null)
			{
				var avatarStream = new MemoryStream();
				stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(avatarStream);
				// Rewinds the copy so the image source reads from the start; ToArray below returns
				// the whole buffer regardless of Position.
				if (Device.OS != TargetPlatform.WinPhone)
					avatarStream.Position = 0;
					
				Avatar.AvatarImage = ImageSource.FromStream(() => avatarStream);
				avatarData = avatarStream.ToArray();
			}
		}

		void LoadUser()
		{
			if (IsLoading)
				return;

			IsLoading = true;

			IsLoaded = true;
			IsLoading = false;
		}

		public Command SaveChangesCommand
		{
			// Fire-and-forget: the save result is discarded, so callers needing the outcome use
			// SaveChanges.
			get { return saveChangesCommand = saveChangesCommand ?? new Command(() => Task.Run<bool?>(() => SaveUser())); }
		}

		public void SaveChanges(Action<bool> callback)
		{
			Task.Run(async () => 
				{ 
					bool? result = await SaveUser();
					if (result.HasValue && callback != null)
						Device.BeginInvokeOnMainThread(() => callback(result.Value));
				});
		}

		/// <summary>
		/// Returns null when a save is already running, false on any failure and true only after
		/// the profile and any avatar upload succeed.
		/// </summary>
		async Task<bool?> SaveUser()
		{
			if (IsSaving)
				return null;

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = true;
				});

			bool result = false;

			try
			{
				var service = new GMProfileService();
				await service.UpdateProfile(EditedProfile);

				// Blank or whitespace-only values are stored as null rather than as empty strings.
				App.CurrentUser.Name = string.IsNullOrWhiteSpace(EditedProfile.Name) ? null : EditedProfile.Name;
				App.CurrentUser.Email = string.IsNullOrWhiteSpace(EditedProfile.Email) ? null : EditedProfile.Email;

				App.CurrentUser.Save();

				// The avatar is uploaded only when a photo was picked, and the profile is then
				// re-read to get the server's new picture URL.
				if (avatarData != null)
				{
					var avatarService = new GMProfileService();
					await avatarService.UploadAvatar(avatarData);

					var profileData = await service.GetProfileData();
					if (profileData != null)
						App.CurrentUser.ProfilePictureURL = profileData.PictureURL;
				}

				result = true;
			}
			catch (Exception ex)
			{
				InsightsHelper.ReportException(ex, true);

				ErrorHelper.LogError("Profile error", "Save profile error: {0}", ex);
			}

			Device.BeginInvokeOnMainThread(() => 
				{
					IsSaving = false;
				});

			return result;
		}

		#endregion
	}
}
