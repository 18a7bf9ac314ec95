/*
 * Moves the map to a position with an optional zoom, and reads both back.
 */
using QUAVOVEL.Location;

namespace QUAVOVEL.Views
{
	public interface IGMMapPositionHandling
	{
		void SetCurrentMapPositionAndZoom(bool animated, GMPosition position, float? zoomLevel);

		GMPosition GetCurrentMapPosition();
		float GetCurrentMapZoomLevel();
	}
}
