/*
 * Outcomes of cancelling an order; Unknown is the zero default.
 */
namespace QUAVOVEL.ViewModels
{
    public enum OrderCancelResult
	{
		Unknown,
		Success,
		TooCloseToPickupTime,
		OtherError
	}
}
