/*
 * Order and car status values for push notifications; in both enums, Undefined is zero.
 */
namespace QUAVOVEL.Notifications
{
	public enum PushOrderStatus
	{
		Undefined = 0,
		Completed = 3,
		Canceled = 6,
		NoShow = 9
	}

	public enum PushCarStatus
	{
		Undefined = 0,
		OnItsWay = 2,
		AtPickUpPoint = 3,
		Canceled = 4
	}
}
