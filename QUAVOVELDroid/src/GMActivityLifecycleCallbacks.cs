/*
 * Tracks the activity that is currently started. OnActivityStarted records it, and
 * OnActivityStopped or OnActivityDestroyed set it back to null, so CurrentActivity is null after a
 * stop or destroy event. The other callbacks do nothing.
 */
namespace QUAVOVEL.Droid
{
	using System;
	using Android.App;
	using Android.OS;

	class GMActivityLifecycleCallbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
	{
		public Activity CurrentActivity { get; private set; }

		public void OnActivityCreated (Activity activity, Bundle savedInstanceState)
		{
		}

		public void OnActivityDestroyed (Activity activity)
		{
			CurrentActivity = null;
		}

		public void OnActivityPaused (Activity activity)
		{
		}

		public void OnActivityResumed (Activity activity)
		{
		}

		public void OnActivitySaveInstanceState (Activity activity, Bundle outState)
		{
		}

		public void OnActivityStarted (Activity activity)
		{
			CurrentActivity = activity;
		}

		public void OnActivityStopped (Activity activity)
		{
			CurrentActivity = null;
		}
	}
}
