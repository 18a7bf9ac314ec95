/*
 * Markup extension that returns the root object of the XAML being loaded when it is an Element.
 * Otherwise it returns a new plain object, and it throws when the provider or root service is
 * missing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.UI
{
	public class CurrentPageSourceExtension: IMarkupExtension
	{
		#region IMarkupExtension implementation

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			if (serviceProvider == null) {
				throw new ArgumentNullException ("serviceProvider");
			}

			var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
			if(rootObjectProvider == null) {
				throw new ArgumentException("serviceProvider does not provide an IRootObjectProvider" );
			}
			return rootObjectProvider.RootObject as Element ?? new object();
		}

		#endregion
	}
}
