using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Label that opens LinkUrl when tapped; the platform renderer underlines it while touched
	/// when ShowUnderline is set.
	/// </summary>
	public class GMLinkLabel : Label
	{
		public string LinkUrl { get; set; }
		public bool ShowUnderline { get; set; }
		public float HitDetectionTolerance { get; set; }
	}
}
