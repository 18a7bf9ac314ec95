using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Slider whose platform renderer reports moves by hand and raises ValueSet when the user lets go.
	/// </summary>
	public class GMSlider : Slider
	{
		public event EventHandler ValueSet;

		public void RaiseValueChangedManual(double from, double to)
		{
			Value = to;
		}

		public void RaiseValueSet()
		{
			ValueSet?.Invoke(this, EventArgs.Empty);
		}
	}
}
