using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.Services;

namespace QUAVOVEL.Location
{
	/// <summary>
	/// Current position from the platform's IGeolocator (registered with DependencyService), and
	/// its address from the Geo service. Results are null when no fix arrives within the timeout.
	/// </summary>
	public class GMLocationManager
	{
		IGeolocator geolocator;

		public void SetUp()
		{
			if (geolocator == null)
				geolocator = DependencyService.Get<IGeolocator>();
		}

		/// <summary>
		/// timeout in milliseconds.
		/// </summary>
		public async Task<GMPosition> GetCurrentPositionAsync(int timeout, CancellationToken token)
		{
			SetUp();
			if (geolocator == null)
			{
				GMLog.Log("{0}", "No geolocator registered");
				return null;
			}

			return await geolocator.GetPositionAsync(timeout, token);
		}

		public async Task<GMAddress> GetCurrentAddressAsync(int timeout, CancellationToken token)
		{
			var position = await GetCurrentPositionAsync(timeout, token);
			if (position == null)
				return null;

			// a fix without a known address still gives its position
			return await new GMGeoService().GetDataForPosition(position, token) ?? new GMAddress(position);
		}
	}
}
