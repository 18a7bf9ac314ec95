/*
 * Adds thirteen int constants to the partial MobilePay class, numbered 0 through 12 with no gaps.
 * Each constant's Register attribute ties it to the static Java field of the same upper-case name,
 * so C# code can compare an error code against these names instead of bare numbers.
 */
using Android.Runtime;

namespace DK.Pelleren.Mobilepay.Sdk
{
	public partial class MobilePay
	{
		/// <summary>
		/// As const fields, these values are copied into calling C# code when it is built, so
		/// changing one means rebuilding its callers.
		/// </summary>
		[Register ("ERROR_RESULT_CODE_UNKNOWN")]
		public const int ErrorResultCodeUnknown = 0;

		[Register ("ERROR_RESULT_CODE_INVALID_PARAMETERS")]
		public const int ErrorResultCodeInvalidParameters = 1;

		[Register ("ERROR_RESULT_CODE_MERCHANT_VALIDATION_FAILED")]
		public const int ErrorResultCodeMerchantValidationFailed = 2;

		[Register ("ERROR_RESULT_CODE_UPDATE_APP")]
		public const int ErrorResultCodeUpdateApp = 3;

		[Register ("ERROR_RESULT_CODE_MERCHANT_NOT_VALID")]
		public const int ErrorResultCodeMerchantNotValid = 4;

		[Register ("ERROR_RESULT_CODE_HMAC_NOT_VALID")]
		public const int ErrorResultCodeHmacNotValid = 5;

		[Register ("ERROR_RESULT_CODE_TIMEOUT")]
		public const int ErrorResultCodeTimeout = 6;

		[Register ("ERROR_RESULT_CODE_LIMITS_EXCEEDED")]
		public const int ErrorResultCodeLimitsExceeded = 7;

		[Register ("ERROR_RESULT_CODE_MERCHANT_TIMEOUT")]
		public const int ErrorResultCodeMerchantTimeout = 8;

		[Register ("ERROR_RESULT_CODE_INVALID_SIGNATURE")]
		public const int ErrorResultCodeInvalidSignature = 9;

		[Register ("ERROR_RESULT_CODE_SDK_IS_OUTDATED")]
		public const int ErrorResultCodeSdkIsOutdated = 10;

		[Register ("ERROR_RESULT_CODE_ORDER_ID_ALREADY_USED")]
		public const int ErrorResultCodeOrderIdAlreadyUsed = 11;

		[Register ("ERROR_RESULT_CODE_FRAUD_VALIDATION")]
		public const int ErrorResultCodeFraudValidation = 12;
	}
}
