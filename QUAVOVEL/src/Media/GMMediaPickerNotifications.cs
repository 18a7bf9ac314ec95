/*
 * Notification names for requesting the photo library or camera and for reporting selected,
 * captured or saved media. Senders and subscribers must use the identical strings.
 */
namespace QUAVOVEL.Media
{
    public class GMMediaPickerNotifications
    {
        public const string ShowPhotoLibraryNotification = "ShowPhotoLibrary";
        public const string ShowCameraNotification = "ShowCamera";
        public const string NativeMediaFileSelectedNotification = "NativeMediaFileSelected";
        public const string PhotoTakenNotification = "PhotoTaken";
        public const string MediaFileSelectedNotification = "MediaFileSelected";
        public const string SavedAvatarForUploadingNotification = "SavedAvatarForUploading";
    }
}
