/*
 * Picks a photo through a request and answer over the app's notifications. Begin subscribes to the
 * answer, then sends the request with a new MediaPicker. The first answer unsubscribes and passes
 * a stream of the file to the caller's callback. It then passes another stream to the callback set
 * by SetImageSelectedCallback when that callback is a different one.
 */
using System;
using System.IO;
using QUAVOVEL.Core;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Media;
using Xamarin.Forms;
using Xamarin.Media;

[assembly: Dependency(typeof(GMMediaPickerDroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	/// <summary>
	/// Asks MainActivity to start the gallery or camera (the "ShowPhotoLibrary" and "ShowCamera"
	/// notifications carry a MediaPicker) and hands the picked file on as a stream.
	/// </summary>
	public class GMMediaPickerDroid : IGMMediaPicker
	{
		Action<Stream> imageSelectedCallback;

		public bool IsCameraAvailable {
			get { return new MediaPicker (Forms.Context).IsCameraAvailable; }
		}

		public void BeginPickPhotoFromLibrary (Action<Stream> callback)
		{
			Begin (callback, GMMediaPickerNotifications.ShowPhotoLibraryNotification, GMMediaPickerNotifications.NativeMediaFileSelectedNotification);
		}

		public void BeginTakePhoto (Action<Stream> callback)
		{
			Begin (callback, GMMediaPickerNotifications.ShowCameraNotification, GMMediaPickerNotifications.PhotoTakenNotification);
		}

		public void SetImageSelectedCallback (Action<Stream> callback)
		{
			imageSelectedCallback = callback;
		}

		void Begin (Action<Stream> callback, string request, string answer)
		{
			var notifications = App.Services.NotificationManager;
			// Dropping an earlier subscription first keeps a repeated request from delivering the
			// same file twice.
			notifications.Unsubscribe<MediaFile> (this, answer);
			notifications.Subscribe<MediaFile> (this, answer, file => {
				notifications.Unsubscribe<MediaFile> (this, answer);
				if (callback != null) {
					callback (file.GetStream ());
				}
				if (imageSelectedCallback != null && imageSelectedCallback != callback) {
					// GetStream is called again here, so each receiver gets its own stream.
					imageSelectedCallback (file.GetStream ());
				}
			});
			notifications.Send (new MediaPicker (Forms.Context), request);
		}
	}
}
