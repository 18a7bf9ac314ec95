using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Image that can be tapped when interactive. Highlight and Dehighlight are set by the
	/// platform renderer.
	/// </summary>
	public class GMImage : Image, IHighlightable
	{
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
