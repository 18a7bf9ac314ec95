namespace QUAVOVEL.Utils
{
	public static class ErrorHelper
	{
		/// <summary>
		/// Logs an error under a title, e.g. LogError("Cancel error", "Unable to cancel order {0}", id).
		/// </summary>
		public static void LogError(string title, string format, params object[] args)
		{
			GMLog.Log("{0}: {1}", title, args == null || args.Length == 0 ? format : string.Format(format, args));
		}
	}
}
