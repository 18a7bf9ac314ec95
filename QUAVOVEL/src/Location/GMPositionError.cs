/*
 * Reasons a position lookup fails: unavailable or unauthorized.
 */
namespace QUAVOVEL.Location
{
	public enum GMPositionError
	{
		PositionUnavailable,
		Unauthorized
	}
}
