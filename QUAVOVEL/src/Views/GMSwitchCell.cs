using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Switch cell with the text font and padding its platform renderer applies.
	/// </summary>
	public class GMSwitchCell : SwitchCell
	{
		public string FontFamily { get; set; }
		public Thickness ExpectedPadding { get; set; }
	}
}
