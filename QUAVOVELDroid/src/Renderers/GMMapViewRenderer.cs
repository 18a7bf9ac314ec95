/*
 * Renders the shared map view on Android with Google Maps. It turns off the map's own gestures and
 * feeds every intercepted touch into its own pan and pinch detectors, which move the camera
 * directly. It counts the fingers that are down so that only one of the two gestures is active at
 * a time, and it raises touch-down and touch-up on the Forms element. When the element is set, the
 * renderer gives it delegates for camera control, position and zoom queries, markers and route
 * drawing. The route is stored so that it can be drawn again after the markers reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;

using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Views;
using QUAVOVEL.Droid.Renderers;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMMapView), typeof(QUAVOVEL.Droid.Renderers.GMMapViewRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMMapViewRenderer : Xamarin.Forms.Maps.Android.MapRenderer
    {
        private GMMapView FormsElement;

        private GMMarkerManagerDroid MarkerManager;

        /// <summary>
        /// Both detectors receive every event from OnInterceptTouchEvent and are set up once the
        /// element is set.
        /// </summary>
        private Android.Views.GestureDetector scrollDetector;
        private Android.Views.ScaleGestureDetector zoomDetector;
        private PanGestureListener panListener;
        private PinchGestureListener pinchListener;
        /// <summary>
        /// Runs the whole setup each time an element is set. With no element, it returns before
        /// touching the map.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            // Do nothing if the element was't set
            if (Element == null)
                return;

            GMLog.CP("Map renderer setup");

            FormsElement = Element as GMMapView;

            var map = NativeGoogleMap;
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.MyLocationButtonEnabled = false;
            map.UiSettings.CompassEnabled = false;
            map.UiSettings.IndoorLevelPickerEnabled = false;
            map.UiSettings.MapToolbarEnabled = false;
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;
            // Turns off the built-in scroll and zoom gestures, so panning and pinching work only
            // through the listeners below.
            map.UiSettings.ScrollGesturesEnabled = false;
            map.UiSettings.ZoomGesturesEnabled = false;
            panListener = new PanGestureListener((e1, e2, x, y) =>
            {
                // Converts the camera target to a screen point, moves it by the scroll distance
                // and converts it back. A finger dragged 10 pixels left gives x = +10, so the
                // center moves 10 pixels right.
                var centerPos = NativeMap.CameraPosition.Target;
                var centerPoint = NativeMap.Projection.ToScreenLocation(centerPos);
                centerPoint.X += (int)Math.Round(x);
                centerPoint.Y += (int)Math.Round(y);
                var camera = CameraUpdateFactory.NewLatLng(NativeMap.Projection.FromScreenLocation(centerPoint));
                map.MoveCamera(camera);
            })
            {
                PanEnabled = true,
            };
            pinchListener = new PinchGestureListener((isScaleBegin, scale) =>
            {
                if (isScaleBegin)
                {
                    // The start of a pinch records the zoom and the visible bounds that later
                    // scale events are measured from.
                    InitialPinchZoom = NativeMap.CameraPosition.Zoom;
                    InitialPinchBounds = NativeMap.Projection.VisibleRegion.LatLngBounds;
                }
                else
                {
                    // Divides the starting span by the detector's ScaleFactor, so a factor of 2
                    // halves the span and zooms in.
                    var currentPinchSpan = InitialPinchBounds.SpanForBounds();
                    var newPinchSpan = new LatLng(currentPinchSpan.Latitude / scale, currentPinchSpan.Longitude / scale);
                    var newPinchZoom = GetZoomLevelForLngSpan(newPinchSpan.Longitude);

                    var oldPinchZoom = GetZoomLevelForLngSpan(currentPinchSpan.Longitude);
                    // Rescales the span-derived zoom by the ratio of the recorded camera zoom to
                    // the zoom derived from the starting span. With a 1024 pixel width, a 90
                    // degree span gives zoom 4 and 45 degrees gives 5; if the recorded zoom is 4,
                    // the result stays 5.
                    newPinchZoom /= oldPinchZoom / InitialPinchZoom;

                    // Clamps the result to the map's own zoom limits before moving the camera.
                    if (newPinchZoom < map.MinZoomLevel)
                        newPinchZoom = map.MinZoomLevel;
                    else if (newPinchZoom > map.MaxZoomLevel)
                        newPinchZoom = map.MaxZoomLevel;

                    var camera = CameraUpdateFactory.ZoomTo(newPinchZoom);
                    map.MoveCamera(camera);
                }
            })
            {
                PinchEnabled = true,
            };
            scrollDetector = new Android.Views.GestureDetector(Context, panListener);
            zoomDetector = new Android.Views.ScaleGestureDetector(Context, pinchListener);

            // Moves or animates the camera to a position, keeping the current zoom when none is
            // given. It does nothing while the map is unavailable.
            FormsElement.SetCurrentPositionAndZoom = (animated, position, zoom) =>
            {
                if (NativeGoogleMap == null) 
                    return;

                CameraUpdate camera = null;
                var pos = new LatLng(position.Latitude, position.Longitude);
                if (zoom.HasValue)
                {
                    camera = CameraUpdateFactory.NewLatLngZoom(pos, zoom.Value);
                }
                else
                {
                    camera = CameraUpdateFactory.NewLatLng(pos);
                }
                
                if (animated) NativeMap.AnimateCamera(camera);
                else NativeMap.MoveCamera(camera);
            };

            // Returns null while the map is unavailable; the zoom getter below returns NaN in the
            // same case.
            FormsElement.GetCurrentMapPosition = () => 
            {
                if (NativeGoogleMap == null)
                    return null;

                return new GMPosition(NativeMap.CameraPosition.Target.Latitude, NativeMap.CameraPosition.Target.Longitude);
            };
            FormsElement.GetCurrentMapZoom = () => 
            {
                if (NativeGoogleMap == null)
                    return float.NaN;

                return NativeMap.CameraPosition.Zoom;
            };

            // The marker manager owns every marker on the native map; the element's marker setters
            // go straight to it.
            MarkerManager = new GMMarkerManagerDroid(NativeMap);
            FormsElement.SetFromMarkerPosition = MarkerManager.SetFromMarker;
            FormsElement.SetToMarkerPosition = MarkerManager.SetToMarker;
            FormsElement.SetTrackingMarkerPosition = MarkerManager.SetCarMarker;
            FormsElement.SetNearbyCarMarkers = MarkerManager.SetNearbyCars;
            FormsElement.SetFlexxData = MarkerManager.SetFlexxStops;
            FormsElement.SetRoute = DrawRoute;
            NativeMap.MarkerClick += (sender, args) =>
            {
                // Raises selection only for markers the manager can map back to an annotation.
                var annotation = MarkerManager.GetAnnotation(args.Marker);
                if (annotation != null)
                    FormsElement.RaiseAnnotationSelected(annotation);
            };
            // A marker reload is followed by drawing the stored route again.
            MarkerManager.AfterMarkersReload = () =>
            {
                DrawRoute(RouteData);
            };
        }

        /// <summary>
        /// Returns null, instead of throwing, when reading NativeMap fails or gives null.
        /// </summary>
        private Android.Gms.Maps.GoogleMap NativeGoogleMap
        {
            get 
            {
                try
                {
                    if (NativeMap != null)
                        return NativeMap;
                }
                catch
                {
                    return null;
                }
                return null;
            }
        }

        private void DrawRoute(GMPosition[] routeData)
        {
            // Stores the route before the map check, so that a later marker reload can still draw
            // it.
            RouteData = routeData;

            if (NativeGoogleMap == null)
            {
                GMLog.CP("Map is null, exiting");
                return;
            }

            LatLng[] coords = null;

            // Builds coordinates only for two or more points. For fewer points, coords stays null
            // and the action below only removes the old line.
            if (routeData != null && routeData.Length > 1)
            {
                coords = routeData.Select(p => new LatLng(p.Latitude, p.Longitude)).ToArray();
            }

            // Removes the previous polyline first, so that at most one route line is on the map.
            var drawRoute = new System.Action(() => 
            {
                if (CurrentRoute != null) 
                {
                    CurrentRoute.Remove();
                    CurrentRoute = null;
                }

                // Not draw if no data or <= 1 point
                if (coords == null || coords.Length == 0)
                    return;

                var routeColor = Android.Graphics.Color.ParseColor("#8799c2");

                // Line width is 8 points converted to device pixels.
                var line = new PolylineOptions()
                              .InvokeWidth((float)QUAVOVEL.Core.App.Services.PlatformHelper
                                           .PointsToPixels(8))
                              .InvokeColor((int)routeColor)
                              .Add(coords.ToArray());

                CurrentRoute = NativeMap.AddPolyline(line);
            });
            // Removing and adding the polyline are posted to the main thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(drawRoute);
        }


        private Polyline CurrentRoute;

        private GMPosition[] RouteData;

        private const double GlobeWidth = 256;
        private static readonly double LN2 = Math.Log(2);

        private Android.Gms.Maps.Model.LatLngBounds InitialPinchBounds;

        private float InitialPinchZoom;

        /// <summary>
        /// Number of fingers counted as down on the map; the setter logs each change, showing the
        /// old and new values.
        /// </summary>
        private ushort _CapturedTouches;
        private ushort CapturedTouches
        {
            get { return _CapturedTouches; }
            set 
            {
                if (_CapturedTouches != value)
                {
                    GMLog.Log("Captured touches, was: {0}, is: {1}", CapturedTouches, value);
                    _CapturedTouches = value;
                }
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Counts fingers from the event action and then passes the event to both detectors.
            // Returning the base result lets the map keep receiving the events.
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                case MotionEventActions.Pointer2Down:
                case MotionEventActions.Pointer3Down:
                    // Touch-down is raised only for the first finger.
                    if (CapturedTouches == 0)
                    {
                        FormsElement.RaiseTouchDown(CreateMapTouchEventArgs(ev));
                    }
                    CapturedTouches++;

                    // One finger pans and two or more pinch.
                    panListener.PanEnabled = CapturedTouches <= 1;
                    pinchListener.PinchEnabled = CapturedTouches > 1;

                    break;

                // A cancel ends the whole gesture, so the count drops to zero at once.
                case MotionEventActions.Cancel:
                    // always reset, no matter the number of fingers currently touching the map
                    CapturedTouches = 0;
                    FormsElement.RaiseTouchUp(CreateMapTouchEventArgs(ev));

                    break;

                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                case MotionEventActions.Pointer2Up:
                case MotionEventActions.Pointer3Up:
                    if (CapturedTouches > 0)
                        CapturedTouches--;

                    // Only pinch is re-evaluated here; panning keeps the value set at the last
                    // down.
                    pinchListener.PinchEnabled = CapturedTouches > 1;

                    // Touch-up is raised only when the last finger lifts.
                    if (CapturedTouches == 0)
                    {
                        FormsElement.RaiseTouchUp(CreateMapTouchEventArgs(ev));
                    }

                    break;
            }
            scrollDetector.OnTouchEvent(ev);
            zoomDetector.OnTouchEvent(ev);
            return base.OnInterceptTouchEvent(ev);
        }

        private GMMapTouchEventArgs CreateMapTouchEventArgs(MotionEvent e)
        {
            // Returns null while the map is unavailable.
            if (NativeGoogleMap == null)
                return null;

            var target = NativeMap.CameraPosition.Target;
            var mapPosition = new GMPosition
            {
                Latitude = target.Latitude,
                Longitude = target.Longitude
            };

            // The visible span is packed with longitude as X and latitude as Y.
            var visibleSpan = NativeMap.Projection.VisibleRegion.LatLngBounds.SpanForBounds();
            var visibleZoom = new Xamarin.Forms.Point(visibleSpan.Longitude, visibleSpan.Latitude);


            // Touch coordinates arrive in pixels and are converted to density-independent units.
            var _helper = QUAVOVEL.Core.App.Services.PlatformHelper as GMPlatformHelperDroid;
            var eventX = _helper.GetDpFromPixels(e.GetX());
            var eventY = _helper.GetDpFromPixels(e.GetY());

            return new GMMapTouchEventArgs(mapPosition, new Xamarin.Forms.Point(eventX, eventY), 0f, visibleZoom);
        }


        /// <summary>
        /// Zoom is log2(view width / 256 / (longitude span / 360)). A 1024 pixel view showing 90
        /// degrees gives log2(16) = 4.
        /// </summary>
        private float GetZoomLevelForLngSpan(double lngSpan)
        {
            return (float)(Math.Log(Control.Width / GlobeWidth / (lngSpan / 360)) / LN2);
        }
    }


    /// <summary>
    /// Passes scroll distances to the handler only while PanEnabled is set.
    /// </summary>
    internal class PanGestureListener : Android.Views.GestureDetector.SimpleOnGestureListener
    { 
        System.Action<Android.Views.MotionEvent, Android.Views.MotionEvent, float, float> Handler;

        public bool PanEnabled;

        public PanGestureListener(System.Action<Android.Views.MotionEvent, Android.Views.MotionEvent, float, float> handler)
        {
            this.Handler = handler;
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            if (Handler != null && PanEnabled)
            {
                Handler(e1, e2, distanceX, distanceY);
            }
            // The scroll counts as consumed only while panning is enabled.
            return PanEnabled;
        }
    }

    internal class PinchGestureListener : Android.Views.ScaleGestureDetector.SimpleOnScaleGestureListener
    {
        System.Action<bool, float> Handler;

        public PinchGestureListener(System.Action<bool, float> handler)
        {
            this.Handler = handler;
        }

        public bool PinchEnabled { get; set; }

        /// <summary>
        /// Calls the handler with true at every pinch start, whether PinchEnabled is set or not, so
        /// the starting zoom and bounds are always recorded.
        /// </summary>
        public override bool OnScaleBegin(Android.Views.ScaleGestureDetector detector)
        {
            if (Handler != null)
            {
                Handler(true, detector.ScaleFactor);
            }
            return base.OnScaleBegin(detector);
        }

        /// <summary>
        /// Scale updates reach the handler only while PinchEnabled is set.
        /// </summary>
        public override bool OnScale(Android.Views.ScaleGestureDetector detector)
        {
            if (PinchEnabled)
            {
                if (Handler != null)
                {
                    Handler(false, detector.ScaleFactor);
                }
            }
            return base.OnScale(detector);
        }
    }

    /// <summary>
    /// Forwards touches to a handler and reports each one as consumed.
    /// </summary>
    internal class MapTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        System.Action<Android.Views.View, MotionEvent> Handler;

        public MapTouchListener(System.Action<Android.Views.View, MotionEvent> handler)
        {
            Handler = handler;
        }

        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            if (Handler != null)
            {
                Handler(v, e);
            }
            return true;
        }
    }
}
