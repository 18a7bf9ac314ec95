/*
 * Gives the shared Xamarin.Forms code an Android implementation of its platform helper, registered
 * through the Dependency attribute below so callers resolve it by interface. It answers device,
 * screen and locale queries, detects the user's country, shows alerts, toasts and system
 * notifications, and checks connectivity. It also manages Parse push registration:
 * RegisterForPushNotifications must succeed before UnregisterPushNotifications has work to do.
 * Both use the static IsSubscribedToParse flag and the instance ParseHandlerRegistered flag.
 * Several values (package info, display metrics, density) are read once, cached in static fields
 * and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Common;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;
using Parse;
using QUAVOVEL.Core;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Droid.GCM;
using QUAVOVEL.Droid.Helpers;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Notifications;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;
using Point = Android.Graphics.Point;
using Size = Xamarin.Forms.Size;
using View = Android.Views.View;

[assembly: Xamarin.Forms.Dependency(typeof(QUAVOVEL.Droid.Dependencies.GMPlatformHelperDroid))]

namespace QUAVOVEL.Droid.Dependencies {
	/// <summary>
	/// Many interface members are empty or return fixed values here. The working members read the
	/// process-wide Android application context or Forms.Context, so they need the Android app to
	/// be initialized before they are called.
	/// </summary>
	public class GMPlatformHelperDroid : IGMPlatformHelper {
		/// <summary>
		/// Backing field for AnalyticsService; it stays null until the property is first read.
		/// </summary>
		private GAService analyticsService;
		private static PackageInfo packageInfo;
		/// <summary>
		/// Created only when DetectCarrierCountry needs a GPS fix, and set back to null after each
		/// attempt, so every GPS lookup starts with a new instance.
		/// </summary>
		static GeolocatorDroid Geolocator;
		/// <summary>
		/// Cached by CurrentMetrics on the first read that finds a window manager; Density reads
		/// from it.
		/// </summary>
		private static DisplayMetrics metrics;
		/// <summary>
		/// Zero means the density has not been read yet; Density fills it from CurrentMetrics.
		/// </summary>
		private static float density;

		/// <summary>
		/// Builds the service and initializes it with the application context on first access, then
		/// returns the same instance for the life of this helper.
		/// </summary>
		private GAService AnalyticsService {
			get {
				if (analyticsService == null) {
					analyticsService = new GAService ();
					analyticsService.Initialize (Forms.Context.ApplicationContext);
				}
				return analyticsService;
			}
		}

		/// <summary>
		/// Guards the ParsePush event subscription so ParseNotificationHandler is attached at most
		/// once per helper instance, and detached only if it was attached.
		/// </summary>
		bool ParseHandlerRegistered;

		#region Globals

		/// <summary>
		/// Set by the host so DisplayNativeAlertInternal has an activity to build a dialog on when
		/// the given context is missing, finishing or destroyed.
		/// </summary>
		public static Func<Android.App.Activity> CurrentActivityProvider { get; set; }

		/// <summary>
		/// Queries the package manager for this app's own package with no extra flags, then caches
		/// the result statically; GetUserAgent and GetAppVersion both read it.
		/// </summary>
		public static PackageInfo PackageInfo {
			get {
				if (packageInfo == null) {
					packageInfo = global::Android.App.Application.Context.PackageManager.GetPackageInfo (global::Android.App.Application.Context.PackageName, 0);
				}
				return packageInfo;
			}
		}

		public double GetTopScreenMargin ()
		{
			return 0;
		}

		public Size GetSizeOfText (string text, double fontSize, double widthConstraint)
		{
			return Size.Zero;
		}

		/// <summary>
		/// Steps down from maxFont one unit at a time until a single line of the text fits the
		/// container; never returns less than minFont.
		/// </summary>
		public float FontSizeThatFits (Size containerSize, string text, float minFont, float maxFont)
		{
			// The paint only measures width; the height check below compares the font size itself
			// against the container height in the same units.
			var paint = new Paint ();
			// The loop stops before reaching minFont. With maxFont 20 and minFont 12 it tries 20
			// down to 13, and if none fits it falls through to return 12.
			for (var size = maxFont; size > minFont; size -= 1) {
				paint.TextSize = size;
				if (size <= containerSize.Height && paint.MeasureText (text) <= containerSize.Width) {
					return size;
				}
			}
			return minFont;
		}
		#endregion

		/// <summary>
		/// Returns the width in raw pixels of the default display, not in density-independent
		/// units; GetScreenHeight reads the same size for the height.
		/// </summary>
		public double GetScreenWidth ()
		{
			Point pointSize = new Point ();
			var windowService = Android.App.Application.Context.GetSystemService (Android.Content.Context.WindowService);
			var display = windowService.JavaCast<IWindowManager> ().DefaultDisplay;
			display.GetSize (pointSize);
			return pointSize.X;
		}

		/// <summary>
		/// Location.DistanceTo returns metres between the two coordinates; the "from" and "to"
		/// provider strings are only labels on the temporary Location objects.
		/// </summary>
		public double GetDistance (GMPosition from, GMPosition to)
		{
			var fromLoc = new Android.Locations.Location ("from");
			fromLoc.Latitude = from.Latitude;
			fromLoc.Longitude = from.Longitude;
			var toLoc = new Android.Locations.Location ("to");
			toLoc.Latitude = to.Latitude;
			toLoc.Longitude = to.Longitude;
			return fromLoc.DistanceTo (toLoc);
		}

		/// <summary>
		/// Builds "Android &lt;release&gt;; &lt;manufacturer&gt; &lt;model&gt;; &lt;product&gt;,
		/// &lt;hardware&gt;; &lt;package&gt; (&lt;version name&gt;)" from Build fields and the
		/// cached package info.
		/// </summary>
		public string GetUserAgent ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.AppendFormat ("Android {0}", Build.VERSION.Release);
			sb.AppendFormat ("; {0} {1}; {2}, {3}", Build.Manufacturer, Build.Model, Build.Product, Build.Hardware);

			PackageInfo pinfo = PackageInfo;
			return string.Format ("{0}; {1} ({2})", sb.ToString (), pinfo.PackageName, pinfo.VersionName);
		}

		public void ShowBusyIndicator ()
		{
		}

		public void HideBusyIndicator ()
		{
		}

		public void PrintThreadInfo ()
		{
			var thread = Thread.CurrentThread;
			GMLog.Log ("[Thread info] {0}: {1}, background: {2}, pool thread: {3}", thread.ManagedThreadId, thread.Name, thread.IsBackground, thread.IsThreadPoolThread);
		}

		/// <summary>
		/// Tries sources in order and stops at the first non-empty one: SIM country, network
		/// country, a GPS fix reverse-geocoded to a country code (skipped when skipGPS is true),
		/// then the default Java locale's country. Telephony and GPS failures are logged and
		/// reported, and the method moves on to the next source.
		/// </summary>
		private async Task<string> DetectCarrierCountry (bool skipGPS)
		{
			TelephonyManager manager = TelephonyManager.FromContext (global::Android.App.Application.Context);
			string retVal = null;
			if (manager != null) {
				try {
					retVal = manager.SimCountryIso;
					if (string.IsNullOrEmpty (retVal)) {
						retVal = manager.NetworkCountryIso;
					}
				} catch (Exception ex) {
					GMLog.Log ("Unable to detect country using telephony manager: {0}", ex);
					InsightsHelper.ReportException (ex);
				}
			}

			if (string.IsNullOrEmpty (retVal) && !skipGPS) {
				if (Geolocator == null) {
					Geolocator = new GeolocatorDroid ();
				}
				try {
					// Waits up to 15000 ms for a position; a null position leaves retVal empty, so
					// the locale fallback below applies.
					var pos = await Geolocator.GetPositionAsync (15000, CancellationToken.None);
					if (pos != null) {
						Geocoder geocoder = new Geocoder (Android.App.Application.Context);
						// Only the first geocoder result is asked for and used.
						var addresses = await geocoder.GetFromLocationAsync (pos.Latitude, pos.Longitude, maxResults: 1);
						if (addresses != null && addresses.Count > 0) {
							var address = addresses.FirstOrDefault ();
							if (address != null) {
								retVal = address.CountryCode;
							}
						}
					}
				} catch (Exception ex) {
					GMLog.Log ("Unable to detect country using GPS: {0}", ex);
					InsightsHelper.ReportException (ex);
				}
				Geolocator = null;
			}

			if (string.IsNullOrEmpty (retVal)) {
				var locale = Java.Util.Locale.Default;
				retVal = locale.Country;
			}

			// Results are upper-cased, so "us" from the SIM becomes "US"; if every source was
			// empty the literal "NO" is returned.
			return (!string.IsNullOrEmpty (retVal)) ? retVal.ToUpper () : "NO";
		}

		/// <summary>
		/// Returns the line number the telephony manager reports; null when no telephony manager
		/// exists or reading it throws (the exception is logged and reported).
		/// </summary>
		public string GetPhoneNumber ()
		{
			TelephonyManager telephonyManager = TelephonyManager.FromContext (global::Android.App.Application.Context);
			if (telephonyManager != null) {
				try {
					return telephonyManager.Line1Number;
				} catch (Exception ex) {
					GMLog.Log ("Unable to detect the phone number: {0}", ex);
					InsightsHelper.ReportException (ex);
				}
			}
			return null;
		}

		public string GetOSVersion ()
		{
			return Build.VERSION.Release;
		}

		/// <summary>
		/// Splits the integer version code into two-digit groups joined by dots. For example, code
		/// 10203 becomes "010203" after padding, then the groups "01", "02" and "03", giving
		/// "1.2.3".
		/// </summary>
		public string GetAppVersion ()
		{
			// convert the version code to a string
			string asString = PackageInfo.VersionCode.ToString ();

			// add a leading 0 if the length isn't even
			if (asString.Length % 2 == 1) {
				asString = "0" + asString;
			}

			StringBuilder retVal = new StringBuilder ();
			for (int i = 0; i < asString.Length; i += 2) {
				if (retVal.Length > 0)
					retVal.Append (".");
				// Parsing each pair as a number drops leading zeros, so "05" is written as "5".
				byte code = byte.Parse (asString.Substring (i, 2));
				retVal.Append (code.ToString ());
			}

			return retVal.ToString ();
		}

		/// <summary>
		/// Opens the dialer with the number filled in rather than placing the call, so no call
		/// starts without the user; displayName is not used.
		/// </summary>
		public void CallCompany (string phoneNumber, string displayName)
		{
			string uri = string.Format ("tel:{0}", phoneNumber);
			Intent intent = new Intent (Intent.ActionDial);
			intent.SetData (Android.Net.Uri.Parse (uri));
			Forms.Context.StartActivity (intent);
		}


		public void NativeLog (string format, params object[] args)
		{
		}

		/// <summary>
		/// Reads the default display metrics through Forms.Context on first access and caches them;
		/// if no window manager is available it returns null and tries again on the next read.
		/// </summary>
		public static DisplayMetrics CurrentMetrics {
			get {
				if (metrics == null) {
					var windowManager = Forms.Context.GetSystemService (Context.WindowService).JavaCast<IWindowManager> ();
					if (windowManager != null) {
						metrics = new DisplayMetrics ();
						windowManager.DefaultDisplay.GetMetrics (metrics);
					}
				}

				return metrics;
			}
		}

		/// <summary>
		/// Caches the density once a non-null metrics object gives a value; until then it returns
		/// 0, which GetDpFromPixels and PointsToPixels treat as "no scaling".
		/// </summary>
		public static float Density {
			get {
				if (density == 0 && CurrentMetrics != null) {
					density = CurrentMetrics.Density;
				}
				return density;
			}
		}

		/// <summary>
		/// Compares the raw screen coordinates of the touch with the view's on-screen rectangle.
		/// With tolerance 0 it needs an inclusive hit inside the bounds; otherwise it accepts
		/// touches whose straight-line distance to the nearest point of the rectangle is at most
		/// the tolerance.
		/// </summary>
		public static bool HitTest (MotionEvent e, View view, float tolerance)
		{
			float eventX = e.RawX;
			float eventY = e.RawY;

			// get the view location
			var loc = new int[2];
			view.GetLocationOnScreen (loc);
			int x1 = loc [0];
			int y1 = loc [1];

			// determine if the hit test is within the bounds of the view, with tolerance
			if (tolerance == 0) {
				// don't have to do the math unless we need to
				if (eventX >= x1 && eventX <= x1 + view.Width && eventY >= y1 && eventY <= y1 + view.Height) {
					return true;
				}
			} else {
				// for tolerance, find the closest point to the event within the rectangle and compare that with the distance
				Point closest = ClosestToRect (new global::Android.Graphics.Rect (x1, y1, x1 + view.Width, y1 + view.Height), new Point ((int)eventX, (int)eventY));

				double dx2 = Math.Pow ((closest.X - eventX), 2);
				double dy2 = Math.Pow ((closest.Y - eventY), 2);
				return (Math.Sqrt (dx2 + dy2) <= tolerance);

			}
			return false;
		}

		/// <summary>
		/// Clamps the point into the rectangle one axis at a time: beyond the right or bottom edge
		/// it snaps to that edge; before the left or top edge it keeps the left or top value; in
		/// between it keeps the point's own coordinate.
		/// </summary>
		private static Point ClosestToRect(Android.Graphics.Rect rect, Point point) {
			Point retVal = new Point (rect.Left, rect.Top);
			if (rect.Left + rect.Width () < point.X) {
				retVal.X += rect.Width ();
			} else if (point.X > rect.Left) {
				retVal.X = point.X;
			}

			if (rect.Top + rect.Height () < point.Y) {
				retVal.Y += rect.Height ();
			} else if (point.Y > rect.Top) {
				retVal.Y = point.Y;
			}

			return retVal;
		}
			
		/// <summary>
		/// Divides by display density, for example 300 px at density 2.0 gives 150 dp; without a
		/// known density the input is returned unchanged.
		/// </summary>
		public float GetDpFromPixels (float pixels)
		{
			if (Density > 0) {
				return pixels / Density;
			}
			return pixels;
		}

		/// <summary>
		/// Inverse of GetDpFromPixels: multiplies by density, so 150 points at density 2.0 gives
		/// 300 pixels.
		/// </summary>
		public double PointsToPixels (double points)
		{
			if (Density > 0) {
				return points * Density;
			}
			return points;
		}

		/// <summary>
		/// Looks up a string resource by name in this package and passes it through string.Format
		/// with args; returns null when there is no application context or no resource with that
		/// name (id 0).
		/// </summary>
		public static string LocalizeString (string key, string[] args)
		{
			var context = global::Android.App.Application.Context;
			if (context != null) {
				int id = context.Resources.GetIdentifier (key, "string", context.PackageName);

				if (id != 0) {
					return string.Format (context.Resources.GetString (id), args);
				}
			}
			return null;
		}

		/// <summary>
		/// Same lookup as LocalizeString, but through Forms.Context resources and with no
		/// formatting of placeholders.
		/// </summary>
		public string GetNativeLocalizedString (string key)
		{
			int id = Forms.Context.Resources.GetIdentifier (key, "string", global::Android.App.Application.Context.PackageName);
			if (id != 0) {
				return Forms.Context.Resources.GetString (id);
			}

			return null;
		}

		public string GetNativeLocalizedAndFormattedString (string key, string[] args)
		{
			return LocalizeString (key, args);
		}

		/// <summary>
		/// Returns the latitude and longitude extent of the bounds as a LatLng. When the east
		/// longitude is numerically smaller than the west one, 360 is added, so west 170 and east
		/// -170 give -340 + 360 = 20 degrees.
		/// </summary>
		public static LatLng SpanForBounds (LatLngBounds bounds)
		{
			LatLng retVal = new LatLng (0, 0);
			LatLng lowerLeft = bounds.Northeast;
			LatLng upperRight = bounds.Southwest;
			var top = lowerLeft.Latitude;
			var right = lowerLeft.Longitude;
			var bottom = upperRight.Latitude;
			var left = upperRight.Longitude;

			retVal.Latitude = top - bottom;
			retVal.Longitude = (right - left);
			if (retVal.Longitude < 0) {
				retVal.Longitude += 360;
			}

			return retVal;
		}

		public double GetScreenHeight ()
		{
			Point pointSize = new Point ();
			var windowService = global::Android.App.Application.Context.GetSystemService (Android.Content.Context.WindowService);
			var display = windowService.JavaCast<IWindowManager> ().DefaultDisplay;
			display.GetSize (pointSize);
			return pointSize.Y;
		}

		/// <summary>
		/// Returns true only when there is an active connected network and an HTTP connection to
		/// the given URL answers with status 200. Any other status returns false; a malformed URL
		/// or connection error is logged, reported and also returns false.
		/// </summary>
		public static bool IsHostReachable (string host)
		{
			if (string.IsNullOrEmpty (host)) {
				return false;
			}

			ConnectivityManager connectivityManager = global::Android.App.Application.Context.GetSystemService (Context.ConnectivityService) as ConnectivityManager;
			if (connectivityManager == null) {
				return false;
			}

			var networkInfo = connectivityManager.ActiveNetworkInfo;

			if (networkInfo != null && networkInfo.IsConnected) {
				try {
					var url = new Java.Net.URL (host);
					Java.Net.HttpURLConnection urlc = (Java.Net.HttpURLConnection)url.OpenConnection ();
					// The connect attempt gives up after 7500 ms.
					urlc.ConnectTimeout = 7500;
					urlc.Connect ();
					if (urlc.ResponseCode == Java.Net.HttpStatus.Ok) {
						GMLog.Log ("Host {0} is reachable", host);
						return true;
					} else {
						GMLog.Log ("Host {0} returned status {1}", host, urlc.ResponseCode);
						return false;
					}
				} catch (Exception e) {
					GMLog.Log ("Unable to check reachability: {0}", e);
					Utilities.AddDiagnosticData (e, "Unable to check reachability");
					InsightsHelper.ReportException (e);
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the given context only if it is an Activity that is neither finishing nor
		/// destroyed, and otherwise asks CurrentActivityProvider. If yes is null, a single positive
		/// button labelled with no is shown and reports false. If showing the dialog throws, the
		/// title is shown as a toast instead, with the message only for single-button alerts.
		/// </summary>
		private void DisplayNativeAlertInternal (string title, string message, string yes, string no, Action<bool> callback, Context context)
		{
			try {
				Context useContext = null;
				if (context != null && context is Activity) {
					var ctx = (Activity)context;
					if (!ctx.IsFinishing && !ctx.IsDestroyed) {
						useContext = context;
					}
				}

				// fall back to a provider if we have to
				if (useContext == null && CurrentActivityProvider != null) {
					useContext = CurrentActivityProvider ();
				}

				var alert = new AlertDialog.Builder (useContext).SetTitle (title).SetMessage (message);
				if (yes != null) {
					alert = alert.SetPositiveButton (yes, (o, args) => {
						if (callback != null) {
							callback (true);
						}
					});
					alert = alert.SetNegativeButton (no, (o, args) => {
						if (callback != null) {
							callback (false);
						}
					});
				} else {
					alert = alert.SetPositiveButton (no, (o, args) => {
						if (callback != null) {
							callback (false);
						}
					});
				}
				alert.Show ();

			} catch (Exception e) {
				GMLog.Log ("Unable to display alert: {0}", e);
				InsightsHelper.ReportException (e, submitCrashReport: false);
				DisplayNativeToast (title, TimeSpan.FromSeconds (5), no == null ? message : null, null);
			}
		}

		/// <summary>
		/// Queues the dialog on the main thread and returns a completed task at once, so awaiting
		/// it does not wait for the user to dismiss the alert.
		/// </summary>
		public Task DisplayNativeAlert (string title, string message, string buttonLabel)
		{
			Device.BeginInvokeOnMainThread (() => {
				DisplayNativeAlertInternal (title, message, buttonLabel, null, null, global::Xamarin.Forms.Forms.Context);
			});
			return Task.FromResult (0);
		}

		/// <summary>
		/// Like DisplayNativeAlert but with two buttons: callback receives true for yes and false
		/// for no, after the queued dialog is dismissed.
		/// </summary>
		public Task DisplayNativeAlertWithFeedback (string title, string message, string yes, string no, Action<bool> callback)
		{
			Device.BeginInvokeOnMainThread (() => {
				DisplayNativeAlertInternal (title, message, yes, no, callback, Forms.Context);
			});
			return Task.FromResult (0);
		}

		/// <summary>
		/// Passes yes as null so only one button appears, and calls callback whatever the reported
		/// result.
		/// </summary>
		public Task DisplayNativeAlertWithCallback (string title, string message, string buttonLabel, Action callback)
		{
			return DisplayNativeAlertWithFeedback (title, message, null, buttonLabel, (_) => {
				if (callback != null) {
					callback ();
				}
			});
		}

		public Task<string> DetectCountry (bool skipGPS = false)
		{
			return DetectCarrierCountry (skipGPS);
		}

		/// <summary>
		/// Maps an ISO code to a lower-case file name, so "US" gives "flag_us.png"; a null or empty
		/// code gives "flag_unknown.png".
		/// </summary>
		public string GetFlagFileNameForCountry (string isoCode)
		{
			if (string.IsNullOrEmpty (isoCode)) {
				isoCode = "unknown";
			}
			return string.Format ("flag_{0}.png", isoCode.ToLower ());
		}

		/// <summary>
		/// The list holds file names; the final projection strips ".png" so callers receive bare
		/// two-letter codes such as "ad".
		/// </summary>
		public List<string> GetAvailableCountryFlags ()
		{
			List<string> files = new List<string> ();

			files.Add ("ad.png");
			files.Add ("ae.png");
			files.Add ("af.png");
			files.Add ("ag.png");
			files.Add ("ai.png");
			files.Add ("al.png");
			files.Add ("am.png");
			files.Add ("ao.png");
			files.Add ("aq.png");
			files.Add ("ar.png");
			files.Add ("as.png");
			files.Add ("at.png");
			files.Add ("au.png");
			files.Add ("aw.png");
			files.Add ("ax.png");
			files.Add ("az.png");
			files.Add ("ba.png");
			files.Add ("bb.png");
			files.Add ("bd.png");
			files.Add ("be.png");
			files.Add ("bf.png");
			files.Add ("bg.png");
			files.Add ("bh.png");
			files.Add ("bi.png");
			files.Add ("bj.png");
			files.Add ("bl.png");
			files.Add ("bm.png");
			files.Add ("bn.png");
			files.Add ("bo.png");
			files.Add ("bq.png");
			files.Add ("br.png");
			files.Add ("bs.png");
			files.Add ("bt.png");
			files.Add ("bv.png");
			files.Add ("bw.png");
			files.Add ("by.png");
			files.Add ("bz.png");
			files.Add ("ca.png");
			files.Add ("cc.png");
			files.Add ("cd.png");
			files.Add ("cf.png");
			files.Add ("cg.png");
			files.Add ("ch.png");
			files.Add ("ci.png");
			files.Add ("ck.png");
			files.Add ("cl.png");
			files.Add ("cm.png");
			files.Add ("cn.png");
			files.Add ("co.png");
			files.Add ("cr.png");
			files.Add ("cu.png");
			files.Add ("cv.png");
			files.Add ("cw.png");
			files.Add ("cx.png");
			files.Add ("cy.png");
			files.Add ("cz.png");
			files.Add ("de.png");
			files.Add ("dj.png");
			files.Add ("dk.png");
			files.Add ("dm.png");
			files.Add ("do.png");
			files.Add ("dz.png");
			files.Add ("ec.png");
			files.Add ("ee.png");
			files.Add ("eg.png");
			files.Add ("eh.png");
			files.Add ("er.png");
			files.Add ("es.png");
			files.Add ("et.png");
			files.Add ("fi.png");
			files.Add ("fj.png");
			files.Add ("fk.png");
			files.Add ("fm.png");
			files.Add ("fo.png");
			files.Add ("fr.png");
			files.Add ("ga.png");
			files.Add ("gb.png");
			files.Add ("gd.png");
			files.Add ("ge.png");
			files.Add ("gf.png");
			files.Add ("gg.png");
			files.Add ("gh.png");
			files.Add ("gi.png");
			files.Add ("gl.png");
			files.Add ("gm.png");
			files.Add ("gn.png");
			files.Add ("gp.png");
			files.Add ("gq.png");
			files.Add ("gr.png");
			files.Add ("gs.png");
			files.Add ("gt.png");
			files.Add ("gu.png");
			files.Add ("gw.png");
			files.Add ("gy.png");
			files.Add ("hk.png");
			files.Add ("hm.png");
			files.Add ("hn.png");
			files.Add ("hr.png");
			files.Add ("ht.png");
			files.Add ("hu.png");
			files.Add ("id.png");
			files.Add ("ie.png");
			files.Add ("il.png");
			files.Add ("im.png");
			files.Add ("in.png");
			files.Add ("io.png");
			files.Add ("iq.png");
			files.Add ("ir.png");
			files.Add ("is.png");
			files.Add ("it.png");
			files.Add ("je.png");
			files.Add ("jm.png");
			files.Add ("jo.png");
			files.Add ("jp.png");
			files.Add ("ke.png");
			files.Add ("kg.png");
			files.Add ("kh.png");
			files.Add ("ki.png");
			files.Add ("km.png");
			files.Add ("kn.png");
			files.Add ("kp.png");
			files.Add ("kr.png");
			files.Add ("kw.png");
			files.Add ("ky.png");
			files.Add ("kz.png");
			files.Add ("la.png");
			files.Add ("lb.png");
			files.Add ("lc.png");
			files.Add ("li.png");
			files.Add ("lk.png");
			files.Add ("lr.png");
			files.Add ("ls.png");
			files.Add ("lt.png");
			files.Add ("lu.png");
			files.Add ("lv.png");
			files.Add ("ly.png");
			files.Add ("ma.png");
			files.Add ("mc.png");
			files.Add ("md.png");
			files.Add ("me.png");
			files.Add ("mf.png");
			files.Add ("mg.png");
			files.Add ("mh.png");
			files.Add ("mk.png");
			files.Add ("ml.png");
			files.Add ("mm.png");
			files.Add ("mn.png");
			files.Add ("mo.png");
			files.Add ("mp.png");
			files.Add ("mq.png");
			files.Add ("mr.png");
			files.Add ("ms.png");
			files.Add ("mt.png");
			files.Add ("mu.png");
			files.Add ("mv.png");
			files.Add ("mw.png");
			files.Add ("mx.png");
			files.Add ("my.png");
			files.Add ("mz.png");
			files.Add ("na.png");
			files.Add ("nc.png");
			files.Add ("ne.png");
			files.Add ("nf.png");
			files.Add ("ng.png");
			files.Add ("ni.png");
			files.Add ("nl.png");
			files.Add ("no.png");
			files.Add ("np.png");
			files.Add ("nr.png");
			files.Add ("nu.png");
			files.Add ("nz.png");
			files.Add ("om.png");
			files.Add ("pa.png");
			files.Add ("pe.png");
			files.Add ("pf.png");
			files.Add ("pg.png");
			files.Add ("ph.png");
			files.Add ("pk.png");
			files.Add ("pl.png");
			files.Add ("pm.png");
			files.Add ("pn.png");
			files.Add ("pr.png");
			files.Add ("ps.png");
			files.Add ("pt.png");
			files.Add ("pw.png");
			files.Add ("py.png");
			files.Add ("qa.png");
			files.Add ("re.png");
			files.Add ("ro.png");
			files.Add ("rs.png");
			files.Add ("ru.png");
			files.Add ("rw.png");
			files.Add ("sa.png");
			files.Add ("sb.png");
			files.Add ("sc.png");
			files.Add ("sd.png");
			files.Add ("se.png");
			files.Add ("sg.png");
			files.Add ("sh.png");
			files.Add ("si.png");
			files.Add ("sj.png");
			files.Add ("sk.png");
			files.Add ("sl.png");
			files.Add ("sm.png");
			files.Add ("sn.png");
			files.Add ("so.png");
			files.Add ("sr.png");
			files.Add ("ss.png");
			files.Add ("st.png");
			files.Add ("sv.png");
			files.Add ("sx.png");
			files.Add ("sy.png");
			files.Add ("sz.png");
			files.Add ("tc.png");
			files.Add ("td.png");
			files.Add ("tf.png");
			files.Add ("tg.png");
			files.Add ("th.png");
			files.Add ("tj.png");
			files.Add ("tk.png");
			files.Add ("tl.png");
			files.Add ("tm.png");
			files.Add ("tn.png");
			files.Add ("to.png");
			files.Add ("tr.png");
			files.Add ("tt.png");
			files.Add ("tv.png");
			files.Add ("tw.png");
			files.Add ("tz.png");
			files.Add ("ua.png");
			files.Add ("ug.png");
			files.Add ("um.png");
			files.Add ("us.png");
			files.Add ("uy.png");
			files.Add ("uz.png");
			files.Add ("va.png");
			files.Add ("vc.png");
			files.Add ("ve.png");
			files.Add ("vg.png");
			files.Add ("vi.png");
			files.Add ("vn.png");
			files.Add ("vu.png");
			files.Add ("wf.png");
			files.Add ("ws.png");
			files.Add ("ye.png");
			files.Add ("yt.png");
			files.Add ("za.png");
			files.Add ("zm.png");
			files.Add ("zw.png");

			return files.Select (f => System.IO.Path.GetFileNameWithoutExtension (f)).ToList ();
		}

		/// <summary>
		/// Keys are the upper-cased codes from GetAvailableCountryFlags; values are the country
		/// names a Java Locale reports in the device's default display language. Dictionary.Add
		/// throws on a repeated key, so the code list must stay free of duplicates.
		/// </summary>
		public Dictionary<string, string> GetLocalizedCountries ()
		{
			var codes = GetAvailableCountryFlags ();
			var retVal = new Dictionary<string, string> ();
			foreach (var c in codes) {
				var locale = new Java.Util.Locale ("", c.ToUpper ());
				retVal.Add (c.ToUpper (), locale.DisplayCountry);
			}

			return retVal;
		}

		public void AuthorizeLocationServiceIfNeeded ()
		{
			// analog for iOS, no-op on Android
		}

		public void AuthorizePushNotificationsIfNeeded ()
		{
			// analog for iOS, no-op on Android
		}

		public bool SupportsExtendedPushFormat ()
		{
			return true;
		}

		/// <summary>
		/// With mainThread, the action is posted to the handler of the current Forms activity's
		/// decor view; otherwise a new Handler is bound to the calling thread's looper. If no
		/// handler can be found the action is dropped without notice. A zero delay posts
		/// immediately; any other delay is passed in whole milliseconds.
		/// </summary>
		public void InvokeAfter (TimeSpan delay, Action action, bool mainThread)
		{
			Handler handler = null;
			if (mainThread) {
				var main = Forms.Context as Activity;
				if (main != null && main.Window != null && main.Window.DecorView != null) {
					handler = main.Window.DecorView.Handler;
				}
			} else {
				handler = new Handler ();
			}

			if (handler != null) {
				if (delay != TimeSpan.Zero) {
					handler.PostDelayed (action, Convert.ToInt64 (delay.TotalMilliseconds));
				} else {
					handler.Post (action);
				}
			}
		}

		public bool IsUsingLightTheme ()
		{
			return true;
		}

		/// <summary>
		/// Reports true when any Wi-Fi or mobile network entry is connected; other network types
		/// are not counted. A missing Forms.Context gives true, while a missing connectivity
		/// manager or network list gives false.
		/// </summary>
		public bool IsNetworkAvailable ()
		{
			var wifiAvailable = false;
			var mobileAvailable = false;

			var context = Forms.Context;
			if (context == null)
				return true;

			var connectivityManager = (ConnectivityManager) context.GetSystemService (Android.Content.Context.ConnectivityService);

			// Missing permissions on this device?
			if (connectivityManager == null) {
				return false;
			}

			var allNetworks = connectivityManager.GetAllNetworkInfo ();

			// No interfaces?
			if (allNetworks == null)
				return false;

			foreach (var network in allNetworks) {
				if (network.Type == ConnectivityType.Wifi)
					wifiAvailable |= network.IsConnected;
				if (network.Type == ConnectivityType.Mobile)
					mobileAvailable |= network.IsConnected;
			}

			return wifiAvailable | mobileAvailable;
		}

		public void TrackPageInGA (string pageName)
		{
		}

		public void TrackURLInGA (System.Uri url)
		{
		}

		/// <summary>
		/// Set after a successful channel save in RegisterForPushNotifications and cleared only
		/// after a successful save in UnregisterPushNotifications; ParseNotificationHandler drops
		/// messages while it is false.
		/// </summary>
		public static bool IsSubscribedToParse { get; private set; }

		/// <summary>
		/// Must be set before RegisterForPushNotifications runs; registration continues only when
		/// the task it returns yields true.
		/// </summary>
		public static Func<Task<bool>> ParseInitializationCheck { get; set; }

		/// <summary>
		/// async void, so callers cannot await it and exceptions do not reach them. The method
		/// saves the current user's channels to the Parse installation. On the first successful
		/// registration it notifies the user service and attaches the push handler, then marks the
		/// app as subscribed.
		/// </summary>
		public async void RegisterForPushNotifications ()
		{
			GMLog.LogMethod (GetType (), "RegisterForPushNotifications");

			// if we haven't initialized Parse yet, try to do that here
			var token = await ParseInitializationCheck ();
			if (!token) {
				return;
			}

			try {
				if (App.CurrentUser != null && !string.IsNullOrEmpty (App.CurrentUser.ParseChannelName)) {
					var installation = ParseInstallation.CurrentInstallation;
					installation.Channels = App.CurrentUser.GetParseChannels ();

					// The installation is saved before the user service is told, so a failed save
					// leaves IsSubscribedToParse false and the next call retries the full
					// sequence.
					await installation.SaveAsync ();

					// if we haven't updated our user yet, do so now
					if (!IsSubscribedToParse) {
						GMLog.CP ("letting the API know we're using parse");
						await new GMUserService ().EnableParse ();

						// subscribe to notification events
						if (!ParseHandlerRegistered) {
							GMLog.CP ("subscribing to the Parse push event");
							ParsePush.ParsePushNotificationReceived += ParseNotificationHandler;
							ParseHandlerRegistered = true;
						}
					}
					IsSubscribedToParse = true;

					GMLog.Log ("{0}", "Parse installation saved");

					// A save with no channels still counts as subscribed; it is only reported with
					// the user's channel name attached as diagnostic data.
					if (installation.Channels == null || installation.Channels.Count == 0) {
						var ex = new ArgumentException ("Installation channels null or empty");
						Utilities.AddDiagnosticData (ex, string.Format ("parse channel name = {0}", App.CurrentUser.ParseChannelName ?? "(null)"));
						InsightsHelper.ReportException (ex);
					}
				} else {
					// No registration is attempted without a user and a channel name; the report
					// records which of the two was missing.
					var ex = new NullReferenceException ("Cannot register with Parse: user data is null");
					if (App.CurrentUser == null) {
						Utilities.AddDiagnosticData (ex, "user is null");
					} else if (string.IsNullOrEmpty (App.CurrentUser.ParseChannelName)) {
						Utilities.AddDiagnosticData (ex, "parse channel name is null or empty");
					}
					InsightsHelper.ReportException (ex);
				}
				return;
			} catch (Exception e) {
				GMLog.Log ("unable to save parse installation: {0}", e);
				InsightsHelper.ReportException (e);
			}
		}

		/// <summary>
		/// Detaches the push handler first, even when not subscribed. It then clears the
		/// installation's channels and saves. IsSubscribedToParse is reset only if that save
		/// succeeds, so a failed save leaves the app marked subscribed.
		/// </summary>
		public async void UnregisterPushNotifications ()
		{
			if (ParseHandlerRegistered) {
				ParsePush.ParsePushNotificationReceived -= ParseNotificationHandler;
				ParseHandlerRegistered = false;
			}
			if (!IsSubscribedToParse) {
				return;
			}
				
			try {
				var installation = ParseInstallation.CurrentInstallation;
				installation.Channels = new List<string>();
				await installation.SaveAsync ();
				IsSubscribedToParse = false;
			} catch (Exception e) {
				GMLog.Log ("unable to save parse installation: {0}", e);
				InsightsHelper.ReportException (e);
			}
		}

		/// <summary>
		/// Forwards both the parsed and raw payloads to GMPushService, but only while subscribed.
		/// </summary>
		void ParseNotificationHandler (object sender, ParsePushNotificationEventArgs args)
		{
			if (!IsSubscribedToParse) {
				return;
			}
			Notifications.GMPushService.ProcessParseMessage (args.Payload, args.StringPayload);
		}

		/// <summary>
		/// Shows nothing unless the app instance exists and is running. The title and the optional
		/// message go on separate lines. The toast always uses the long length; duration and icon
		/// have no effect.
		/// </summary>
		public void DisplayNativeToast (string title, TimeSpan duration, string message = null, string icon = null)
		{
			if (App.CurrentInstance != null && App.CurrentInstance.IsRunning) {
				var text = title;
				if (message != null) {
					text += System.Environment.NewLine + message;
				}
				Toast.MakeText (Forms.Context, text, ToastLength.Long).Show ();
			}
		}

		/// <summary>
		/// An empty title means no notification. Otherwise each data entry becomes an intent extra:
		/// int values stay ints, and every other value is stored as its ToString text.
		/// </summary>
		public void PresentNativeNotification (string title, Dictionary<string, object> data)
		{
			if (string.IsNullOrEmpty (title)) {
				return;
			}

			Action<Intent> builder = null;
			if (data != null) {
				builder = (i) => {
					foreach (var kvp in data) {
						if (kvp.Value is int) {
							i.PutExtra (kvp.Key, (int) kvp.Value);
						} else {
							i.PutExtra (kvp.Key, kvp.Value.ToString ());
						}
					}
				};
			}
			PushHelper.BuildAndSendSystemNotification (title, builder);
		}

		/// <summary>
		/// Turns the Java default locale, for example "en_US", into "en-US" and applies it as both
		/// culture and UI culture of the calling thread only. If .NET rejects that name, GetLocale
		/// supplies a fallback; a neutral result is then swapped for a specific culture.
		/// </summary>
		public static void SetLocale ()
		{
			var def = Java.Util.Locale.Default;
			var lang = def.ToString ().Replace ('_', '-');
			GMLog.Log ("Current system locale: {0}", lang);
			CultureInfo retVal = null;
			try {
				retVal = new CultureInfo (lang);
			} catch {
				retVal = GetLocale ();
			}
			retVal = GetParseSafeCulture (retVal);
			Thread.CurrentThread.CurrentCulture = retVal;
			Thread.CurrentThread.CurrentUICulture = retVal;
			GMLog.Log ("Set locale to: {0}", retVal);
		}

		/// <summary>
		/// For a neutral culture such as "en", returns the first culture whose parent is that
		/// culture in the order GetCultures lists them; specific cultures and null pass through
		/// unchanged.
		/// </summary>
		private static CultureInfo GetParseSafeCulture (CultureInfo ci)
		{
			if (ci == null) {
				return ci;
			}

			if (ci.IsNeutralCulture) {
				var validCultures = CultureInfo.GetCultures (CultureTypes.AllCultures).Where (c => c.Parent.Equals (ci));
				if (validCultures.Count () > 0) {
					ci = validCultures.First ();
				}
			}
			return ci;
		}

		/// <summary>
		/// Keeps only the two-letter language of the current thread's UI culture, so "fr-CA"
		/// becomes a "fr" culture.
		/// </summary>
		public static CultureInfo GetFormsLocale ()
		{
			return new CultureInfo (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// Uses the first two characters of the Java locale as a language name, falling back to
		/// "en" when .NET rejects it, and then maps a neutral culture to a specific one. Unlike
		/// SetLocale it does not change the thread's culture.
		/// </summary>
		public static CultureInfo GetLocale ()
		{
			var def = Java.Util.Locale.Default;
			var lang = def.ToString ().Replace ('_', '-').Substring (0, 2);
			CultureInfo retVal = null;
			try {
				retVal = new CultureInfo (lang);
			} catch {
				retVal = new CultureInfo ("en");
			}

			retVal = GetParseSafeCulture (retVal);
			GMLog.Log ("Got locale: {0}", retVal);

			return retVal;
		}

		public string GetStackTrace ()
		{
			return string.Empty;
		}

		/// <summary>
		/// isError has no effect; this forwards to the four-argument overload.
		/// </summary>
		public void DisplayNativeToast (string title, TimeSpan duration, string message = null, string icon = null, bool isError = false)
		{
			DisplayNativeToast (title, duration, message, icon);
		}

		/// <summary>
		/// The toast type has no effect; every call shows a five-second request with no icon.
		/// </summary>
		public void DisplayNativeToast (string title, GMToastType type, string message = null)
		{
			DisplayNativeToast (title, TimeSpan.FromSeconds (5), message, null);
		}

		public void SetAppBadgeNumber (int number)
		{
			// no-op
		}

		public void DecrementAppBadgeNumber ()
		{
			// no-op
		}

		public void IncrementAppBadgeNumber ()
		{
			// no-op
		}

		/// <summary>
		/// Always returns the default of T, such as null or 0, for every key.
		/// </summary>
		public T GetCustomPreference<T> (string key)
		{
			return default (T);
		}

		public bool CanUseFingerprintUnlock ()
		{
			return false;
		}

		public bool UnlockWithFingerprint (string reason, Action<FingerprintAuthorizationStatus> callback)
		{
			return false;
		}

		public void UpdateStatusBarForPage (Page page, bool animated)
		{
			// platform-specific method that has no effect
		}

		/// <summary>
		/// Looks for a drawable named "flag_&lt;code&gt;" in this package, so "DE" checks
		/// "flag_de". Lookup errors are logged and reported without a crash report, and count as no
		/// flag.
		/// </summary>
		public bool HasFlagForCountry (string countryCode)
		{
			if (string.IsNullOrEmpty (countryCode)) {
				return false;
			}

			var resource = string.Format ("flag_{0}", countryCode.ToLower ());
			try {
				var context = Forms.Context ?? global::Android.App.Application.Context;
				int id = context.Resources.GetIdentifier (resource, "drawable", global::Android.App.Application.Context.PackageName);
				if (id != 0) {
					return true;
				}
			} catch (Exception e) {
				GMLog.Log ("Unable to detect flag for country {0}: {1}", countryCode, e);
				InsightsHelper.ReportException (e, submitCrashReport: false);
			}

			return false;
		}
	}
}
