/*
 * Authorization states, from unauthorized through authorized, expired, errors and a missing phone.
 */
namespace QUAVOVEL.Models
{
	public enum AuthorizationStatus
	{
		Unauthorized,
		NotValidated,
		Authorized,
		Expired,
		Error,
		WrongPassword,
		PhoneMissing
	}
}
