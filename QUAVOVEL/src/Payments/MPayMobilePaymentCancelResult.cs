namespace QUAVOVEL.Payments
{
	/// <summary>
	/// Mobile payment cancel result to be passed back to homescreen apps.
	/// </summary>
	public class MPayMobilePaymentCancelResult
	{
		/// <summary>
		/// Gets or sets the order ID.
		/// </summary>
		/// <value>The order ID.</value>
		public string OrderID { get; set; }
	}
}
