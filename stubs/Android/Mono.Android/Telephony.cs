// Stand-in for Mono.Android (Android.Telephony): Android is a device; not available here.
// The SIM's country and number are settings: ANDROID_SIM_COUNTRY (e.g. "dk") and ANDROID_PHONE_NUMBER.
using System;
using Android.Content;

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		TelephonyManager () { }

		public static TelephonyManager FromContext (Context context) => new TelephonyManager ();

		public string SimCountryIso => (Environment.GetEnvironmentVariable ("ANDROID_SIM_COUNTRY") ?? "").ToLowerInvariant ();

		/// <summary>The phone is on its home network.</summary>
		public string NetworkCountryIso => SimCountryIso;

		public string Line1Number => Environment.GetEnvironmentVariable ("ANDROID_PHONE_NUMBER");
	}
}
