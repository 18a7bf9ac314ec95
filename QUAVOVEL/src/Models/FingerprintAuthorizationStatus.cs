/*
 * Outcomes passed to the UnlockWithFingerprint callback.
 */
namespace QUAVOVEL.Models
{
	public enum FingerprintAuthorizationStatus
	{
		Autorized,
		Failed,
		CanceledByUser,
		CanceledBySystem,
		Unavailable
	}
}
