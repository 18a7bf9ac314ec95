/*
 * Kinds of address: pick-up point, destination or POI.
 */
namespace QUAVOVEL.Location
{
	public enum AddressType
	{
		PickUpPoint,
		Destination,
		POI
	}
}
