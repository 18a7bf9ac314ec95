using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Row of a search result list: the GMListItem's title and subtitle.
	/// </summary>
	public class GMSearchResultCell : TextCell
	{
		public GMSearchResultCell()
		{
			this.SetBinding(TextProperty, "Title");
			this.SetBinding(DetailProperty, "Subtitle");
		}
	}
}
