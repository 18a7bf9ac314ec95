using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Table view drawn by its own platform renderer (divider colour, empty section headers).
	/// </summary>
	public class GMTableView : TableView
	{
	}
}
