/*
 * GCM service that registers the device for push messages and keeps the current user's push token
 * in step with the registration state. RegisterForMessages checks the device and the manifest,
 * then asks GCM to register, all on the foreground thread. The GcmServiceBase callbacks then
 * report the registration ID, unregistration and errors. The token is stored on the app's current
 * user, and unregistration clears it. BuildAndSendNotification posts a system notification that
 * reopens MainActivity.
 */
using System;

using Gcm;
using Gcm.Client;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

using QUAVOVEL.Core.Control;
using QUAVOVEL.Notifications;

using Newtonsoft.Json;

namespace QUAVOVEL.Droid.GCM
{
  public class GMPushIntentService : GcmServiceBase
  {
    static bool ShouldRegisterForMessages = true;
    static bool AskedForRegistration = false;

    public static string SenderID = "YOUR_GCM_SENDER_ID";

    public static Android.Content.Context ContextForService;

    /// <summary>
    /// The base class reads SenderID when the service is constructed, so any change to SenderID has
    /// to happen before that.
    /// </summary>
    public GMPushIntentService () : base (SenderID)
    {
    }

    public static void ResetRegistration ()
    {
      ShouldRegisterForMessages = true;
    }

    public static void RegisterForMessages (Android.Content.Context context)
    {
      ThreadingControl.CallInForeground (delegate {

        GcmClient.CheckDevice (context);
        GcmClient.CheckManifest (context);

        GcmClient.Register (context, new string[] { SenderID });

      });
    }

    protected override void OnRegistered (Android.Content.Context context, string registrationId)
    {
      // A registration ID is acted on only when AskedForRegistration is set. Otherwise the
      // callback returns and the user's token is left as it was.
      if (!AskedForRegistration) {
        return;
      }

      HandleRegisteredWithID (registrationId);
    }

    protected override void OnUnRegistered (Android.Content.Context context, string registrationId)
    {
      HandleUnregistered ();
    }

    protected override bool OnRecoverableError (Android.Content.Context context, string errorId)
    {
      GMLog.Log ("GCM service, recoverable error occured: {0}", errorId);
      // The base result tells the GCM library whether to retry the operation.
      return base.OnRecoverableError (context, errorId);
    }

    protected override void OnError (Android.Content.Context context, string errorId)
    {
      GMLog.Log ("GCM service error: {0}", errorId);
    }

    protected override void OnMessage (Android.Content.Context context, Android.Content.Intent intent)
    {
    }

    /// <summary>
    /// The intent opens MainActivity with SingleTop, so a running instance is reused rather than
    /// stacked. It carries isRemoteMessage=true plus any extras the optional callback adds.
    /// </summary>
    public static void BuildAndSendNotification (Context context, IntentService intentService, string message, Action<Intent> populateExtrasAction)
    {
      var intent = new Intent(context, typeof(MainActivity));
      intent.SetFlags (ActivityFlags.SingleTop);
      intent.PutExtra ("isRemoteMessage", true);
      if (populateExtrasAction != null) {
        populateExtrasAction (intent);
      }
      // Request code 0 with UpdateCurrent makes every notification share one PendingIntent, whose
      // extras are replaced by the latest call.
      PendingIntent pi = PendingIntent.GetActivity (context, 0, intent, PendingIntentFlags.UpdateCurrent);

      string appTitle = context.Resources.GetString (Resource.String.app_name);

      // The vibrate pattern {0, 500} means no delay, then 500 ms of vibration. The sound is the
      // raw sound_notification resource, addressed through an android.resource URI built from the
      // package name.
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
                      
      NotificationManager notificationManager = intentService.GetSystemService (Context.NotificationService) as NotificationManager;
      // The notification ID is fixed at 0, so each new notification replaces the previous one
      // instead of adding another.
      notificationManager.Notify (0, builder.Build ());
    }

    public static void HandleRegisteredWithID (string registrationID)
    {
      GMLog.Log ("Received Android push token: {0}", registrationID);

      QUAVOVEL.Core.App.CurrentUser.PushToken = registrationID;
    }

    public static void HandleUnregistered ()
    {
      // Any exception while clearing the token is logged and swallowed, so a failure never
      // propagates out of the unregister callback.
      try {
        QUAVOVEL.Core.App.CurrentUser.PushToken = null;
      }
      catch (Exception ex) {
        GMLog.Log ("Unable to unregister user from GCM: {0}", ex);
      }
    }
  }
}
