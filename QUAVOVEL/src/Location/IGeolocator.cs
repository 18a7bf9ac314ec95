/*
 * Gets the device position with a timeout and a cancellation token, and reverse geocodes a
 * position into an address.
 */
using Xamarin.Forms.Maps;
using System.Threading.Tasks;
using System.Threading;

namespace QUAVOVEL.Location
{
	public interface IGeolocator
	{
		Task<GMPosition> GetPositionAsync(int timeout, CancellationToken token);

		Task<GMAddress> ReverseGeocode (GMPosition position);

	}
}
