using System;
using System.Collections;
using System.Text;

namespace QUAVOVEL.Utils
{
	/// <summary>
	/// Exception reporting. The Xamarin Insights service is retired, so reports go to the log,
	/// together with the diagnostic data attached by Utilities.AddDiagnosticData.
	/// </summary>
	public static class InsightsHelper
	{
		public static void ReportException(this Exception ex, bool submitCrashReport = true)
		{
			if (ex == null)
				return;

			var sb = new StringBuilder(submitCrashReport ? "Exception report: " : "Exception (not reported): ");
			sb.Append(ex);
			foreach (DictionaryEntry entry in ex.Data)
				sb.AppendFormat("{0}{1}: {2}", Environment.NewLine, entry.Key, entry.Value);

			GMLog.Log("{0}", sb.ToString());
		}
	}
}
