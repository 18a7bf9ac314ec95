/*
 * Fetches one order's car position and status from the "Tracking" service as a GMTracking.
 */
using System.Threading.Tasks;
using QUAVOVEL.Models;
using System.Collections.Generic;

namespace QUAVOVEL.Services
{
	public class GMTrackingService : GMBaseService
	{
		private const string CarIDKey = "CarID";
		private const string LatitudeKey = "Lat";
		private const string LongitudeKey = "Lng";
		private const string CarStatusKey = "Status";

		public GMTrackingService() : base("Tracking")
		{
		}

		public async Task<GMTracking> TrackOrder(string orderID)
		{
			var result = await Get<Dictionary<string, object>>(new Dictionary<string, object>{
					{IDParameter, orderID}
				});
			GMTracking tracking = null;
			// No reply or no car ID yields null. Once a car ID is present, Lat and Lng must be
			// boxed doubles and Status must parse as an integer; for example, 2 becomes
			// (GMCarStatus)2.
			if (result != null && result.ContainsKey(CarIDKey) && result[CarIDKey] != null)
			{
				tracking = new GMTracking
				{
					CarID = result[CarIDKey].ToString(),
					Latitude = (double)result[LatitudeKey],
					Longitude = (double)result[LongitudeKey],
					Status = (GMCarStatus)int.Parse(result[CarStatusKey].ToString()),
					OrderID = orderID
				};
			}
			return tracking;
		}
	}
}
