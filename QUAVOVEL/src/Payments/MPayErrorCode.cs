namespace QUAVOVEL.Payments
{
	public enum MPayErrorCode
	{
		/// <summary>
		/// Values below zero are set by the app; the positive ones are MPay result codes.
		/// </summary>
		AppNotInstalled = -2,
		Unknown = -1,
        /// <summary>
        /// Values are matched numerically, so they must not be renumbered.
        /// </summary>
        InvalidParameters = 1,/** Params are missing or have incorrect values */
        MerchantValidationFailed = 2,	/** Params are missing or have incorrect values */
        UpdateApp = 3, /** SDK+wallet are incompatible, user should install the latest version of wallet*/
        MerchantNotValid = 4, /** The calling app is not correct*/
        HmacNotValid = 5, /** HMAC of params is incorrect*/
        Timeout = 6, /** Not fixable error, see explanation */ 
        LimitsExceeded = 7, /** The wallet measant to decline payment because of some rule for users or merchant. Disallow the same operation to the user for some time*/
        MerchantTimeout = 8, /** Not fixable error. The merchant wallet cannot provide services in context*/
        InvalidSignature = 9, /** Not fixable error. The signature of result from server is not valid. Possible cause - MITM attack.*/
        SDKIsOutdated = 10,
        OrderIdAlreadyUsed = 11,
        PaymentRejectedFraud = 12
	}
}
