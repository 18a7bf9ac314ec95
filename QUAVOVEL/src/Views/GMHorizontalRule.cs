using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Thin horizontal line in its Color.
	/// </summary>
	public class GMHorizontalRule : BoxView
	{
		public GMHorizontalRule()
		{
			HeightRequest = 1;
		}
	}
}
