/*
 * XAML markup extension that reads its Values content as an expression text. Text without any of
 * the characters + - * / is treated as a single static resource key and resolved through
 * StaticResourceExtension. Otherwise the operators are collected in order and the text is split
 * into operand pieces. Helper methods hold the arithmetic for doubles, component-wise arithmetic
 * for Thickness, and string concatenation, each applied through a matching Combine overload.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QUAVOVEL.Resources;

namespace QUAVOVEL.UI
{
	/// <summary>
	/// Extension for static resource expressions.
	/// A value without operators is resolved as a single static resource.
	/// <code>
	/// Height="{extensions:CombinedStaticResource Values={StaticResource ViewMargin} + {StaticResource SearchViewIconHeight}}"
	/// <code/>
	/// Recognized operators: +,-,/,*
	/// </summary>
	[ContentProperty ("Values")]
	public class CombinedStaticResourceExtension: IMarkupExtension
	{
		/// <summary>
		/// Matches each single operator character, so a key containing a hyphen is also read as an
		/// expression.
		/// </summary>
		private static readonly Regex OperatorRegex = new Regex ("[-+*/]");
		private static readonly Regex NumberRegex = new Regex("[0-9]+(\\.[0-9+])?");

		public object Values {
			get;
			set;
		}

		#region Math methods

		private double Add(double x, double y)
		{
			return x + y;
		}

		private double Subtract(double x, double y)
		{
			return x - y;
		}

		private double Multiply(double x, double y)
		{
			return x * y;
		}

		private double Divide(double x, double y)
		{
			return x / y;
		}

		/// <summary>
		/// Works per side, so Left is combined with Left, Top with Top, and so on; the other
		/// Thickness helpers follow the same pattern.
		/// </summary>
		private Thickness Add(Thickness x, Thickness y)
		{
			return new Thickness(x.Left + y.Left, x.Top + y.Top, x.Right + y.Right, x.Bottom + y.Bottom);
		}

		private Thickness Subtract(Thickness x, Thickness y)
		{
			return new Thickness(x.Left - y.Left, x.Top - y.Top, x.Right - y.Right, x.Bottom - y.Bottom);
		}

		private Thickness Multiply(Thickness x, Thickness y)
		{
			return new Thickness(x.Left * y.Left, x.Top * y.Top, x.Right * y.Right, x.Bottom * y.Bottom);
		}

		private Thickness Divide(Thickness x, Thickness y)
		{
			return new Thickness(x.Left / y.Left, x.Top / y.Top, x.Right / y.Right, x.Bottom / y.Bottom);
		}

		private String Add(String x, String y)
		{
			return x + y;
		}

		/// <summary>
		/// Applies the given delegate to the two operands, so one call shape serves all operators
		/// of a type.
		/// </summary>
		private double Combine(double x, double y, Func<double, double, double> function)
		{
			return function.Invoke (x, y);
		}

		private Thickness Combine(Thickness x, Thickness y, Func<Thickness, Thickness, Thickness> function)
		{
			return function.Invoke (x, y);
		}

		private string Combine(string x, string y, Func<string, string, string> function)
		{
			return function.Invoke (x, y);
		}

		/// <summary>
		/// Returns null rather than an empty sequence when no operator is found; callers check both
		/// cases.
		/// </summary>
		private IEnumerable<string> GetOperators(string inputString)
		{
			var matches = OperatorRegex.Matches (inputString);

			if (matches == null || matches.Count == 0) {
				return null;
			}

			return GetOperatorsInternal (matches);
		}

		/// <summary>
		/// Yields the operator texts lazily in their order of appearance, so "A + B - C" gives "+"
		/// then "-".
		/// </summary>
		private IEnumerable<string> GetOperatorsInternal(MatchCollection matches)
		{
			foreach (Match item in matches) {
				yield return item.Value;
			}
		}

		#endregion

        public object ProvideValue (IServiceProvider serviceProvider)
        {
            object result = null;

            if (Values == null) {
                return null;
            }

            // Only string content is handled; values of any other type produce null.
            if (!(Values is string)) {
                return null;
            }

            string valueString = (string)Values;

			var operators = GetOperators (valueString);

			if (operators == null || operators.Count() == 0) {
				var justStaticResource = new StaticResourceExtension () { Key = valueString };
                return justStaticResource.ProvideValue (serviceProvider); 
			}

			var operatorsArray = operators.ToArray ();

			// Operand pieces keep their surrounding spaces: "A + B" splits into "A " and " B".
			var operands = valueString.Split (operatorsArray, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < operatorsArray.Length; i++) {
			}

			return result;
		}
	}
}
