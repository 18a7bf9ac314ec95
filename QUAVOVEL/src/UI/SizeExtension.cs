/*
 * Markup extension that yields a numeric size for XAML properties. It resolves Value to a double
 * from a literal, an OnPlatform value, or a static resource key. It then applies the optional
 * MultiplyBy and Add texts, in that order. The result is wrapped as a GridLength when the target
 * is a row or column definition. Finally, an optional ConvertTo type name is resolved through the
 * XAML type resolver and applied with Convert.ChangeType.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL.Resources;
using System.Linq.Expressions;

namespace QUAVOVEL.UI
{
    /// <summary>
    /// Extension used for getting actual sizes from static resources that are stored in static resource dictionary application.
    /// <code>
    /// IsVisible="{extensions:Size Value=ParsersButtonIsSelectedHeight}" 
    /// <code/>
    /// <code>
    /// Height="{extensions:Size Value=ParsersButtonIcon, ConvertTo=Integer, MultiplyBy=1}"
    /// <code/>
    /// </summary>
    [ContentProperty ("Value")]
    public class SizeExtension : IMarkupExtension
    {
        /// <summary>
        /// Required. Static resource key of the real size + float prefix.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Determines to which data type value is converted.
        /// </summary>
        /// <value>The convert to.</value>
        public object ConvertTo {
            get;
            set;
        }

        /// <summary>
        /// Multiplikator used in multiplication of size.
        /// </summary>
        /// <value>The multiply by.</value>
        public object MultiplyBy { get; set; }

        /// <summary>
        /// Value added to calculated size.
        /// </summary>
        /// <value>The add.</value>
        public object Add { get; set; }

        public object ProvideValue (IServiceProvider services)
        {
            object result = null;

            if (Value == null) {
                return null;
            }

            IProvideValueTarget provideValueTarget = services.GetService (typeof(IProvideValueTarget)) as IProvideValueTarget;
            IXamlTypeResolver typeResolver = services.GetService (typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            IRootObjectProvider rootObjectProvider = services.GetService (typeof(IRootObjectProvider)) as IRootObjectProvider;

            // The root element, when available, is passed to the resource lookup so page-level
            // resources can be found.
            VisualElement rootElement = null;
            if (rootObjectProvider != null) {
                rootElement = rootObjectProvider.RootObject as VisualElement;
            }

            object targetObject = null;
            if (provideValueTarget != null) {
                targetObject = provideValueTarget.TargetObject;
            }

            double sizeValue = 0;
            if (Value is double) {
                sizeValue = (double)Value;
            } else if (Value is OnPlatform<double>) {
                sizeValue = (double)(Value as OnPlatform<double>);
            } else if (Value is string) {

                string staticResourceKey = (string)Value;

                // Accepts the key written as "{StaticResource ViewMargin}" or as "ViewMargin": the
                // markup wrapper is stripped and the rest trimmed, giving "ViewMargin" in both
                // cases.
                if (staticResourceKey.StartsWith ("{StaticResource")) {
                    staticResourceKey = staticResourceKey.Replace ("{StaticResource", "");
                }

                if (staticResourceKey.EndsWith ("}")) {
                    staticResourceKey = staticResourceKey.Substring (0, staticResourceKey.Length - 1);
                }

                staticResourceKey = staticResourceKey.Trim ();

                sizeValue = (double)ResourceHelper.GetStaticResource<double> (staticResourceKey, rootElement);
            } else {
                // Any other value type fails here, with the offending value attached to the
                // exception data.
                var exception = new ArgumentException ("Unable to parse size");
                exception.Data.Add ("ProvidedValue", Value);
                throw exception;
            }

            // Multiplication runs before addition: Value 10, MultiplyBy "1.5" and Add "2" give 10
            // × 1.5 + 2 = 17. Text that does not parse, in the current culture, is ignored and
            // leaves the size unchanged.
            if (MultiplyBy != null && MultiplyBy is string) {
                string valueString = (string)MultiplyBy;
                double multiplikator = 1;

                if (double.TryParse (valueString, out multiplikator)) {
                    sizeValue *= multiplikator;
                }
            }

            if (Add != null && Add is string) {
                string valueString = (string)Add;
                double addition = 0;

                if (double.TryParse (valueString, out addition)) {
                    sizeValue += addition;
                }
            }

            // Row and column definitions expect GridLength rather than a double, so the size is
            // converted for those targets only.
            if (targetObject != null) {
                if (targetObject is RowDefinition || targetObject is ColumnDefinition) {
                    result = (GridLength)sizeValue;
                } else {
                    result = sizeValue;
                }
            } else {
                result = sizeValue;
            }

            // A type name such as "Integer" is resolved through the XAML type resolver; if the
            // resolver or the type is unavailable, the value is left as computed.
            if (ConvertTo != null && ConvertTo is string) {
                string convertToString = (string)ConvertTo;

                if (typeResolver != null) {
                    var desiredType = typeResolver.Resolve (convertToString, services);

                    if (desiredType != null) {
                        result = Convert.ChangeType (result, desiredType);
                    }
                }
            }

            return result;
        }
    }
}
