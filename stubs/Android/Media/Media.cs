// Stand-in for Xamarin.Media (Xamarin.Mobile's media picker on Android): gallery and camera intents and their picked file.
// The answer to such an intent carries the file's path in the extra "path" (the Launcher's "pick <file>").
using System;
using System.IO;
using System.Threading.Tasks;
using global::Android.Content;

namespace Xamarin.Media
{
	public enum CameraDevice
	{
		Rear = 0,
		Front = 1
	}

	public class StoreCameraMediaOptions
	{
		public CameraDevice DefaultCamera { get; set; }
	}

	public sealed class MediaFile
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Stream GetStream()
		{
			return File.OpenRead(Path);
		}
	}

	public class MediaPicker
	{
		const string ActionPickPhoto = "android.intent.action.PICK";
		const string ActionTakePhoto = "android.media.action.IMAGE_CAPTURE";

		readonly Context context;

		public MediaPicker(Context context)
		{
			this.context = context;
		}

		/// <summary>The phone has a camera; its pictures come back through the camera intent's answer.</summary>
		public bool IsCameraAvailable
		{
			get { return true; }
		}

		public Intent GetPickPhotoUI()
		{
			return new Intent(ActionPickPhoto);
		}

		public Intent GetTakePhotoUI(StoreCameraMediaOptions options)
		{
			return new Intent(ActionTakePhoto).PutExtra("android.intent.extras.CAMERA_FACING", (int)options.DefaultCamera);
		}
	}

	public static class MediaFileExtensions
	{
		public static Task<MediaFile> GetMediaFileExtraAsync(this Intent self, Context context)
		{
			var path = self?.Extras?.GetString("path");
			if (string.IsNullOrEmpty(path))
				return Task.FromException<MediaFile>(new ArgumentException("The intent carries no picked media file."));
			return Task.FromResult(new MediaFile(path));
		}
	}
}
