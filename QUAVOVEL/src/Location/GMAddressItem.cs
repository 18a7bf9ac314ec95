using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Location
{
	/// <summary>
	/// One line of the address search list: a search prediction (GeocodeID) or a known address.
	/// </summary>
	public class GMAddressItem : GMListItem
	{
		public GMAddress Address { get; set; }
		public GeoType AddressType { get; set; }
		public string FullAddress { get; set; }
		public string GeocodeID { get; set; }
	}
}
