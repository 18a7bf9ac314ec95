using QUAVOVEL.Location;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Live state of the car serving an order.
	/// </summary>
	public class GMTracking
	{
		public string CarID { get; set; }
		public string OrderID { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public GMCarStatus Status { get; set; }
		public string ErrorMessage { get; set; }

		public GMPosition Position
		{
			get { return new GMPosition(Latitude, Longitude); }
		}
	}
}
