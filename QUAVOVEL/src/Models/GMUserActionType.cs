/*
 * Kinds of user action numbered from one, so zero matches none.
 */
namespace QUAVOVEL.Models
{
	public enum GMUserActionType
    {		
		RateTrip = 1,
		PayForTrip = 2,
		ShowOrderSummary = 3,
		Generic = 4,
    }
}
