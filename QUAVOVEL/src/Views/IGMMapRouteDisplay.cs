/*
 * Map views that draw a route from an array of positions.
 */
using QUAVOVEL.Location;

namespace QUAVOVEL.Views
{
	public interface IGMMapRouteDisplay
	{		
		void SetRoute(GMPosition[] routeData);
	}
}
