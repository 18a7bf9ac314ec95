/*
 * Kinds of geocoded result; Unknown is zero, the default.
 */
namespace QUAVOVEL.Location
{
	public enum GeoType
	{
		Unknown,
		Address,
		StreetAddress,
		Establishment
	}
}
