/*
 * Runs check-ins against the user service, either once or repeatedly on a Xamarin.Forms device
 * timer, and caches the returned flexx routes. A check-in reads a position, awaits
 * GMUserService.CheckIn on a background task, then posts the badge update and the caller's success
 * or failure callback to the main thread. The timer reuses OneTimeCheckIn with the callbacks
 * stored by StartCheckInTimer. StopCheckInTimer clears those callbacks and sets a flag that the
 * next tick reads to end the timer. A generation counter ends ticks from a timer started before
 * the latest start, and IsCheckingIn keeps check-ins from overlapping.
 */
using System;
using System.Collections.Generic;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Models;
using QUAVOVEL.Notifications;
using QUAVOVEL.Services;
using QUAVOVEL.Storage;
using QUAVOVEL.Utils;
using System.Threading.Tasks;
using QUAVOVEL.Location;

namespace QUAVOVEL.Core.Services
{
    public class UserDataService
    {
        public static readonly TimeSpan DefaultTimerInterval = TimeSpan.FromSeconds(15f);


        /// <summary>
        /// Set by StopCheckInTimer and read on the next tick, which then returns false so
        /// Device.StartTimer stops repeating.
        /// </summary>
        private bool ShouldStopCheckInTimer = false;
        /// <summary>
        /// Incremented on each start; each timer captures its value, and a tick whose captured
        /// value no longer matches returns false.
        /// </summary>
        private int CheckInTimerGeneration = 0;
        public bool IsCheckInTimerRunning { get; private set; }

        public GMNearbyData CachedData { get; private set; }

        public List<GMUserAction> QueuedActions { get; private set; }

        /// <summary>
        /// True from the start of a check-in until its background task ends; calls made meanwhile
        /// return at once without queuing and without invoking their begin callback.
        /// </summary>
        bool IsCheckingIn;

        public List<GMFlexxRoute> CachedFlexxData { get; private set; }

        public bool HasCachedFlexxData
        {
            // False for both a null list and an empty one.
            get { return CachedFlexxData != null && CachedFlexxData.Count > 0; }
        }

        public UserDataService()
        {
            ShouldStopCheckInTimer = false;
            IsCheckInTimerRunning = false;
            IsCheckingIn = false;

            QueuedActions = new List<GMUserAction>();
        }

        /// <summary>
        /// Stored by StartCheckInTimer for every tick to pass on, and nulled by StopCheckInTimer.
        /// </summary>
        Action<GMNearbyData> ScheduledSuccessCallback;
        Action ScheduledFailureCallback;
        Action ScheduledBeginCallback;

        public void StartCheckInTimer(TimeSpan interval, Action<GMNearbyData> successCallback, Action failureCallback, Action beginCallback)
        {
            // A second start without a stop keeps the first timer and its callbacks; the new
            // arguments are ignored.
            if (IsCheckInTimerRunning)
            {
                GMLog.CP("Timer already running, exiting");
                return;
            }
            
            GMLog.LogMethod(GetType(), "StartCheckInTimer");

            ShouldStopCheckInTimer = false;

            ScheduledSuccessCallback = successCallback;
            ScheduledFailureCallback = failureCallback;
            ScheduledBeginCallback = beginCallback;

            var generation = ++CheckInTimerGeneration;
            // Device.StartTimer repeats while the callback returns true, and the && skips the
            // check-in for a stale timer. Example: start (generation 1), stop, start (generation
            // 2); the first timer's next tick sees 1 != 2 and ends, even though the stop flag was
            // reset to false.
            Xamarin.Forms.Device.StartTimer(interval, () => generation == CheckInTimerGeneration && CheckInTimerTriggered());

            IsCheckInTimerRunning = true;
        }

        public void StopCheckInTimer()
        {
            GMLog.LogMethod(GetType(), "StopCheckInTimer");

            ScheduledSuccessCallback = null;
            ScheduledFailureCallback = null;
            ScheduledBeginCallback = null;

            // The timer is not cancelled here; it ends at its next tick. A check-in already
            // running keeps the callbacks it was given and still calls them.
            ShouldStopCheckInTimer = true;
            IsCheckInTimerRunning = false;
        }

        /// <summary>
        /// When set, it supplies the position instead of App.CurrentUser.CurrentPosition; it is
        /// called on the background task.
        /// </summary>
        public Func<GMPosition> PositionProvider { get; set; }

        public void OneTimeCheckIn(Action<GMNearbyData> successCallback, Action beginCallback, Action failureCallback, bool useCurrentPosition = true)
        {
            if (IsCheckingIn)
            {
                GMLog.CP("already checking in, skipping");
                return;
            }

            if (beginCallback != null)
                Xamarin.Forms.Device.BeginInvokeOnMainThread(beginCallback);

            GMLog.LogMethod(GetType(), "OneTimeCheckIn");

            IsCheckingIn = true;
            Task.Run(async () =>
            {
                GMPosition position = null;
                // With useCurrentPosition false, the service receives a null position; timer ticks
                // use the default true.
                if (useCurrentPosition)
                {
                    if (PositionProvider != null)
                        position = PositionProvider();
                    else
                        position = App.CurrentUser.CurrentPosition;
                }
                var result = await PerformCheckIn(position);

                if (result != null)
                {
                    // The cache is filled only while it is empty. Once filled, a null or empty
                    // FlexxRoutes clears it, and a non-empty result leaves the earlier routes in
                    // place. Example: with 3 routes cached, a result with 5 keeps the 3, and a
                    // result with 0 clears them.
                    if (!HasCachedFlexxData)
                        CachedFlexxData = result.FlexxRoutes;
                    else if (result.FlexxRoutes == null || result.FlexxRoutes.Count == 0) // returning null or empty list means reset flexx data
                        CachedFlexxData = null;

                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        // The badge number is the count of user actions in the result.
                        App.Services.PlatformHelper.SetAppBadgeNumber(result.UserActions.Count);

                        if (successCallback != null)
                            successCallback(result);
                    });
                }
                else if (failureCallback != null)
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(failureCallback);

                // Cleared on the background task right after posting, so the posted callbacks may
                // run before or after the flag drops.
                IsCheckingIn = false;
            });

        }

        /// <summary>
        /// Runs on each tick. It starts a check-in unless a stop was requested; after a stop it
        /// marks the timer as not running. The return value tells the timer whether to repeat.
        /// </summary>
        bool CheckInTimerTriggered()
        {
            if (!ShouldStopCheckInTimer)
                OneTimeCheckIn(ScheduledSuccessCallback, ScheduledBeginCallback, ScheduledFailureCallback);
            else
                IsCheckInTimerRunning = false;

            return (!ShouldStopCheckInTimer);
        }
            
        /// <summary>
        /// Any exception is reported and logged, and null is returned, which OneTimeCheckIn treats
        /// as failure.
        /// </summary>
        async Task<GMNearbyData> PerformCheckIn(GMPosition position)
        {
            GMNearbyData result = null;
            try
            {
                var service = new GMUserService();
                result = await service.CheckIn(position);
            }
            catch (Exception ex)
            {
                InsightsHelper.ReportException(ex);
                ErrorHelper.LogError("Check in error", "Unable to check in at position {0}: {1}", position != null ? position.ToString() : "(null)", ex);               
            }

            return result;
        }
    }
}
