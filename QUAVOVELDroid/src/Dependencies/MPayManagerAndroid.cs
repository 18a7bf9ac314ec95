/*
 * Runs MobilePay payments by way of MainActivity. BeginPayment stores the error callback and the
 * payment in static fields, then sends the notification. HandlePaymentResult is static and reads
 * those fields when the activity result arrives. It hands the result to a ResultCallback, which
 * reports success and cancel to MPayManager.SharedInstance, and errors go to the stored callback
 * or else the shared error callback. If no payment was begun first, the success price is 0 and the
 * cancel order id is null.
 */
using System;
using System.Globalization;
using Android.App;
using DK.Pelleren.Mobilepay.Sdk;
using DK.Pelleren.Mobilepay.Sdk.Model;
using QUAVOVEL.Core;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Models;
using QUAVOVEL.Payments;
using Xamarin.Forms;

[assembly: Dependency (typeof (MPayManagerAndroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	/// <summary>
	/// MobilePay on Android: payments and the app store page are started by MainActivity on the
	/// "BeginPayment" and "InstallApp" notifications, and the app's answer comes back through
	/// HandlePaymentResult.
	/// </summary>
	public class MPayManagerAndroid : IMPayManager
	{
		static Action<MPayMobilePaymentErrorResult> ErrorCallback;
		static MPayMobilePayment PendingPayment;

		public bool SetUpMPay ()
		{
			var mPay = MobilePay.Instance;
			if (mPay == null) {
				return false;
			}

			// The SDK is set up with the Norwegian merchant id. The method returns false when
			// there is no SDK instance and otherwise returns whether the app is installed.
			mPay.Init (ApplicationPaymentConfiguration.MPayMerchantID_NO, Country.Norway);
			return mPay.IsMobilePayInstalled (Forms.Context);
		}

		public void BeginPayment (MPayMobilePayment paymentData, Action<MPayMobilePaymentErrorResult> errorCallback)
		{
			ErrorCallback = errorCallback;
			PendingPayment = paymentData;
			App.Services.NotificationManager.Send (new GMNotification (paymentData), "BeginPayment");
		}

		public void ShowDownloadAppPrompt ()
		{
			App.Services.NotificationManager.Send (new GMNotification (), "InstallApp");
		}

		public static void HandlePaymentResult (Android.Content.Intent data, Result resultCode)
		{
			var mPay = MobilePay.Instance;
			if (mPay == null) {
				ReportError ((int)MPayErrorCode.Unknown, "MobilePay is not available");
				return;
			}

			mPay.HandleResult ((int)resultCode, data, new ResultCallback ());
		}

		static void ReportError (int code, string description)
		{
			// The callback stored by BeginPayment is used first. Without one, the shared manager's
			// error callback is used.
			var error = new MPayMobilePaymentErrorResult { Code = code, Description = description };
			(ErrorCallback ?? MPayManager.SharedInstance.PaymentErrorCallback) (error);
		}

		class ResultCallback : Java.Lang.Object, IResultCallback
		{
			public void OnSuccess (SuccessResult result)
			{
				// The amount is parsed from its text with the invariant culture, so "12.50" gives
				// 12.50m, and a missing amount gives 0.
				var amount = result.TakenAmount == null ? 0m : decimal.Parse (result.TakenAmount.ToString (), CultureInfo.InvariantCulture);
				MPayManager.SharedInstance.PaymentSuccessCallback (new MPayMobilePaymentSuccessResult {
					OrderID = result.OrderId,
					TransactionID = result.TransactionId,
					TakenAmount = amount,
					Price = PendingPayment != null ? PendingPayment.Price : 0m,
					Signature = result.Signature
				});
			}

			public void OnFailure (FailureResult result)
			{
				ReportError (result.ErrorCode, result.ErrorMessage);
			}

			public void OnCancel ()
			{
				// The cancel result carries the order id of the payment started last.
				MPayManager.SharedInstance.PaymentCancelCallback (new MPayMobilePaymentCancelResult { OrderID = PendingPayment != null ? PendingPayment.OrderID : null });
			}
		}
	}
}
