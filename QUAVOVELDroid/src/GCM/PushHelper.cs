/*
 * Turns an incoming push payload into something the user sees. It first resolves the alert text,
 * which is either a plain string or a localization key with arguments. It then drops a repeat of
 * the same text within 60 seconds. Finally it picks an output by message type and by whether the
 * Forms app is active: a toast, a native alert, a system notification, or an internal
 * GMNotification. Extras put on a system notification's intent are read later by
 * HandleNotificationFromIntentWithExtras when the user taps it. The de-duplication archive is
 * static state shared by all calls and reset by ClearArchive.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GCM = Gcm.Client.GcmClient;

using Android.App;
using Android.Net;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using Xamarin.Forms;

using QUAVOVEL.Utils;
using QUAVOVEL.Core;
using QUAVOVEL.UI;
using QUAVOVEL.Notifications;
using QUAVOVEL.Models;

using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Droid.GCM
{
  public static class PushHelper
  {
    /// <summary>
    /// Maps each accepted alert text to the time it was last accepted. Entries are replaced, never
    /// expired, so the map grows with the number of distinct texts until ClearArchive is called.
    /// </summary>
    private static Dictionary<string, DateTime> Archive = new Dictionary<string, DateTime> ();
    private static readonly TimeSpan MessageTimeFilter = TimeSpan.FromSeconds (60);

    public static void ClearArchive ()
    {
      if (Archive != null) {
        Archive.Clear ();
      }

      Archive = new Dictionary<string, DateTime> ();
    }

    public static void ProcessRemoteMessageWithExtras (Dictionary<string, object> data)
    {
      if (data == null) {
        return;
      }

      string locKey = null;
      string[] locArgs = null;
      string message = null;

      // First pass: an "alert" value that is a JSON object may carry loc-key and loc-args. A plain
      // string alert is taken as the message itself.
      ParseUtils.ExtractValueFromServiceResult (data, "alert", (a) => {
        if (a is JObject) {
          var dict = (IDictionary<string,JToken>)a;
          if (dict.ContainsKey ("loc-key")) {
            locKey = dict ["loc-key"].ToString (); 
          }
          // loc-args is used only when it is a JSON array, and each element is turned into a
          // string with ToString.
          if (dict.ContainsKey ("loc-args") && dict ["loc-args"] is JArray) {
            var locArr = (JArray)dict ["loc-args"]; 
            locArgs = locArr.Select (o => o.ToString ()).ToArray (); 
          }
        }

        else if (a is string) {
          message = a.ToString (); 
        }
      });

      // Fallback when the first pass did not yield both key and arguments: the top-level payload
      // keys are read, which can overwrite a key found above. message is also taken from the Alert
      // entry through ToString, whatever that entry's type.
      if (locKey == null || locArgs == null) {
        ParseUtils.ExtractValueFromServiceResult (data, GMRemoteNotifications.PayloadKeys.LocalizationKey, a => locKey = a.ToString ());
        ParseUtils.ExtractValueFromServiceResult (data, GMRemoteNotifications.PayloadKeys.LocalizationArguments, (a) => {
          if (a is JArray) {
            var array = (JArray)a;
            locArgs = array.Select (t => t.ToString ()).ToArray ();
          }
        });
        ParseUtils.ExtractValueFromServiceResult (data, GMRemoteNotifications.PayloadKeys.Alert, a => message = a.ToString ());
      }

      // Localization needs both key and arguments, and the localized text then replaces any plain
      // alert. For example, a key found with no arguments leaves message as the raw alert text, or
      // null.
      if (locKey != null && locArgs != null) {
        message = QUAVOVEL.Core.App.Services.PlatformHelper.GetNativeLocalizedAndFormattedString (locKey, locArgs);          
      }

      Dictionary<string, object> extrasDict = null;
      // Order data may sit nested under the Extras entry. When that entry is absent, the payload
      // itself is searched, so "o" and "r" can be top-level keys.
      ParseUtils.ExtractValueFromServiceResult (data, GMRemoteNotifications.PayloadKeys.Extras, a => extrasDict = (Dictionary<string, object>)a);
      if (extrasDict == null) {
        extrasDict = data;
      }

      string orderID = null;
      ParseUtils.ExtractValueFromServiceResult (extrasDict, "o", a => orderID = a.ToString ());

      GMLog.Log ("Push message alert: {0}", message);

      // A repeat of the same text less than 60 s after its stored time is dropped entirely;
      // otherwise the stored time is refreshed. Example: the text arrives at t=0 s and is stored,
      // arrives again at t=45 s and is dropped without re-stamping, then arrives at t=65 s and is
      // accepted (65 ≥ 60) and stamped 65.
      if (message != null) {
        
        if (Archive.ContainsKey (message)) {
          var storedDate = Archive [message];

          if ((DateTime.Now - storedDate) < MessageTimeFilter) {
            GMLog.Log ("{0}", "Received an existing message too soon, exiting");
            return;
          }

          Archive.Remove (message);
        }

        if (!Archive.ContainsKey (message)) {
          Archive.Add (message, DateTime.Now);  
        }

      }

      var app = Xamarin.Forms.Application.Current as App;
      // "Active" requires the current Forms Application to be this App type and to report
      // IsActive. With no such app, output goes to system notifications.
      bool isAppActive = app != null && app.IsActive;

      // Without an order ID, every message takes the generic toast-or-notification branch at the
      // end.
      if (orderID != null) {
        // The type and subtype are derived from locKey, which is still null when no localization
        // key was found.
        var typeInfo = GMRemoteNotifications.GetRemoteMessageTypeInfoForMessageKey (locKey);
        var type = typeInfo.Item1;
        var subType = typeInfo.Item2;

        if (type == GMRemoteNotifications.MessageType.CarStatus || type == GMRemoteNotifications.MessageType.CarStatusWithCarID) {
          if (isAppActive) {
            GMToastNotificator.ShowToastNotification (message);
          }
          else {
            // These extras let a later tap on the notification be routed by
            // HandleNotificationFromIntentWithExtras.
            BuildAndSendSystemNotification (message, intent => {
              intent.PutExtra ("o", orderID);
              intent.PutExtra ("RemoteMessageType", (int)type);
              intent.PutExtra ("RemoteMessageSubtype", subType);
            });
          }
        }
        else if (type == GMRemoteNotifications.MessageType.BookingReference) {

          string referenceID = null;
          ParseUtils.ExtractValueFromServiceResult (extrasDict, "r", a => referenceID = a.ToString ());

          if (isAppActive) {
            GMToastNotificator.ShowToastNotification (message);

            // The (orderID, referenceID) pair is sent as BookingRefReceived on the main thread.
            // referenceID stays null if the extras lack "r".
            Device.BeginInvokeOnMainThread (() => QUAVOVEL.Core.App.Services.NotificationManager.Send<GMNotification> (new GMNotification (new Tuple<string, string> (orderID, referenceID)), "BookingRefReceived"));
          }
          else {  
            // No extras are added here, so a tap on this notification triggers no routing in
            // HandleNotificationFromIntentWithExtras.
            BuildAndSendSystemNotification (message, _ => {});
          }

        }
        else if (type == GMRemoteNotifications.MessageType.OrderStatus || type == GMRemoteNotifications.MessageType.OrderStatusWithReferenceID) {
          // The subtype is reinterpreted as a PushOrderStatus and mapped to the app's own order
          // status.
          PushOrderStatus status = (PushOrderStatus)subType;
          GMOrderStatus orderStatus = GMPushService.GetOrderStatus (status);

          // Order statuses other than Canceled and Finished produce no output.
          if (orderStatus == GMOrderStatus.Canceled) {
            if (isAppActive) {
              // The alert and the OrderCanceled notification are dispatched together on the main
              // thread.
              Device.BeginInvokeOnMainThread (() => {
                QUAVOVEL.Core.App.Services.PlatformHelper.DisplayNativeAlert (string.Empty, message, LocalizationHelper.GetLocalizedString ("OK"));
                QUAVOVEL.Core.App.Services.NotificationManager.Send<GMNotification>(new GMNotification(orderID), "OrderCanceled");
              });
            }
            else {
              BuildAndSendSystemNotification (message, _ => {;});
            }
          }
          else if (orderStatus == GMOrderStatus.Finished) {
            if (isAppActive) {
              GMToastNotificator.ShowToastNotification (message);
            }
            else {
              // Finished orders carry the order ID and type, so tapping the notification leads to
              // ShowRating.
              BuildAndSendSystemNotification (message, intent => {
                intent.PutExtra ("o", orderID);
                intent.PutExtra ("RemoteMessageType", (int)type);
                intent.PutExtra ("RemoteMessageSubtype", subType);
              });
            }
          }

        }
        else if (type == GMRemoteNotifications.MessageType.Unknown) {
          // Unknown types get plain output with no extras. A type matched by none of these
          // branches shows nothing.
          if (isAppActive) {
            GMToastNotificator.ShowToastNotification (message);
          }
          else {
            BuildAndSendSystemNotification (message, null);
          }
        }
      }
      else {
        if (isAppActive) {
          GMToastNotificator.ShowToastNotification (message);
        }
        else {
          BuildAndSendSystemNotification (message, null);
        }
      }

    }

    /// <summary>
    /// Runs when the app is opened from a notification. It acts only when all three extras are
    /// present, as in the car-status and finished-order notifications built above.
    /// </summary>
    public static void HandleNotificationFromIntentWithExtras (Bundle extras)
    {
      var keys = extras.KeySet ().ToList ();

      if (keys.Contains ("RemoteMessageType") && keys.Contains ("RemoteMessageSubtype") && keys.Contains ("o")) {
        string orderID = extras.GetString ("o");
        int types = extras.GetInt ("RemoteMessageType");
        int subtype = extras.GetInt ("RemoteMessageSubtype");
        GMRemoteNotifications.MessageType type = (GMRemoteNotifications.MessageType)types;

        if (type == GMRemoteNotifications.MessageType.OrderStatusWithReferenceID || type == GMRemoteNotifications.MessageType.OrderStatus) {
          // Either order-status type opens the rating flow for that order on the main thread.
          Device.BeginInvokeOnMainThread (() => QUAVOVEL.Core.App.Services.NotificationManager.Send<GMNotification> (new GMNotification (orderID), "ShowRating"));
        }
        else if (type == GMRemoteNotifications.MessageType.CarStatus || type == GMRemoteNotifications.MessageType.CarStatusWithCarID) {
          // A car-status tap enters tracking mode only for subtype 2, while the app is running and
          // the current user is authorized. A failure while reading the login state is logged and
          // treated as logged out.
          if (subtype == 2 && App.IsAppRunning) {
            bool isLoggedIn = false;
            try {
              if (App.CurrentUser != null && App.CurrentUser.AuthorizationStatus == AuthorizationStatus.Authorized) {
                isLoggedIn = true;
              }
            }
            catch (Exception ex) {
              GMLog.Log ("Unable to check user login status: {0}", ex);
            }

            if (isLoggedIn) {
              Device.BeginInvokeOnMainThread (() => QUAVOVEL.Core.App.Services.NotificationManager.Send<GMNotification> (new GMNotification (), "EnterTrackingMode"));
            }
          }
        }

      }
    }

    /// <summary>
    /// Builds the same notification as GMPushIntentService.BuildAndSendNotification, but from the
    /// application context, so no service instance is needed. It returns early when there is no
    /// application context.
    /// </summary>
    public static void BuildAndSendSystemNotification (string message, Action<Intent> populateExtrasAction)
    {
      Context context = Android.App.Application.Context;
      if (context == null) {
        GMLog.CP ("context is null, exiting");
        return;
      }

      var intent = new Intent(context, typeof(MainActivity));
      intent.SetFlags (ActivityFlags.SingleTop);
      intent.PutExtra ("isRemoteMessage", true);
      if (populateExtrasAction != null) {
        populateExtrasAction (intent);
      }
      PendingIntent pi = PendingIntent.GetActivity (context, 0, intent, PendingIntentFlags.UpdateCurrent);

      string appTitle = context.Resources.GetString (Resource.String.app_name);

      Notification.Builder builder = new Notification.Builder (context)
                      .SetAutoCancel (true)
                      .SetContentTitle (appTitle)
                      .SetContentText (message)
                      .SetTicker (message)
                      .SetSmallIcon (Resource.Drawable.notificationsmall)
                      .SetContentIntent (pi)
                      .SetVibrate (new long[] { 0, 500 })
                      .SetSound (Android.Net.Uri.Parse ("android.resource://" + Android.App.Application.Context.PackageName + "/" + Resource.Raw.sound_notification))
                      .SetDefaults (NotificationDefaults.Vibrate);
                      
      NotificationManager notificationManager = context.GetSystemService (Context.NotificationService) as NotificationManager;
      // The fixed ID 0 makes each call replace the previous notification. The shared PendingIntent
      // (request code 0, UpdateCurrent) takes the latest extras.
      notificationManager.Notify (0, builder.Build ());

    }

  }
}
