namespace QUAVOVEL.Models
{
	/// <summary>
	/// Unknown is -1 so that an unset status is never read as a real one.
	/// </summary>
	public enum GMOrderStatus
	{
		Unknown = -1,   // this is actually an order status 0, but since we used its value
					    // as default for aux status, we will keep it the same as unknown
					    // so if aux status is provided but no status is provided, the 
					    // order will not have any valid status
					    // we need to do this mess because GMUserAction is serializable into note property
		Unassigned = 0,
		OnItsWay = 1,
		Finished = 2,
		Canceled = 3,
		Cancel_Pending = 4,
		Arrived = 5,
		PassengerOnBoard = 6,
		AtDestination = 7,
		Assigned = 8,
		NoShow = 9,
		Finished_NoPayment = 10,
		BookingServiceFailed = 11,
		PrePayOrder = 12,
		DeletedByAdminOrBooking = 13,
		CustomerIdentificationNeeded
	}
}
