namespace QUAVOVEL.Payments
{
	/// <summary>
	/// Mobile payment error result to be passed back to homescreen apps.
	/// </summary>
	public class MPayMobilePaymentErrorResult
	{
		/// <summary>
		/// Gets or sets the error code.
		/// </summary>
		/// <value>The code.</value>
		public int Code { get; set; }

		/// <summary>
		/// Gets or sets the description of the error that occured.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets any additional error reason returned from MPay.
		/// </summary>
		/// <value>The failure reason.</value>
		public string FailureReason { get; set; }

		/// <summary>
		/// Gets or sets the recovery suggestion.
		/// </summary>
		/// <value>The recovery suggestion.</value>
		public string RecoverySuggestion { get; set; }

		/// <summary>
		/// Gets the error code as a <see cref="MPayErrorCode"/> value.
		/// </summary>
		/// <value>The error code.</value>
		public MPayErrorCode ErrorCode
		{
			get
			{
				// A plain cast: codes that match no MPayErrorCode member still yield a value, so a
				// switch over ErrorCode needs a default branch.
				return (MPayErrorCode)Code;
			}
		}
	}
}
