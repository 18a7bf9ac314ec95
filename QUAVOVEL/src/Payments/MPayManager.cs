using System;
using Newtonsoft.Json;
using QUAVOVEL.Dependencies;
using Xamarin.Forms;

namespace QUAVOVEL.Payments
{
	/// <summary>
	/// Sets up the MPay app infrastructure on all platforms and facilitates mobile payments. Don't use this class directly, rather through its wrappers that will detect the country.
	/// <remarks>The MPay class can only exist as a singleton due to the native MPay SDKs that comes as singletons on iOS and Android.</remarks>
	/// </summary>
	public class MPayManager
	{
		/// <summary>
		/// Holder for the platform-specific management instance.
		/// </summary>
		private IMPayManager internalManager = null;

		/// <summary>
		/// Gets the internal MPay manager.
		/// </summary>
		/// <value>The internal manager.</value>
		private IMPayManager InternalManager
		{
			// Resolved lazily on first use rather than in the constructor, so the platform
			// implementation only has to be registered before the first payment call, not before
			// SharedInstance is first read.
			get
			{
				if (internalManager == null)
				{
					// GlobalInstance means every caller shares one platform manager, which matches
					// the singleton native SDKs this class wraps.
					internalManager = DependencyService.Get<IMPayManager>(DependencyFetchTarget.GlobalInstance);
				}
				return internalManager;
			}
		}

		/// <summary>
		/// Gets or sets a value containing whether or not the platform has access to MPayApp.
		/// </summary>
		/// <value><c>true</c> if has MPay app; otherwise, <c>false</c>.</value>
		public bool HasMPayApp { get; private set; }

		/// <summary>
		/// Occurs when a mobile payment was successfully authorized.
		/// </summary>
		public event EventHandler<MPayMobilePaymentSuccessResult> PaymentSucceeded;

		/// <summary>
		/// Occurs when for some reason the payment request failed to authorize the payment.
		/// </summary>
		public event EventHandler<MPayMobilePaymentErrorResult> PaymentFailed;

		/// <summary>
		/// Occurs when the user canceled the mobile payment transaction. Can include backing out before entering required credentials, or closing the MPay app before its completed the transaction.
		/// </summary>
		public event EventHandler<MPayMobilePaymentCancelResult> PaymentCanceled;

		/// <summary>
		/// The lazy creation below has no locking, so two threads reading SharedInstance for the
		/// first time could each build an instance; first access is expected from one thread.
		/// </summary>
		private static MPayManager sharedInstance = null;

		/// <summary>
		/// Gets the shared instance of the MPay manager.
		/// </summary>
		/// <value>The shared instance.</value>
		public static MPayManager SharedInstance
		{
			get
			{
				if (sharedInstance == null)
				{
					sharedInstance = new MPayManager();
				}
				return sharedInstance;
			}
		}

		/// <summary>
		/// Sets up the MPay infrastructure on the platform for use. Needs to be called on the main thread on iOS before any MPay operation is initiated.
		/// </summary>
		public void SetUp()
		{
			// HasMPayApp stays false until SetUp runs, so RequestMPayAppInstallation called
			// earlier will always show the download prompt.
			HasMPayApp = InternalManager.SetUpMPay();
		}

		/// <summary>
		/// Initiate a mobile payment transaction.
		/// </summary>
		/// <param name="orderID">Order ID to be paid.</param>
		/// <param name="price">Price to be paid with this request.</param>
		/// <param name="country">Currency of the price, by country.</param>
		/// <param name="errorCallback">Block used for error logging.</param>
		public void BeginMobilePayment(string orderID, decimal price, MPayCountry country = MPayCountry.Norway, Action<MPayMobilePaymentErrorResult> errorCallback = null)
		{
			// BulkRef is left unset on this path; callers that need it must build an
			// MPayMobilePayment and use the other overload.
			BeginMobilePayment (new MPayMobilePayment { OrderID = orderID, Price = price, Country = country }, errorCallback);
		}

		/// <summary>
		/// Prompts the user to download the MPay app if its not installed.
		/// </summary>
		public void RequestMPayAppInstallation()
		{
			// Only prompts when SetUp found no wallet app; the flag is not refreshed here, so an
			// app installed after SetUp still counts as missing until SetUp runs again.
			if (HasMPayApp)
			{
				return;
			}

			InternalManager.ShowDownloadAppPrompt ();
		}

		/// <summary>
		/// Initiate a mobile payment transaction.
		/// </summary>
		/// <param name="payment">Payment structure with all the needed data in it.</param>
		/// <param name="errorCallback">Block used for error logging.</param>
		public void BeginMobilePayment(MPayMobilePayment payment, Action<MPayMobilePaymentErrorResult> errorCallback = null)
		{
			// The whole request, including order ID and price, is serialized into the log on every
			// payment.
			GMLog.Log ("Beginning MobilePay payment: {0}", JsonConvert.SerializeObject (payment));
			// When the caller supplies its own error callback, the PaymentFailed event is not
			// raised for errors reported through that callback.
			InternalManager.BeginPayment (payment, errorCallback ?? PaymentErrorCallback);
		}

		/// <summary>
		/// Invoked to notify of a successful payment transaction.
		/// </summary>
		/// <param name="successData">Payment receipt data.</param>
		public void PaymentSuccessCallback(MPayMobilePaymentSuccessResult successData)
		{
			GMLog.Log ("payment success: {0}", JsonConvert.SerializeObject (successData));

			// Handlers are read twice (check, then invoke); an unsubscribe from another thread
			// between the two could leave a null delegate.
			if (PaymentSucceeded != null)
			{
				PaymentSucceeded (this, successData);
			}
		}

		/// <summary>
		/// Invoked to notify of a canceled payment transaction.
		/// </summary>
		/// <param name="cancelData">Cancel data.</param>
		public void PaymentCancelCallback(MPayMobilePaymentCancelResult cancelData)
		{
			GMLog.Log ("payment canceled: {0}", JsonConvert.SerializeObject (cancelData));

			if (PaymentCanceled != null)
			{
				PaymentCanceled (this, cancelData);
			}
		}

		/// <summary>
		/// Invoked to notify of an error in the transaction.
		/// </summary>
		/// <param name="errorData">Error data.</param>
		public void PaymentErrorCallback(MPayMobilePaymentErrorResult errorData)
		{
			GMLog.Log ("payment error: {0}", JsonConvert.SerializeObject (errorData));

			if (PaymentFailed != null)
			{
				PaymentFailed (this, errorData);
			}
		}
	}
}
