/*
 * Card brands, with Unknown as the zero default.
 */
namespace QUAVOVEL.Models
{
	public enum GMCardType
	{
		Unknown,
		VISA,
		MC			
	}
}
