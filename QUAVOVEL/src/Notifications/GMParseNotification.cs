using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace QUAVOVEL.Notifications
{
	/// <summary>
	/// Note: this class is populated from a raw dictionary in Parse text form.
	/// </summary>
	public class GMParseNotification
	{
		/// <summary>
		/// Gets or sets the push message displayed to the user.
		/// </summary>
		/// <value>The alert.</value>
		public string Alert { get; set; }

		/// <summary>
		/// Gets or sets the type of the message.
		/// </summary>
		/// <value>The type of the message.</value>
		public GMRemoteNotifications.MessageType MessageType { get; set; }

		/// <summary>
		/// Gets or sets the message subtype, if any.
		/// </summary>
		/// <value>The message subtype.</value>
		public int MessageSubtype { get; set; }

		/// <summary>
		/// Gets or sets the push message extras, if any.
		/// </summary>
		/// <value>The extras.</value>
		public Dictionary<string, object> Extras { get; set; }

		/// <summary>
		/// Gets a value indicating whether the app was resumed from standby by push.
		/// </summary>
		/// <value><c>true</c> if app resumed with push; otherwise, <c>false</c>.</value>
		public bool AppResumedWithPush { get; set; }

		/// <summary>
		/// Gets a value indicating whether the app was launched using a push.
		/// </summary>
		/// <value><c>true</c> if app launched with push; otherwise, <c>false</c>.</value>
		public bool AppLaunchedWithPush { get; set; }

		/// <summary>
		/// Gets the order ID, if any, provided in the push extras.
		/// </summary>
		/// <value>The order ID.</value>
		public string OrderID
		{
			get
			{
				// The key "o" matches GMRemoteNotifications.PayloadKeys.OrderID; the two must be
				// kept in step.
				if (Extras != null && Extras.ContainsKey("o"))
				{
					// Returns null rather than throwing when the value is present but not a
					// string, such as a number sent by the server.
					return Extras ["o"] as string;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the order reference ID, if any, provided in the push extras.
		/// </summary>
		/// <value>The order reference ID.</value>
		public string OrderReferenceID
		{
			get
			{
				// The key "r" matches GMRemoteNotifications.PayloadKeys.OrderReferenceID.
				if (Extras != null && Extras.ContainsKey("r"))
				{
					return Extras ["r"] as string;
				}
				return null;
			}
		}
	}
}
