using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;

namespace QUAVOVEL.Utils
{
	public static class Utilities
	{
		const string DiagnosticDataKey = "Diagnostic data";

		/// <summary>
		/// Attaches data for the exception report: models and services give their diagnostic text,
		/// anything else its ToString().
		/// </summary>
		public static void AddDiagnosticData(this Exception ex, object data)
		{
			if (ex == null)
				return;

			string text = data is GMBaseModel ? ((GMBaseModel)data).GetDiagnosticData()
				: data is GMBaseService ? ((GMBaseService)data).GetDiagnosticData()
				: data?.ToString() ?? "(null)";

			var key = DiagnosticDataKey;
			for (int i = 2; ex.Data.Contains(key); i++)
				key = DiagnosticDataKey + " " + i;
			ex.Data[key] = text;
		}

		public static DateTime GetMidnight(this DateTime date)
		{
			return date.Date;
		}

		/// <summary>
		/// Time from seconds in whole minutes, rounded up, e.g. 150 gives "3 min".
		/// </summary>
		public static string GetFormattedTimeString(double seconds)
		{
			return string.Format("{0} {1}", (int)Math.Ceiling(seconds / 60), LocalizationHelper.GetLocalizedString("Minutes"));
		}

		/// <summary>
		/// Binding path of a member chain: vm => vm.Receipt.Rating gives "Receipt.Rating".
		/// </summary>
		public static string GetKeyPathString<TSource, TResult>(Expression<Func<TSource, TResult>> path)
		{
			var names = new List<string>();
			var expression = path.Body;
			while (expression is UnaryExpression)
				expression = ((UnaryExpression)expression).Operand;
			for (var member = expression as MemberExpression; member != null; member = member.Expression as MemberExpression)
				names.Insert(0, member.Member.Name);
			return string.Join(".", names);
		}
	}
}
