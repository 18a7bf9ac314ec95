/*
 * Payment methods with fixed integer values; AddNew sits apart at 128.
 */
namespace QUAVOVEL.Models
{
	public enum GMPaymentType : int
	{		
		Unknown = 0,
		InCar = 1,
		InApp = 2,
        MobilePay = 3,
        Vipps = 4,
        mCash = 5,
        PayPal = 6,
        AddNew = 128
	}
}
