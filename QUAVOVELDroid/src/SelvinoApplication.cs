/*
 * On startup, registers an activity lifecycle listener and gives GMPlatformHelperDroid two
 * delegates: one that returns the current activity, and one that starts Parse on demand. Parse
 * starts only after a host reachability check that is given up to 7.5 seconds. It is then
 * initialized under a lock, which also subscribes the push handler. Pushes that arrive while
 * GMAppStatusCheckService reports it is not running become system notifications. Their alert text
 * is either a plain string or a localization key with arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Runtime;


using Parse;
using QUAVOVEL.Utils;
using Android.Views;
using Android.Content;
using Android.Widget;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Droid.GCM;
using System.Threading.Tasks;

namespace QUAVOVEL.Droid
{
    [Application(Name = "quavovel.Droid.SelvinoApplication", Debuggable = false)]
    public class SelvinoApplication : Application
    {
        GMActivityLifecycleCallbacks ActivityCallbacksListener;

        readonly object parseInitLock = new object();

        public SelvinoApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        /// <summary>
        /// Returns null until OnCreate has assigned the listener, so callers of the provider
        /// delegate must handle a missing activity.
        /// </summary>
        Activity GetCurrentActivity()
        {
            return (ActivityCallbacksListener != null) ? ActivityCallbacksListener.CurrentActivity : null;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            ActivityCallbacksListener = new GMActivityLifecycleCallbacks();
            RegisterActivityLifecycleCallbacks(ActivityCallbacksListener);

            // Both delegates are assigned before ParseInit runs, so the helper can call them as
            // soon as initialization begins.
            GMPlatformHelperDroid.CurrentActivityProvider = GetCurrentActivity;

            GMPlatformHelperDroid.ParseInitializationCheck = ParseInitCheck;

            ParseInit();
        }

#region Parse

        /// <summary>
        /// The outcome of this first attempt is discarded. A failed attempt leaves ParseInitialized
        /// false, so the next ParseInitCheck call tries again.
        /// </summary>
        async void ParseInit()
        {
            ParseInitialized = false;
            await TryInitializeParse();
        }

        /// <summary>
        /// Returns true at once after a successful initialization. Otherwise each call makes a new
        /// reachability attempt, which can take up to 7500 ms.
        /// </summary>
        async Task<bool> ParseInitCheck()
        {
            if (!ParseInitialized)
                return await TryInitializeParse();
            return true;
        }

        public bool ParseInitialized
        {
            get;
            private set;
        }

        public async Task<bool> TryInitializeParse()
        {
            var reachabilityTask = Task.Run(() => GMPlatformHelperDroid.IsHostReachable("https://parse.com"));
            
            // WhenAny returns whichever task finishes first. If the delay wins, the reachability
            // task keeps running, but its result is never read.
            var completed = await Task.WhenAny(reachabilityTask, Task.Delay(7500));

            if(completed != reachabilityTask)
            {
                return false;
            }

            if (!reachabilityTask.Result)
            {
                return false;
            }

            // The lock and the inner check make concurrent callers that both passed reachability
            // initialize the client and attach ParseHandler only once. A second attach would raise
            // every notification twice.
            lock (parseInitLock)
            {
                if (!ParseInitialized)
                {
                    ParseClient.Initialize("YOUR_PARSE_APP_ID", "YOUR_PARSE_DOTNET_KEY");
                    ParsePush.ParsePushNotificationReceived += ParseHandler;

                    ParseInitialized = true;
                }
            }
            return true;
        }

        void ParseHandler(object sender,  ParsePushNotificationEventArgs args)
        {
            //Do not present notifications if the app is open and foreground
            if (!GMAppStatusCheckService.IsRunning)
            {
                GMLog.Log("{0}", "App was proper closed, trying to present a system notification");

                // Copies the payload into a dictionary, the form that
                // ParseUtils.ExtractValueFromServiceResult is given here.
                var mappedArgs = args.Payload.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                string alert = null;
                ParseUtils.ExtractValueFromServiceResult(mappedArgs, "alert", a =>
                {
                    if (a is IDictionary<string, object>)
                    {
                        GMLog.CP("alert is a dictionary");
                        var dict = (a as IDictionary<string, object>).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                        string key = null;
                        string[] fmt = null;
                        // A non-string loc-key becomes null through the as cast. If loc-key or a
                        // sequence loc-args is missing, alert stays null.
                        if (dict.ContainsKey("loc-key"))
                        {
                            key = dict["loc-key"] as string;
                        }
                        if (dict.ContainsKey("loc-args"))
                        {
                            var arr = dict["loc-args"];
                            if (arr is IEnumerable<object>)
                            {
                                fmt = (arr as IEnumerable<object>).Select(f => f.ToString()).ToArray();
                            }
                        }
                        if (key != null && fmt != null)
                        {
                            GMLog.CP("localization possible");
                            alert = GMPlatformHelperDroid.LocalizeString(key, fmt);
                        }
                    }
                    else if (a is string)
                    {
                        GMLog.CP("alert is a string");
                        alert = a.ToString();
                    }
                });

                // Alert is null when the value is neither a dictionary nor a string, or when
                // localization lacked a key or arguments; in those cases no notification is
                // posted.
                if (alert != null)
                {
                    GMLog.CP("alert localized");
                    GMLog.Log("alert: {0}", alert);
                    PushHelper.BuildAndSendSystemNotification(alert, null);
                }
            }
        }

#endregion
    }

}
