/*
 * Holds the current annotation for each marker kind and rebuilds the whole marker layer whenever
 * one of them changes. Each `Set…` method replaces its state (null clears it) and asks for a
 * reload, which `PlatformHelper.InvokeAfter` runs 50 ms later. The reload clears the map and
 * `Annotations`, then adds the pickup, destination, tracked car, nearby cars and stops in that
 * order. Finally it calls `AfterMarkersReload`. `Map.Clear` removes everything drawn on the map,
 * so anything else on it has to be redrawn after a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Content;

using QUAVOVEL.UI;
using QUAVOVEL.Location;
using QUAVOVEL.Maps;
using QUAVOVEL.Views;
using QUAVOVEL.Droid.Dependencies;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Utils;
using QUAVOVEL.Models;
using QUAVOVEL.Services;

namespace QUAVOVEL.Droid.Renderers
{
    /// <summary>
    /// Keeps the pickup, destination, tracked car, nearby car and Flexx stop markers and redraws them all
    /// together on the Google map.
    /// </summary>
    class GMMarkerManagerDroid
    {
        GoogleMap Map;
        /// <summary>
        /// Filled only with Flexx stop annotations and their markers, and emptied on every reload.
        /// </summary>
        Dictionary<GMAnnotation, Marker> Annotations;

        /// <summary>
        /// Called at the end of every reload that gets past the clear step.
        /// </summary>
        public Action AfterMarkersReload { get; set; }

        GMFromAnnotation FromMarker;
        GMToAnnotation ToMarker;
        GMTrackingAnnotation CarMarker;
        List<GMCarAnnotation> NearbyCarMarkers;
        List<GMFlexxStopAnnotation> FlexxStopMarkers;

        public GMMarkerManagerDroid(GoogleMap map)
        {
            Map = map;
            Annotations = new Dictionary<GMAnnotation, Marker>();
        }

        /// <summary>
        /// Each call schedules its own rebuild, so several `Set…` calls in a row lead to several
        /// rebuilds.
        /// </summary>
        public void ReloadMarkers()
        {
			PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(50), ReloadMarkersInternal);
        }

		void ReloadMarkersInternal()
        {
			// A missing map is reported with app-state details, and nothing is drawn.
			if (Map == null)
            {
                GMLog.CP("Map is null, exiting");
                var exception = new NullReferenceException("Map is null");

                if (QUAVOVEL.Core.App.CurrentInstance != null) {
                    exception.AddDiagnosticData(string.Format("is app active = {0}", QUAVOVEL.Core.App.CurrentInstance.IsActive));
                    exception.AddDiagnosticData(string.Format("is app running = {0}", QUAVOVEL.Core.App.CurrentInstance.IsRunning));
                }

                Utils.InsightsHelper.ReportException(exception, false);

                return;
            }

			// If clearing throws, the error is reported and the redraw is skipped; the stored
			// marker state is kept for the next reload.
			try {
				Map.Clear();
				Annotations.Clear();
			} catch (Exception ex) {
                if (QUAVOVEL.Core.App.CurrentInstance != null) {
                    ex.AddDiagnosticData(string.Format("is app active = {0}", QUAVOVEL.Core.App.CurrentInstance.IsActive));
                    ex.AddDiagnosticData(string.Format("is app running = {0}", QUAVOVEL.Core.App.CurrentInstance.IsRunning));
                }
                Utils.InsightsHelper.ReportException(ex, false);
                return;
            }

            if (FromMarker != null) {
                AddMarker(FromMarker);
            }
            if (ToMarker != null) {
                AddMarker(ToMarker);
            }
            if (CarMarker != null) {
                AddMarker(CarMarker);
            }

            if (NearbyCarMarkers != null) {
                foreach (var item in NearbyCarMarkers) {
                    AddMarker(item);
                }
            }

            if (FlexxStopMarkers != null) {
                foreach (var item in FlexxStopMarkers) {
                    // Only stop markers are recorded, which is why `GetAnnotation` can resolve
                    // stops and no other marker kind.
                    Annotations[item] = AddMarker(item);
                }
            }

            if (AfterMarkersReload != null) {
                AfterMarkersReload();
            }
        }
        
        public void SetFromMarker(GMPosition position)
        {
            if (position != null) {
                FromMarker = new GMFromAnnotation {
                    Position = position
                };
            } else {
                FromMarker = null;
            }

			ReloadMarkers();
        }

		public void SetToMarker(GMPosition position)
        {
            if (position != null) {
                ToMarker = new GMToAnnotation {
                    Position = position
                };
            } else {
                ToMarker = null;
            }

			ReloadMarkers();
        }

        public void SetCarMarker(string carID, GMPosition position)
        {
            // The tracking marker needs both an ID and a position; a missing one clears it.
            if (position != null && carID != null) {
                CarMarker = new GMTrackingAnnotation(carID, position);
            } else {
                CarMarker = null;
            }

			ReloadMarkers();
        }

        public void SetNearbyCars(IEnumerable<GMCar> carData)
        {
            if (carData != null) {
                NearbyCarMarkers = carData.Select(c => new GMCarAnnotation(c)).ToList();
            } else {
                NearbyCarMarkers = null;
            }

			ReloadMarkers();
        }

        public void SetFlexxStops(IEnumerable<GMFlexxRoute> flexxData)
        {
            // A null result from `GetStopAnnotations` becomes null through `?.`, which clears the
            // stops.
            FlexxStopMarkers = GMFlexxRoute.GetStopAnnotations(flexxData)?.ToList();

			ReloadMarkers();
        }

        /// <summary>
        /// The annotation drawn as this marker, or null for a marker that nobody can select.
        /// </summary>
        public GMAnnotation GetAnnotation(Marker marker)
        {
            // Matches by marker `Id`. An unknown marker yields the default pair, whose `Key` is
            // null.
            return Annotations.FirstOrDefault(pair => pair.Value.Id == marker.Id).Key;
        }

        /// <summary>
        /// Chooses the icon drawable from the annotation's tag, following the cases as written;
        /// tracked and nearby cars share `marker_car`.
        /// </summary>
        int GetResourceForAnnotation(GMAnnotation item)
        {
            switch (item.Tag)
            {
				case GMAnnotation.FromTag:
					return Resource.Drawable.marker_destination;
                case GMAnnotation.ToTag:
                    return Resource.Drawable.map_pick_location;
				case GMAnnotation.CarTrackingTag:
					return Resource.Drawable.marker_car;
				case GMAnnotation.NearbyCarTag:
					return Resource.Drawable.marker_car;
				case GMAnnotation.FlexxStopTag:
					return Resource.Drawable.signpost;
				default:
                    return -1;
            }
        }

        /// <summary>
        /// Each marker is centered on its position, lies flat on the map, cannot be dragged and has
        /// a rotation of 0.
        /// </summary>
        Marker AddMarker(GMAnnotation annotation)
        {
			var rotation = 0.0f;

            var options = new MarkerOptions()
            	.SetPosition(new LatLng(annotation.Position.Latitude, annotation.Position.Longitude))
				.Anchor(0.5f, 0.5f)
				.Draggable(false)
				.Flat(true)
				.SetRotation(rotation)
				.SetTitle(annotation.Title)
                .SetIcon(BitmapDescriptorFactory.FromResource(GetResourceForAnnotation(annotation)));

            return Map.AddMarker(options);
        }
	}
}
