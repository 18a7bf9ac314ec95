using System;
using QUAVOVEL.Core;

namespace QUAVOVEL
{
	/// <summary>
	/// Application log. Writes through the platform's native log when a platform helper is
	/// registered, otherwise to the console.
	/// </summary>
	public static class GMLog
	{
		public static void Log(string format, params object[] args)
		{
			var helper = App.CurrentInstance?.AppServices?.PlatformHelper;
			if (helper != null)
				helper.NativeLog(format, args);
			else
				Console.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		public static void LogMethod(Type type, string method)
		{
			Log("{0}.{1}", type?.Name, method);
		}

		/// <summary>
		/// Checkpoint: a short marker that execution got this far.
		/// </summary>
		public static void CP(string message)
		{
			Log("CP: {0}", message);
		}

		public static void LogString(string message)
		{
			Log("{0}", message);
		}
	}
}
