/*
 * Holds compile-time payment settings: the URL scheme that payment callbacks return to, a switch
 * that turns MPay on, and the live and test MPay merchant IDs for Norway, Denmark and Finland.
 */
using Xamarin.Forms;
using QUAVOVEL.Storage;

namespace QUAVOVEL.Core
{	
	public static class ApplicationPaymentConfiguration
	{
		private const string PaymentCallbackBaseURLScheme = "selvino-pay";
		/// <summary>
		/// The public scheme is the private base with a suffix appended, so it always starts with
		/// the base scheme.
		/// </summary>
		public const string PaymentCallbackURLScheme = PaymentCallbackBaseURLScheme + "miderix";

        #region MPay configuration

        public const bool MPayEnabled = true;

        // Use the correct merchant ID for the assigned country
        public const string MPayMerchantID_NO = "YOUR_MPAY_MERCHANT_ID_NO";
        public const string MPayTestMerchantID_NO = "APPNO0000000000";

        public const string MPayMerchantID_DK = "";
        public const string MPayTestMerchantID_DK = "APPDK0000000000";

        public const string MPayMerchantID_FI = "";
        public const string MPayTestMerchantID_FI = "APPFI0000000000";

        #endregion
	}
}
