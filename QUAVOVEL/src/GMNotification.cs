namespace QUAVOVEL
{
	/// <summary>
	/// Message sent through GMNotificationManager; UserInfo carries the payload, if any.
	/// </summary>
	public class GMNotification
	{
		public object UserInfo { get; private set; }

		public GMNotification(object userInfo = null)
		{
			UserInfo = userInfo;
		}
	}
}
