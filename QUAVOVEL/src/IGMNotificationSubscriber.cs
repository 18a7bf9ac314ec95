namespace QUAVOVEL
{
	/// <summary>
	/// Interface for all classes that need to subscribe to notifications.
	/// </summary>
	public interface IGMNotificationSubscriber
	{
		/// <summary>
		/// Name of the subscriber, used by GMNotificationCenter to send data back to the subscriber.
		/// </summary>
		/// <value>The name of the subscriber.</value>
		string SubscriberName { get; }

		/// <summary>
		/// Sets up the subscriptions on the GMNotificationCenter.
		/// </summary>
		void SetUpSubscriptions();

		/// <summary>
		/// Destroys the subscriptions on the GMNotificationCenter.
		/// </summary>
		void TearDownSubscriptions();
	}
}
