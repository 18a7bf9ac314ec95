/*
 * Holds static slots for a Google Analytics instance and tracker, with instance methods for
 * initializing from a context and tracking pages and URLs.
 */
using System;
using Xamarin.Forms;

using Android.Content;
using Android.Gms.Analytics;

using QUAVOVEL.Droid.Renderers;

namespace QUAVOVEL.Droid.Helpers
{
	public class GAService
	{
		public static GoogleAnalytics GAInstance;
		public static Tracker GATracker;

		public void Initialize (Context appContext)
		{
		}


		public void TrackPage (string pageName)
        {
		}


		public void TrackURL (Uri url)
        {
		}
			
	}
}
