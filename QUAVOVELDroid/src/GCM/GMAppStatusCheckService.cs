/*
 * Android service whose only job is to report through a static flag whether it is running. The
 * start callbacks set IsRunning. Destruction, or removal of the app's task, clears it. Each
 * lifecycle callback is logged before it hands off to the base Service.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace QUAVOVEL.Droid.GCM
{
  /// <summary>
  /// Exported=false keeps other apps from starting this service.
  /// </summary>
  [Service(Enabled=true, Exported=false)]
  public class GMAppStatusCheckService : Service
  {
    /// <summary>
    /// The flag is static, so code can read it without a service instance. The private setter means
    /// only these callbacks change it.
    /// </summary>
    public static bool IsRunning { get; private set; }

    public override Android.OS.IBinder OnBind (Intent intent)
    {
      // Returning null means no client can bind, so the service runs only in started mode.
      return null;
    }

    public override void OnCreate ()
    {
      GMLog.LogMethod (GetType (), "OnCreate");
      base.OnCreate ();
    }

    public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
    {
      GMLog.LogMethod (GetType (), "OnStartCommand");
      IsRunning = true;
      return base.OnStartCommand (intent, flags, startId);
    }

    public override void OnStart (Intent intent, int startId)
    {
      GMLog.LogMethod (GetType (), "OnStart");
      IsRunning = true;
      base.OnStart (intent, startId);
    }

    public override void OnDestroy ()
    {
      GMLog.LogMethod (GetType (), "OnDestroy");
      IsRunning = false;
      base.OnDestroy ();
    }

    public override void OnTaskRemoved (Intent rootIntent)
    {
      GMLog.LogMethod (GetType (), "OnTaskRemoved");
      IsRunning = false;
      base.OnTaskRemoved (rootIntent);
      // After the task is swiped away the service stops itself, and the flag stays cleared.
      StopSelf ();
    }
  }
}
