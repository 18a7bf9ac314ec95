/*
 * Car states numbered from one, so zero matches no member.
 */
namespace QUAVOVEL.Models
{
	public enum GMCarStatus
	{
		Unknown = 1,
		Sent,
		Arrived,
		Canceled
	}
}
