using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Label that can shrink its text down to a minimum font size and can be tapped when
	/// interactive. Highlight and Dehighlight are set by the platform renderer.
	/// </summary>
	public class GMLabel : Label, IHighlightable
	{
		/// <summary>
		/// NaN means no minimum; MinimumFont is used then.
		/// </summary>
		public double MinimumFontSize { get; set; } = double.NaN;
		public Font MinimumFont { get; set; }
		public bool IsInteractive { get; set; }
		public float HitDetectionTolerance { get; set; }

		public Action Highlight { get; set; }
		public Action Dehighlight { get; set; }

		public event EventHandler Tapped;

		public void RaiseTapped()
		{
			Tapped?.Invoke(this, EventArgs.Empty);
		}
	}
}
