/*
 * Gives shared code one interface to platform services: push registration, screen and text
 * measuring, country and phone detection, native alerts, toasts and notifications, permission
 * prompts, delayed invocation, analytics tracking, badge control, fingerprint unlock and status
 * bar styling. UserDataService calls SetAppBadgeNumber after each successful check-in.
 */
using System;
using QUAVOVEL.Location;
using System.Threading.Tasks;

using System.Collections.Generic;
using QUAVOVEL.Models;
using QUAVOVEL.Notifications;

using Xamarin.Forms;

namespace QUAVOVEL.Dependencies
{
	public interface IGMPlatformHelper
	{	
		#region Notifications

		void RegisterForPushNotifications();

		void UnregisterPushNotifications();

		#endregion

		#region General

		double GetTopScreenMargin();

		double GetDistance(GMPosition from, GMPosition to);

		/// <summary>
		/// Measures the given text at a font size within a width constraint.
		/// </summary>
		Size GetSizeOfText(string text, double fontSize, double widthConstraint);

		double GetScreenWidth();

		double GetScreenHeight();

		string GetUserAgent();

		void ShowBusyIndicator();

		void HideBusyIndicator();

		/// <summary>
		/// Passing true asks for detection without GPS; the country comes back as a string.
		/// </summary>
		Task<string> DetectCountry(bool skipGPS = false);

		string GetPhoneNumber();

		void CallCompany(string phoneNumber, string displayName);
		
		string GetOSVersion();

		string GetAppVersion();

		bool SupportsExtendedPushFormat();

		bool HasFlagForCountry(string countryCode);

		void NativeLog(string format, params object[] args);

		float FontSizeThatFits(Size containerSize, string text, float minFont, float maxFont);

		string GetNativeLocalizedString(string key);

		string GetNativeLocalizedAndFormattedString(string key, string[] args);

		string GetFlagFileNameForCountry(string iso);

		List<string> GetAvailableCountryFlags();

		Dictionary<string, string> GetLocalizedCountries();

		/// <summary>
		/// The three native alert methods are marked obsolete, so each use raises a compiler
		/// warning pointing to DisplayAlert.
		/// </summary>
		[Obsolete("Use XF DisplayAlert instead")]
		Task DisplayNativeAlert(string title, string message, string buttonLabel);

		[Obsolete("Use XF DisplayAlert instead")]
		Task DisplayNativeAlertWithCallback(string title, string message, string buttonLabel, Action callback);

		[Obsolete("Use XF DisplayAlert instead")]
		Task DisplayNativeAlertWithFeedback(string title, string message, string yes, string no, Action<bool> callback);

		void AuthorizeLocationServiceIfNeeded();

		void AuthorizePushNotificationsIfNeeded();

		/// <summary>
		/// Runs the action after the delay, on the main thread unless mainThread is false.
		/// </summary>
		void InvokeAfter(TimeSpan delay, Action action, bool mainThread = true);

		double PointsToPixels(double points);

		void PrintThreadInfo();

		string GetStackTrace();

		bool IsUsingLightTheme();

		bool IsNetworkAvailable();

		void TrackPageInGA(string pageName);

		void TrackURLInGA(Uri url);

		void PresentNativeNotification(string title, Dictionary<string, object> data);

		void DisplayNativeToast(string title, TimeSpan duration, string message = null, string icon = null, bool isError = false);

		/// <summary>
		/// This overload takes a GMToastType in place of a duration, icon and error flag.
		/// </summary>
		void DisplayNativeToast(string title, GMToastType type, string message = null);
		
		/// <summary>
		/// Receives the user action count from each successful check-in.
		/// </summary>
		void SetAppBadgeNumber(int number);

		void DecrementAppBadgeNumber();

		void IncrementAppBadgeNumber();

		T GetCustomPreference<T>(string key);

		bool CanUseFingerprintUnlock();

		/// <summary>
		/// Returns a bool and reports the outcome through the callback as a
		/// FingerprintAuthorizationStatus.
		/// </summary>
		bool UnlockWithFingerprint(string reason, Action<FingerprintAuthorizationStatus> callback);

		/// <summary>
		/// Updates the status bar for the given page, animated unless false is passed.
		/// </summary>
		void UpdateStatusBarForPage(Page page, bool animated = true);

		#endregion
	}
}
