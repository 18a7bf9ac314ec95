using System;
using Xamarin.Forms;
using QUAVOVEL.Location;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// A touch on the map: the map position under the touch, the screen point, the zoom level
	/// and the visible span (longitude, latitude).
	/// </summary>
	public class GMMapTouchEventArgs : EventArgs
	{
		public GMPosition MapPosition { get; set; }
		public Point ScreenPoint { get; set; }
		public float ZoomLevel { get; set; }
		public Point VisibleSpan { get; set; }

		public GMMapTouchEventArgs(GMPosition mapPosition, Point screenPoint, float zoomLevel, Point visibleSpan)
		{
			MapPosition = mapPosition;
			ScreenPoint = screenPoint;
			ZoomLevel = zoomLevel;
			VisibleSpan = visibleSpan;
		}
	}
}
