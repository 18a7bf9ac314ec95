using System;
using QUAVOVEL.Models;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;

namespace QUAVOVEL.Notifications
{
	/// <summary>
	/// Common structures used to define the full feature-set of Parse notifications.
	/// </summary>
	public static class GMRemoteNotifications
	{
		/// <summary>
		/// Push notification message types.
		/// </summary>
		public enum MessageType
		{
			/// <summary>
			/// Unknown message type.
			/// </summary>
			Unknown,
			/// <summary>
			/// A push notification with no subtype relating to the booking reference of the app user.
			/// </summary>
			BookingReference,
			/// <summary>
			/// A push notification starting with the CarStatusPrefix key, pertaining to the position, direction or status of any car of the car group.
			/// </summary>
			CarStatus,
			/// <summary>
			/// A push notification starting with the CarStatusWithCarIDPrefix key, pertaining to the position, direction or status of any car of the car group.
			/// </summary>
			CarStatusWithCarID,
			/// <summary>
			/// A push notification starting with the OrderStatusPrefix key, pertaining to the order status.
			/// </summary>
			OrderStatus,
			/// <summary>
			/// A push notification starting with the OrderStatusWithReferenceIDPrefix key, pertaining to the order status.
			/// </summary>
			OrderStatusWithReferenceID,
			/// <summary>
			/// A push notification starting with the PaymentKeyPrefix key pertaining to payment status.
			/// </summary>
			Payment,
			/// <summary>
			/// A push notification starting with the MessageFromDriver key to relay in-ride instructions from the driver.
			/// </summary>
			MessageFromDriver
		}

		/// <summary>
		/// Built lazily without locking; concurrent first calls could each build it, but the
		/// results are equal.
		/// </summary>
		private static Dictionary<string, MessageType> mapping;

		/// <summary>
		/// Gets the message type for a given message key.
		/// </summary>
		/// <returns>The message type for message key.</returns>
		/// <param name="key">Message key.</param>
		public static MessageType GetMessageTypeForMessageKey(string key)
		{
			if (mapping == null)
			{
				// Matching is by prefix, so the order of entries matters: "TFMT" and "OFMT" are
				// not prefixes of "TXFMT" and "OXFMT", but a new prefix that starts another one
				// must not be allowed to shadow it.
				mapping = new Dictionary<string, MessageType> {
					{ MessageFormatKeys.BookingReference, MessageType.BookingReference },
					{ MessageFormatKeys.CarStatusPrefix, MessageType.CarStatus },
					{ MessageFormatKeys.CarStatusWithCarIDPrefix, MessageType.CarStatusWithCarID },
					{ MessageFormatKeys.OrderStatusPrefix, MessageType.OrderStatus },
					{ MessageFormatKeys.OrderStatusWithReferenceIDPrefix, MessageType.OrderStatusWithReferenceID },
					{ MessageFormatKeys.PaymentPrefix, MessageType.Payment },
					{ MessageFormatKeys.MessageFromDriver, MessageType.MessageFromDriver }
				};
			}
			if (key != null)
			{
				// FirstOrDefault on a dictionary yields a default pair with a null Key when
				// nothing matches, which is what the check below relies on.
				var pair = mapping.FirstOrDefault (kvp => key.StartsWith (kvp.Key));
				if (pair.Key != null)
				{
					return pair.Value;
				}
			}
			return MessageType.Unknown;
		}

		/// <summary>
		/// Gets the message subtype, if any, for a given message key.
		/// </summary>
		/// <returns>The message subtype for message key.</returns>
		/// <param name="key">Message key.</param>
		public static int GetMessageSubtypeForMessageKey(string key)
		{
			// A key with no underscore gets subtype 0, and so does a key passed as null, except
			// that Contains throws on null here. For example, "BFMT_1" gives 1.
			if (key.Contains ("_"))
			{
				// Text after the last underscore must be an integer, or int.Parse throws; "OFMT_2"
				// gives 2.
				return int.Parse (key.Substring (key.LastIndexOf ("_") + 1));
			}
			return 0;
		}

		/// <summary>
		/// Gets the remote message type info for message key.
		/// </summary>
		/// <returns>The remote message type info for message key.</returns>
		/// <param name="key">Message key.</param>
		public static Tuple<MessageType, int> GetRemoteMessageTypeInfoForMessageKey(string key)
		{
			if (key != null)
			{
				return new Tuple<MessageType, int> (GetMessageTypeForMessageKey (key), GetMessageSubtypeForMessageKey (key));
			}
			// A null key yields subtype -1, whereas a non-null key with no underscore yields 0.
			return new Tuple<MessageType, int> (MessageType.Unknown, -1);
		}

		/// <summary>
		/// Keys for use with sending and receiving push payloads relating to orders.
		/// </summary>
		public static class PayloadKeys
		{
			/// <summary>
			/// The Order ID key.
			/// </summary>
			public const string OrderID = "o";
			/// <summary>
			/// The order reference id key.
			/// </summary>
			public const string OrderReferenceID = "r";

			/// <summary>
			/// Device.OnPlatform arguments are in iOS, Android, WinPhone order.
			/// </summary>
			public static readonly string Root = Device.OnPlatform ("aps", "data", "wp:Toast");
			public static readonly string Alert = Device.OnPlatform ("alert", "msg", "wp:Text2");
			public static readonly string Extras = Device.OnPlatform ("e", "e", "wp:Param");
			public static readonly string LocalizationKey = Device.OnPlatform ("loc-key", "loc-key", "locKey");
			public static readonly string LocalizationArguments = Device.OnPlatform ("loc-args", "loc-args", "locArgs");
		}

		/// <summary>
		/// Keys for parsing raw C# dictionaries.
		/// </summary>
		public static class ParsePayloadKeys
		{
			public const string Alert = "alert";
			public const string LocalizationKey = "loc-key";
			public const string LocalizationArguments = "loc-args";
			public const string AppResumedWithPush = "AppResumedWithPush";
			public const string AppLaunchedWithPush = "AppLaunchedWithPush";
			/// <summary>
			/// The WinPhone value must match the query-string key used for extras there, and it
			/// differs from PayloadKeys.Extras.
			/// </summary>
			public static readonly OnPlatform<string> Extras = new OnPlatform<string> {
				iOS = "e",
				Android = "e",
				WinPhone = "param"// to leave it compatible with queryvalues dictionary lookups given to microsoft.phone.notification
			};
		}

		public static class MessageFormatKeys
		{
			/// <summary>
			/// A booking reference message intended for the current order.
			/// </summary>
			public const string BookingReference = "BFMT";
			/// <summary>
			/// A push notification starting with this key pertains to a status update of the order.
			/// </summary>
			public const string CarStatusPrefix = "TFMT";

			/// <summary>
			/// A push notification starting with this key pertains to a status update of the order.
			/// </summary>
			public const string CarStatusWithCarIDPrefix = "TXFMT";

			/// <summary>
			/// An order status update.
			/// </summary>
			public const string OrderStatusPrefix = "OFMT";

			/// <summary>
			/// The order status with reference ID message format
			/// </summary>
			public const string OrderStatusWithReferenceIDPrefix = "OXFMT";

			/// <summary>
			/// A push notification starting with this key pertains to payment.
			/// </summary>
			public const string PaymentPrefix = "PFMT";

			/// <summary>
			/// An in-ride message from the driver.
			/// </summary>
			public const string MessageFromDriver = "MFMT";
		}
	}
}
