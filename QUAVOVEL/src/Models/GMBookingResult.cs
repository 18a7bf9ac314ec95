namespace QUAVOVEL.Models
{
	/// <summary>
	/// Answer to a booking: the order's ID and booking reference, or the server's error text.
	/// </summary>
	public class GMBookingResult
	{
		public string OrderID { get; set; }
		public string ReferenceID { get; set; }
		public string Error { get; set; }
	}
}
