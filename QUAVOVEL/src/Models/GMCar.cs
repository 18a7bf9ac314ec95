/*
 * Holds one car's details as plain settable properties: the company, the driver, its position, the
 * order, the status and the ETA.
 */
using QUAVOVEL.Location;

namespace QUAVOVEL.Models
{
    public class GMCar : GMBaseModel
	{
		public string CarID { get; set; }
		public string CompanyID { get; set; }
		public string CompanyName { get; set; }
		public string CompanyLogoURL { get; set; }
		public float CompanyRating { get; set; }
		public GMPosition Position { get; set; }
		public string OrderID { get; set; }
		public string BookingReference { get; set; }
		public float ETA { get; set; }

		public string DriverName { get; set; }
		public string DriverPictureURL { get; set; }
		public float DriverRating { get; set; }
		public string PhoneNumber { get; set; }

		public GMCarStatus Status { get; set; }

		/// <summary>
		/// A new car starts with Unknown status and the given position.
		/// </summary>
		public GMCar(GMPosition position)
		{
			this.Status = GMCarStatus.Unknown;
			this.Position = position;
			// NaN means no ETA is known yet. It is not zero, so a zero ETA still stands out.
			this.ETA = float.NaN;
		}
	}
}
