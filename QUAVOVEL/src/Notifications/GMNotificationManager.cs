using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVOVEL.Notifications
{
	/// <summary>
	/// In-app messages: subscribers register a callback for a message name and a payload type,
	/// and every Send with that name and a payload of that type calls them, on the sender's thread.
	/// </summary>
	public class GMNotificationManager
	{
		class Subscription
		{
			public object Subscriber;
			public string Message;
			public Type PayloadType;
			public Delegate Callback;
		}

		readonly List<Subscription> subscriptions = new List<Subscription>();

		public void Subscribe<T>(object subscriber, string message, Action<T> callback)
		{
			lock (subscriptions)
			{
				subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, PayloadType = typeof(T), Callback = callback });
			}
		}

		public void Send<T>(T payload, string message)
		{
			List<Subscription> receivers;
			lock (subscriptions)
			{
				receivers = subscriptions.Where(s => s.Message == message && s.PayloadType.IsAssignableFrom(typeof(T))).ToList();
			}

			foreach (var subscription in receivers)
			{
				((Action<T>)subscription.Callback)(payload);
			}
		}

		public void Unsubscribe<T>(object subscriber, string message)
		{
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message && s.PayloadType == typeof(T));
			}
		}

		public void UnsubscribeAll(object subscriber)
		{
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => s.Subscriber == subscriber);
			}
		}
	}
}
