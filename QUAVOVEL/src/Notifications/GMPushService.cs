using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Core;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.Notifications
{
	/// <summary>
	/// The native entry point class for push notifications, used to process the notification as soon as the app resumes from being fully suspended by the SO.
	/// </summary>
	public class GMPushService
	{
		/// <summary>
		/// Gets the car status as a <see cref="GMCarStatus"/> enum.
		/// </summary>
		/// <param name="pushStatus">WSPushCarStatus.</param>
		public static GMCarStatus GetCarStatus(PushCarStatus pushStatus)
		{
			// Any status not listed maps to Unknown, which the caller treats as nothing to send.
			switch (pushStatus)
			{
			case PushCarStatus.OnItsWay:
				return GMCarStatus.Sent;
			case PushCarStatus.Canceled:
				return GMCarStatus.Canceled;
			case PushCarStatus.AtPickUpPoint:
				return GMCarStatus.Arrived;
			default:
				return GMCarStatus.Unknown;
			}
		}

		/// <summary>
		/// Gets the order status as a <see cref="GMOrderStatus"/> enum.
		/// </summary>
		/// <param name="pushStatus">WSPushOrderStatus.</param>
		public static GMOrderStatus GetOrderStatus(PushOrderStatus pushStatus)
		{
			// Statuses not listed map to Unknown, and ProcessParseMessage then does nothing for
			// that order message.
			switch (pushStatus)
			{
			case PushOrderStatus.Completed:
				return GMOrderStatus.Finished;
			case PushOrderStatus.NoShow:
				return GMOrderStatus.NoShow;
			case PushOrderStatus.Canceled:
				return GMOrderStatus.Canceled;
			default:
				return GMOrderStatus.Unknown;
			}
		}

		/// <summary>
		/// Common handler for a push message.
		/// </summary>
		/// <param name="payload">Parsed payload.</param>
		/// <param name="stringPayload">String payload from parse, in debug mode.</param>
		public static void ProcessParseMessage(IDictionary<string, object> payload, string stringPayload)
		{
			if (stringPayload != null)
			{
				GMLog.Log ("Received push from Parse: {0}", stringPayload);
			}

			// This compares references, not contents, so it only drops the very same dictionary
			// object delivered twice.
			if (LastPayload != null && payload != null && payload == LastPayload)
			{
				GMLog.CP ("Identical payload, exiting");
				return;
			}

			if(LastStringPayload != null && stringPayload != null && LastStringPayload == stringPayload)
			{
				GMLog.CP ("identical payload string, exiting");
				return;
			}

			// Recorded before the payload is used; a null payload passes both checks and then
			// throws in ToDictionary below.
			LastPayload = payload;
			LastStringPayload = stringPayload;

			// convert payload object to properly typed dictionary
			Dictionary<string, object> serverResult = payload.ToDictionary (kvp => kvp.Key, kvp => kvp.Value);

			// convert the raw dictionary to a GMParsePushNotification object
			GMParseNotification notificationData = new GMParseNotification ();

			// These flags are parsed but not read anywhere in this method; the app state is worked
			// out from App.CurrentInstance instead.
			ParseUtils.ExtractValueFromServiceResult (serverResult, "AppLaunchedWithPush", a =>
				{
					notificationData.AppLaunchedWithPush = ParseUtils.ParseBoolean (a);
				});
			
			ParseUtils.ExtractValueFromServiceResult (serverResult, "AppResumedWithPush", a =>
				{
					notificationData.AppResumedWithPush = ParseUtils.ParseBoolean (a);
				});

			ParseUtils.ExtractValueFromServiceResult (serverResult, GMRemoteNotifications.ParsePayloadKeys.Extras, a =>
				{
					Dictionary<string, object> decodedExtras = null;
					// The dictionary is copied so later changes to Extras do not touch the
					// caller's payload.
					if (a is IDictionary<string, object>)
					{
						decodedExtras = new Dictionary<string, object>((IDictionary<string, object>)a);
					}
					else if (a is string && Device.OS == TargetPlatform.WinPhone)
					{
						// a is in query string format, convert it
						decodedExtras = new Dictionary<string, object> ();
						// Substring(1) drops the first character before splitting, and pairs are
						// split on the HTML-escaped "&amp;" rather than "&".
						foreach (var keyValue in ((string)a).Substring(1).Split(new[] { "&amp;" }, StringSplitOptions.RemoveEmptyEntries))
						{
							var keyValueSplit = keyValue.Split (new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
							// A pair with no value after "=" gets an empty value; a repeated key
							// keeps its last value.
							if (keyValueSplit.Length > 0)
							{
								decodedExtras [keyValueSplit [0]] = keyValueSplit.Length > 1 ? keyValueSplit [1] : string.Empty;
							}
						}
					}
					if (decodedExtras != null)
					{
						notificationData.Extras = decodedExtras;
						// A "loc-key" inside the extras sets the type and subtype here; an alert
						// dictionary with both loc-key and loc-args overwrites them later, because
						// it is processed after the extras.
						if (notificationData.Extras.ContainsKey ("loc-key"))
						{
							string key = notificationData.Extras ["loc-key"] as string;
							if (key != null)
							{
								notificationData.MessageType = GMRemoteNotifications.GetMessageTypeForMessageKey (key);
								// Throws if the text after the last underscore is not an integer.
								notificationData.MessageSubtype = GMRemoteNotifications.GetMessageSubtypeForMessageKey (key);
							}
						}
					}
				});

			ParseUtils.ExtractValueFromServiceResult (serverResult, GMRemoteNotifications.ParsePayloadKeys.Alert, a =>
			{
				if (a is IDictionary<string, object>)
				{
					var alertDict = (a as IDictionary<string, object>).ToDictionary (kvp => kvp.Key, kvp => kvp.Value);
					string locKey = null;
					string[] locArgs = null;
					if (alertDict.ContainsKey (GMRemoteNotifications.ParsePayloadKeys.LocalizationKey))
					{
						locKey = alertDict [GMRemoteNotifications.ParsePayloadKeys.LocalizationKey] as string;
					}
					if (alertDict.ContainsKey (GMRemoteNotifications.ParsePayloadKeys.LocalizationArguments))
					{		
						object locArgObj = alertDict [GMRemoteNotifications.ParsePayloadKeys.LocalizationArguments];
						if (locArgObj is IEnumerable<object>)
						{
							locArgs = (locArgObj as IEnumerable<object>).Select (f => f.ToString ()).ToArray ();
						}
					}
					// Both key and arguments are required; a loc-key with no loc-args leaves Alert
					// unset, and the toast helpers then return early on the null title.
					if (locKey != null && locArgs != null)
					{	
						// <PARENT KEY>_<SUBTYPE>
						// 				eg: BFMT_1 is a Booking Reference Message, Type 1 - localized notification
						// Can then localize using a local dictionary/lookup table or native NSLocalizedString function
						// <FORMAT KEY>_<SUBTYPE>
						notificationData.Alert = DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).GetNativeLocalizedAndFormattedString (locKey, locArgs);
						notificationData.MessageType = GMRemoteNotifications.GetMessageTypeForMessageKey (locKey);
						notificationData.MessageSubtype = GMRemoteNotifications.GetMessageSubtypeForMessageKey (locKey);
					}
				}
				else if (a is string)
				{
					notificationData.Alert = a.ToString ();
				}
			});

			if (notificationData != null)
			{				
				// Check if the app was running when we received the message
				bool appStateActive = App.CurrentInstance != null && App.CurrentInstance.IsActive;
				// Only Android ever counts as resumed from standby, so on other platforms an
				// inactive app still goes down the in-app path and gets a toast or event rather
				// than a system notification.
				bool appResumedFromStandby = Device.OS == TargetPlatform.Android && !appStateActive;

				// Check if the message was order-specific, if so it may need special treatment if the application is running
				bool requestsCheckIn = false;
				// Messages without an order ID skip the type switch entirely, however the type was
				// decoded.
				if (notificationData.OrderID != null)
				{
					string orderID = notificationData.OrderID;
					GMRemoteNotifications.MessageType messageType = notificationData.MessageType;
					int messageSubtype = notificationData.MessageSubtype;
					switch (messageType)
					{
					case GMRemoteNotifications.MessageType.CarStatus:
					case GMRemoteNotifications.MessageType.CarStatusWithCarID:
						// A special processing of these messages should be done if the message pertains to the current order (either from notificationData.OrderID, or alert args).
						PushCarStatus pushStatus = (PushCarStatus)messageSubtype;
						GMCarStatus carStatus = GetCarStatus (pushStatus);
						// The car status is worked out before this branch but is only used on the
						// in-app path below.
						if (appResumedFromStandby)
						{
							DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert,
								new Dictionary<string, object> {
									{ "o", orderID }, // may be useful later if we need a specific order I guess
									{ "RemoteMessageType", (int)messageType },
									{ "RemoteMessageSubtype", messageSubtype }
								});
						}
						else
						{
							if (carStatus == GMCarStatus.Sent)
							{
								// enter tracking mode if the app is resumed
								Device.BeginInvokeOnMainThread (() =>
									{
										// send notification to the homescreen(s) to put them in tracking mode
										App.Services.NotificationManager.Send<GMNotification> (new GMNotification (), "EnterTrackingMode");
									});
							}
							else if (carStatus != GMCarStatus.Unknown)
							{
								Device.BeginInvokeOnMainThread (() =>
									{
										App.Services.NotificationManager.Send<GMNotification> (new GMNotification (carStatus), "UpdateCarStatus");
									});
							}
						}
						break;
					// A booking reference arriving while the app is in the background is shown as
					// a notification and then dropped, because the reference is taken from the
					// confirm-order response.
					case GMRemoteNotifications.MessageType.BookingReference:
						if (appResumedFromStandby)
						{
							// Booking ref messages are basically useless to us unless the app is running, as we retrieve the reference ID on confirm order success
							DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert, null);
						}
						else
						{
							requestsCheckIn = true;
							string orderRef = notificationData.OrderReferenceID;
							if (orderRef != null)
							{
								// Delayed by the same 750 ms as the check-in and queued first, so
								// with equal delays BookingRefReceived is expected to be handled
								// before CheckIn.
								App.Services.PlatformHelper.InvokeAfter (TimeSpan.FromMilliseconds (750), () =>
									{
										App.Services.NotificationManager.Send<GMNotification> (new GMNotification (new Tuple<string, string> (orderID, orderRef)), "BookingRefReceived");
									}, true);
							}
							// Called off the main thread here; ShowToastNotification marshals onto
							// the main thread itself.
							GMToastNotificator.ShowToastNotification (notificationData.Alert);
						}
						break;
					case GMRemoteNotifications.MessageType.OrderStatus:
					case GMRemoteNotifications.MessageType.OrderStatusWithReferenceID:
						// NoShow and Canceled are handled explicitly; any other subtype maps to
						// Unknown and nothing happens for it.
						GMOrderStatus orderStatus = GetOrderStatus ((PushOrderStatus)messageSubtype);
						if (orderStatus == GMOrderStatus.Canceled)
						{
							if (appResumedFromStandby)
							{
								DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert, null);
							}
							else
							{
								Device.BeginInvokeOnMainThread (() =>
									{
										GMToastNotificator.ShowToastNotification (notificationData.Alert);
										App.Services.NotificationManager.Send<GMNotification> (new GMNotification (orderID), "OrderCanceled");
									});
							}
						}
						else if (orderStatus == GMOrderStatus.Finished)
						{
							if (appResumedFromStandby)
							{
								DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert,
									new Dictionary<string, object> {
									{ "o", orderID }, // may be useful later if we need a specific order I guess
									{ "RemoteMessageType", (int)messageType },
									{ "RemoteMessageSubtype", messageSubtype }
								});
							}
							else
							{
								// A finished order shows no toast in the app; the check-in queued
								// below is left to refresh the state.
								requestsCheckIn = true;
							}
						}
						else if (orderStatus == GMOrderStatus.NoShow)
						{
							if (appResumedFromStandby)
							{
								DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert,
									new Dictionary<string, object> {
									{ "o", orderID }, // may be useful later if we need a specific order I guess
									{ "RemoteMessageType", (int)messageType },
									{ "RemoteMessageSubtype", messageSubtype }
								});
							}
							else
							{
								GMToastNotificator.ShowToastNotification (notificationData.Alert);
								Device.BeginInvokeOnMainThread (() =>
									{
										App.Services.NotificationManager.Send<GMNotification> (new GMNotification (), "ExitTrackingMode");
									});
							}
						}
						break;

					case GMRemoteNotifications.MessageType.Payment:
						if (appResumedFromStandby)
						{
							// show a system alert
							DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert,
								new Dictionary<string, object> {
								{ "o", orderID }, // may be useful later if we need a specific order I guess
								{ "RemoteMessageType", (int)messageType },
								{ "RemoteMessageSubtype", messageSubtype }
							});
						}
						else
						{
							requestsCheckIn = true;
						}
						break;

					case GMRemoteNotifications.MessageType.Unknown:
						if (appResumedFromStandby)
						{
							DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert, null);
						}
						else
						{
							GMToastNotificator.ShowToastNotification (notificationData.Alert);
						}
						break;

					case GMRemoteNotifications.MessageType.MessageFromDriver:
						if (appResumedFromStandby)
						{
							// show a system alert
							DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert, null);
						}
						else
						{
							GMToastNotificator.ShowToastNotification (notificationData.Alert);
						}
						break;
					}
				}
				else
				{
					// this is either not an order, or the app isn't running - display it as a local notification
					if (appResumedFromStandby)
					{
						DependencyService.Get<IGMPlatformHelper> (DependencyFetchTarget.GlobalInstance).PresentNativeNotification (notificationData.Alert, null);
					}
					else
					{
						GMToastNotificator.ShowToastNotification (notificationData.Alert);
					}
				}

				// queue a checkin after 750ms
				if (requestsCheckIn)
				{
					// A single check-in is queued, and only for booking reference, finished order
					// and payment messages received while the app is active.
					App.Services.PlatformHelper.InvokeAfter (TimeSpan.FromMilliseconds (750), () =>
						{
							App.Services.NotificationManager.Send<GMNotification> (new GMNotification (), "CheckIn");
						}, true);
				}
			}
		}

		private static IDictionary<string, object> LastPayload;
		private static string LastStringPayload;
	}
}
