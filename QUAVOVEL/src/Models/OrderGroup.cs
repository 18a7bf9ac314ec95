/*
 * Order groups; PendingApproval, listed first, is zero and so is the default value.
 */
namespace QUAVOVEL.Models
{
	public enum OrderGroup
	{
		PendingApproval,
		Upcoming,
		Finished,
		Canceled,
		NoShow,
		Other		
	}
}
