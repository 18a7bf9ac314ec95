namespace QUAVOVEL.Payments
{
	/// <summary>
	/// Success validation data receipt from MPay when initiating a mobile payment transaction.
	/// </summary>
	public class MPayMobilePaymentSuccessResult
	{
		/// <summary>
		/// Gets or sets the order ID of the successful payment.
		/// </summary>
		/// <value>The order ID.</value>
		public string OrderID { get; set; }

		/// <summary>
		/// Gets or sets the transaction ID of the successful payment.
		/// </summary>
		/// <value>The transaction ID.</value>
		public string TransactionID { get; set; }

		/// <summary>
		/// Gets or sets the taken amount.
		/// </summary>
		/// <value>The taken amount.</value>
		public decimal TakenAmount { get; set; }

		/// <summary>
		/// Gets or sets the price.
		/// </summary>
		/// <value>The price.</value>
		public decimal Price { get; set; }

		/// <summary>
		/// Gets or sets the payment provider signature.
		/// </summary>
		/// <value>The signature.</value>
		public string Signature { get; set; }
	}
}
