/*
 * Currencies numbered from zero, with Unknown set apart at 9999.
 */
namespace QUAVOVEL.Models
{
	public enum Currency
	{
		NOK,
		USD,
		DKK,
		SEK,
		EUR,
		Unknown = 9999
	}
}
