using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Image that takes no touches. The platform renderer moves it up by YOffset (by half its
	/// height when YOffset is Auto and it is centered vertically), plus YOffsetFix.
	/// </summary>
	public class GMInactiveImage : Image
	{
		public GridLength YOffset { get; set; } = GridLength.Auto;
		public double YOffsetFix { get; set; }
	}
}
