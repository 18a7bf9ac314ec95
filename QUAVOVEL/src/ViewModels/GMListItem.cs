namespace QUAVOVEL.ViewModels
{
	/// <summary>
	/// A row of a result list, shown by GMSearchResultCell as title and subtitle. Index is the
	/// row's position in the list.
	/// </summary>
	public class GMListItem
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public int Index { get; set; }
	}
}
