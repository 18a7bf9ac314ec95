// Stand-in for Xamarin.Facebook (the Facebook Android SDK binding): SDK settings and the activity-result callback manager.
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Runtime;

namespace Xamarin.Facebook
{
	public sealed class LoggingBehavior : Java.Lang.Enum
	{
		LoggingBehavior() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

		public static LoggingBehavior IncludeAccessTokens { get; } = new LoggingBehavior();
	}

	public static class FacebookSdk
	{
		static readonly HashSet<LoggingBehavior> loggingBehaviors = new HashSet<LoggingBehavior>();

		public static string ApplicationId { get; set; }

		public static string ApplicationName { get; set; }

		public static ICollection<LoggingBehavior> LoggingBehaviors
		{
			get { return loggingBehaviors; }
		}

		public static void AddLoggingBehavior(LoggingBehavior behavior)
		{
			loggingBehaviors.Add(behavior);
		}

		public static void SdkInitialize(Context applicationContext)
		{
		}
	}

	public interface ICallbackManager
	{
		bool OnActivityResult(int requestCode, int resultCode, Intent data);
	}

	public static class CallbackManagerFactory
	{
		public static ICallbackManager Create()
		{
			return new CallbackManager();
		}

		/// <summary>Handles the results of Facebook's own activities; this device has no Facebook app to start, so none is its.</summary>
		class CallbackManager : Java.Lang.Object, ICallbackManager
		{
			public bool OnActivityResult(int requestCode, int resultCode, Intent data)
			{
				return false;
			}
		}
	}
}
