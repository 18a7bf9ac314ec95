// Stand-in for Xamarin.Insights (crash reporting and user identification): kept on this device, written to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		public static void Initialize(string apiKey, Context appContext, bool blockOnStartupCrashReporting)
		{
		}

		public static void Identify(string uid, IDictionary<string, string> table)
		{
			Console.Error.WriteLine("[Insights] user {0}: {1}", uid, string.Join(", ", table.Select(kv => kv.Key + "=" + kv.Value)));
		}
	}
}
