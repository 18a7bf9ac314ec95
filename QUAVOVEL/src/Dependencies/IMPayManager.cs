/*
 * Starts MPay payments: SDK setup, beginning a payment with an error callback, and an install
 * prompt.
 */
using System;

using QUAVOVEL.Payments;

namespace QUAVOVEL.Dependencies
{
	public interface IMPayManager
	{
		bool SetUpMPay();
		void BeginPayment(MPayMobilePayment paymentData, Action<MPayMobilePaymentErrorResult> errorCallback);
		void ShowDownloadAppPrompt();
	}
}
