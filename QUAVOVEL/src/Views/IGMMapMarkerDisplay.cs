/*
 * Map views that place from and to markers, a tracking marker keyed by car ID, nearby car markers
 * and custom image annotations.
 */
using System.Collections.Generic;
using QUAVOVEL.Location;
using QUAVOVEL.Maps;

namespace QUAVOVEL.Views
{
	public interface IGMMapMarkerDisplay
	{		
		void SetFromMarkerPosition(GMPosition position);
		
		void SetToMarkerPosition(GMPosition position);

        void SetTrackingMarkerPosition(string carID, GMPosition position);
		
		void SetNearbyCarMarkers(IEnumerable<QUAVOVEL.Models.GMCar> markers);

        void SetCustomImageAnnotations(IEnumerable<GMCustomImageAnnotation> annotations);
	}
}
