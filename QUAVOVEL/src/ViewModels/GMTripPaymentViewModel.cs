using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Payments;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	/// <summary>
	/// Pays, or declines, a finished trip the server asks the user to pay (the PayForTrip action).
	/// Every request names the payment by PaymentData.ToFromOrderID; callbacks run on the main
	/// thread.
	/// </summary>
	public class GMTripPaymentViewModel : GMBaseViewModel
	{
		GMCreditCardViewModel paymentMethod;

		public GMPayForTripUserAction PaymentData { get; private set; }

		public bool CanDeclinePayment { get; } = true;

		public string PaymentMethodLoadingMessage { get; private set; }

		/// <summary>
		/// The card, or MobilePay, chosen to pay with.
		/// </summary>
		public GMCreditCardViewModel PaymentMethod
		{
			get { return paymentMethod; }
			set
			{
				paymentMethod = value;
				PaymentMethodLoadingMessage = LocalizationHelper.GetLocalizedString(value?.Card == GMCreditCard.MobilePay ? "Payment_MobilePay_Message" : "Payment_Card_Message");
				NotifyPropertyChanged(nameof(PaymentMethod));
			}
		}

		public GMTripPaymentViewModel(GMPayForTripUserAction data)
		{
			PaymentData = data;
		}

		/// <summary>
		/// Tells the server which kind of payment is coming: a stored card or MobilePay.
		/// </summary>
		public void BeginSetPaymentMethod(Action success, Action failure)
		{
			var paymentType = PaymentMethod.Card.PaymentType;
			Run(service => service.SetPaymentMethodForOrder(PaymentData.ToFromOrderID, paymentType), success, failure);
		}

		/// <summary>
		/// Charges the chosen stored card.
		/// </summary>
		public void BeginDIBSPayment(Action success, Action failure)
		{
			var cardID = PaymentMethod.Card.Id;
			Run(service => service.AcceptPaymentForOrder(PaymentData.ToFromOrderID, cardID), success, failure);
		}

		public void DeclinePayment(Action success, Action failure)
		{
			Run(service => service.DeclinePaymentForOrder(PaymentData.ToFromOrderID), success, failure);
		}

		/// <summary>
		/// The MobilePay request for the trip; the currency decides the MobilePay country.
		/// </summary>
		public MPayMobilePayment PrepareMPayData()
		{
			MPayCountry country;
			switch ((PaymentData.Currency ?? string.Empty).ToUpperInvariant())
			{
				case "NOK": country = MPayCountry.Norway; break;
				case "DKK": country = MPayCountry.Denmark; break;
				case "EUR": country = MPayCountry.Finland; break;
				default: country = MPayCountry.Autodetect; break;
			}

			return new MPayMobilePayment
			{
				OrderID = PaymentData.ToFromOrderID,
				Price = PaymentData.Amount,
				BulkRef = PaymentData.BookingReference,
				Country = country,
			};
		}

		void Run(Func<GMPaymentsService, Task> call, Action success, Action failure)
		{
			IsLoading = true;
			Task.Run(async () =>
			{
				bool result = false;
				try
				{
					await call(new GMPaymentsService());
					result = true;
				}
				catch (Exception e)
				{
					InsightsHelper.ReportException(e);
					ErrorHelper.LogError("Payment error", "Payment request for {0} failed: {1}", PaymentData.ToFromOrderID, e);
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					IsLoading = false;
					(result ? success : failure)?.Invoke();
				});
			});
		}
	}
}
