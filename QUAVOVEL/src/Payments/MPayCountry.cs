/*
 * MPay countries matching the NO, DK and FI merchant IDs; Autodetect is zero.
 */
namespace QUAVOVEL.Payments
{
	public enum MPayCountry
	{
		Autodetect,
		Norway,
		Denmark,
		Finland
	}
}
