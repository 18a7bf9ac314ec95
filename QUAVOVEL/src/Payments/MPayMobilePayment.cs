using QUAVOVEL.Models;

namespace QUAVOVEL.Payments
{
	/// <summary>
	/// Simple value container for an MPay mobile payment request.
	/// </summary>
	public class MPayMobilePayment : GMBaseModel
	{
		/// <summary>
		/// Gets or sets the order ID of the payment.
		/// </summary>
		/// <value>The order ID.</value>
		public string OrderID { get; set; }

		/// <summary>
		/// Gets or sets the price to be paid to settle the order.
		/// </summary>
		/// <value>The price.</value>
		public decimal Price { get; set; }

		/// <summary>
		/// Gets or sets the bulk ref.
		/// </summary>
		/// <value>The bulk ref.</value>
		public string BulkRef { get; set; }

		/// <summary>
		/// Gets or sets the country indicating the currency of the price and order.
		/// </summary>
		/// <value>The country.</value>
		public MPayCountry Country { get; set; }
	}
}
