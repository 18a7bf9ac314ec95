/*
 * Toast kinds, taken by the DisplayNativeToast overload that has a type parameter.
 */
namespace QUAVOVEL.Notifications
{				 
	public enum GMToastType
	{
		Success,
		Info,
		Warning,
		Error
	}
}
