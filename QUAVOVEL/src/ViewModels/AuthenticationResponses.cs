/*
 * Account kinds, with Unknown at -1, and authentication results, where OK is zero and the failure
 * codes follow in order.
 */
namespace QUAVOVEL.ViewModels
{
	public enum AccountType
	{
		Unknown = -1,
		PinAccount = 0,
        LegacyAccount = 1,
        NewAccount = 2,
	}

	public enum AuthResponse
	{
		OK = 0,
		UserAlreadyExists = 1,
		UserNotFound = 2,
		InvalidCode = 3,
		InvalidData = 4,
		InvalidPIN = 5,
		ServerError = 6,
		OtherError = 7
	}
}
