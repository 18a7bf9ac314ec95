/*
 * Wraps the Xamarin.Forms map with route display and marker hooks whose real work is done by
 * delegates assigned from outside the class. Each wrapper method forwards to its delegate and does
 * nothing while that delegate is unset. A route lives in static fields shared by every instance
 * and is pushed out through SetRoute. CalculateMapSpanForRoute fits a route to the screen by
 * building a bounding-box span on a worker thread and handing it back on the main thread.
 * ShowEntireRoute caches that span per route and, on Android, also captures the camera the map
 * settled on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVOVEL.Location;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.Threading.Tasks;
using QUAVOVEL.Maps;
using Xamarin.Forms.Xaml;

using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using QUAVOVEL.Core;

namespace QUAVOVEL.Views
{
    public class GMMapView : global::Xamarin.Forms.Maps.Map
    {
        public const string TilesURLFormat =
            "http://tile.mapserver.example/osm/{0}/{1}/{2}/tile.png";

        public const string HiResTilesURLFormat =
            "http://tile.mapserver.example/osm/{0}/{1}/{2}/tile@2x.png";

        public static readonly GMPosition DefaultMapCenter =
            new GMPosition(64.540024, 18.105448);

        public static readonly OnPlatform<double> MapAnimationTime =
            new OnPlatform<double>() { iOS = 1.5, Android = 1.0, WinPhone = 1.0 };

        public event EventHandler<GMMapTouchEventArgs> TouchUp;
        public event EventHandler<GMMapTouchEventArgs> TouchDown;
        public event EventHandler<GMAnnotation> AnnotationSelected;
        public event EventHandler<GMAnnotation> AnnotationDeselected;

        public Func<GMPosition> GetCurrentMapPosition { get; set; }
        public Func<float> GetCurrentMapZoom { get; set; }

        public Xamarin.Forms.Maps.MapSpan InitialRegion
        {
            get;
            private set;
        }

        /// <summary>
        /// Outbound hooks into the drawn map; every wrapper below checks for null first, so an
        /// unset hook turns its wrapper into a no-op.
        /// </summary>
        public Action<GMPosition[]> SetRoute { get; set; }
        public Action<GMPosition[]> FitPoints { get; set; }
        public Action<Xamarin.Forms.Maps.MapSpan> ShowMapSpan { get; set; }
        public Action Invalidate { get; set; }
        public Action DestroyNativeElement { get; set; }
        public Action DeselectAllMarkers { get; set; }
        public Action<double> SetGoogleLogoBottomOffset { get; set; }

        public Action<bool, GMPosition, float?> SetCurrentPositionAndZoom { get; set; }

        public GMAnnotation SelectedAnnotation { get; private set; }

        //set to false to completely disable all touch events from firing
        public bool AreTouchEventsEnabled { get; set; }

        public Color RouteColor { get; set; }

        public const string RouteLineColor = "#8799c2";
        public const float RouteLineWidth = 8;

        public const float DefaultMapZoom = 4;

        /// <summary>
        /// Static, so the route and its cached fitting span are shared by all map instances:
        /// SetCurrentRoute on one map changes what ShowEntireRoute and HasRoute see on every other.
        /// </summary>
        static GMPosition[] Route;
        static Xamarin.Forms.Maps.MapSpan ViewForRoute;
        /// <summary>
        /// Camera captured after fitting a route, and the route array it belongs to;
        /// ShowEntireRoute reuses the camera only while the second field is the same array
        /// reference as Route.
        /// </summary>
        Tuple<GMPosition, float> AfterShowRoutePosition;
        GMPosition[] AfterShowRoutePositionRoute;

        /// <summary>
        /// Starts from the default center with a 2000 km radius and narrows to a 900 m radius
        /// around the current user's position when one exists.
        /// </summary>
        static Xamarin.Forms.Maps.MapSpan GetInitialMapSpan()
        {
            var initialSpan =
                Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(
                new Xamarin.Forms.Maps.Position(
                    DefaultMapCenter.Latitude,
                    DefaultMapCenter.Longitude),
                Xamarin.Forms.Maps.Distance.FromKilometers(2000));

            if (App.CurrentUser != null && App.CurrentUser.CurrentPosition != null)
                initialSpan = Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius (
                new Xamarin.Forms.Maps.Position(
                App.CurrentUser.CurrentPosition.Latitude, 
                App.CurrentUser.CurrentPosition.Longitude), 
                    Xamarin.Forms.Maps.Distance.FromMeters(900));

            return initialSpan;
        }

        public GMMapView() : 
            base(GetInitialMapSpan()) 
        {
            InitialRegion = GetInitialMapSpan();

            IsShowingUser = false;

            AreTouchEventsEnabled = true;

            RouteColor = Color.FromHex(RouteLineColor);
        }

        /// <summary>
        /// Touch events are dropped while AreTouchEventsEnabled is false; the annotation events
        /// below are not gated by it.
        /// </summary>
        public void RaiseTouchUp(GMMapTouchEventArgs args)
        {
            if (TouchUp != null && AreTouchEventsEnabled)
                TouchUp(this, args);
        }

        public void RaiseTouchDown(GMMapTouchEventArgs args)
        {
            if (TouchDown != null && AreTouchEventsEnabled)
                TouchDown(this, args);
        }


        public void RaiseAnnotationSelected(GMAnnotation annotation)
        {
            SelectedAnnotation = annotation;
            if (AnnotationSelected != null)
                AnnotationSelected(this, annotation);
        }

        /// <summary>
        /// Handlers receive the annotation stored by the last selection, not the argument, and
        /// SelectedAnnotation is cleared only after they return.
        /// </summary>
        public void RaiseAnnotationDeselected(GMAnnotation annotation)
        {
            if (AnnotationDeselected != null)
                AnnotationDeselected(this, SelectedAnnotation);

            SelectedAnnotation = null;
        }

        /// <summary>
        /// The span is computed asynchronously, so the move happens later on the main thread; an
        /// explicit null array makes CalculateMapSpanForRoute use the current route instead.
        /// </summary>
        public void FitAndShowPoints(params GMPosition[] points)
        {
            CalculateMapSpanForRoute(
                new Action<Xamarin.Forms.Maps.MapSpan>((Xamarin.Forms.Maps.MapSpan mapSpan) => { 
                MoveToRegion(mapSpan); }), points);
        }

        /// <summary>
        /// On iOS the move goes through the ShowMapSpan hook and is skipped if that hook is unset.
        /// This method hides rather than overrides the base one, so a call through a Map-typed
        /// reference reaches the base method directly.
        /// </summary>
        public void MoveToRegion(Xamarin.Forms.Maps.MapSpan region)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                if (ShowMapSpan != null)
                    ShowMapSpan(region);
            }
            else
                base.MoveToRegion(region);
        }


        /// <summary>
        /// Does nothing without a route; the first call after SetCurrentRoute computes and caches
        /// the span asynchronously, and later calls reuse it at once.
        /// </summary>
        public void ShowEntireRoute()
        {
            if (Route == null || Route.Length < 1)
                return;

            if (ViewForRoute == null)
            {
                CalculateMapSpanForRoute(
                    new Action<Xamarin.Forms.Maps.MapSpan>((Xamarin.Forms.Maps.MapSpan mapSpan) =>
                        {
                            ViewForRoute = mapSpan;
                            MoveToRegion(mapSpan);

                            AfterShowRoute();
                        }));
            }
            else
            {
                // Once a camera has been captured after fitting this route, it wins over the cached
                // span and the capture step is skipped.
                if (AfterShowRoutePosition != null && AfterShowRoutePositionRoute == Route)
                {
                    MoveToPosition(false, AfterShowRoutePosition.Item1, AfterShowRoutePosition.Item2);
                    return;
                }

                MoveToRegion(ViewForRoute);

                AfterShowRoute();
            }
        }

        /// <summary>
        /// Runs only on Android with both camera readers set. Route is read before the 750 ms wait
        /// so the capture is tagged with the route being shown; if SetCurrentRoute replaces it
        /// meanwhile, the reference check in ShowEntireRoute ignores the stale camera.
        /// </summary>
        async void AfterShowRoute()
        {
            if (GetCurrentMapPosition != null && GetCurrentMapZoom != null && 
                Device.OS == TargetPlatform.Android)
            {
                var route = Route;
                await Task.Delay(750);

                AfterShowRoutePositionRoute = route;

                AfterShowRoutePosition = 
                    new Tuple<GMPosition, float>(
                        GetCurrentMapPosition(), GetCurrentMapZoom());
            }
        }

        /// <summary>
        /// Clearing ViewForRoute forces the next ShowEntireRoute to recompute the span; a camera
        /// captured for the old array stays stored but no longer matches by reference.
        /// </summary>
        public void SetCurrentRoute(GMPosition[] route, bool adjustView = false)
        {
            Route = route;
            ViewForRoute = null;

            DisplayRoute(adjustView);
        }

        /// <summary>
        /// True for more than three points whatever their values; otherwise true only if two
        /// consecutive points differ by Equals. So [A] and [A, A] give false, [A, B] gives true,
        /// and four copies of A give true.
        /// </summary>
        public bool HasRoute()
        {
            if (Route != null)
            {
                if (Route.Length > 3)
                    return true;

                GMPosition prevP = null;
                foreach (var p in Route)
                {
                    if (prevP != null && !prevP.Equals(p))
                        return true;

                    prevP = p;
                }
            }

            return false;
        }

        /// <summary>
        /// The route is pushed to the SetRoute hook first; fitting the view is optional and, on
        /// Windows Phone, deferred by 300 ms through the platform helper.
        /// </summary>
        public void DisplayRoute(bool adjustMapView = false)
        {
            if (SetRoute != null)
                SetRoute(Route);

            if (adjustMapView)
            {
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    App.Services.PlatformHelper.InvokeAfter(
                        TimeSpan.FromMilliseconds(300),
                        ShowEntireRoute, true
                    );
                }
                else
                    ShowEntireRoute();
            }
        }

        public void ClearRoute()
        {
            Route = null;

            if (SetRoute != null)
                SetRoute(null);
        }

        public void CalculateMapSpanForNoRoute(GMPosition from, GMPosition to, Action<Xamarin.Forms.Maps.MapSpan> resultCallback)
        {
            if (resultCallback == null)
                return;
           
            CalculateMapSpanForRoute(resultCallback, new GMPosition[] { from, to });
        }

        /// <summary>
        /// With no route at all, the callback gets a 1500 m radius span around the current user,
        /// synchronously on the calling thread, or is not called when no user position is known.
        /// </summary>
        public void CalculateMapSpanForRoute(Action<Xamarin.Forms.Maps.MapSpan> resultCallback, GMPosition[] routeData = null)
        {
            if (resultCallback == null)
                return;

            if (routeData == null)
                routeData = Route;
                
            if (routeData == null)
            {
                // App.CurrentUser is null-checked here, as in GetInitialMapSpan.
                if (App.CurrentUser != null && App.CurrentUser.CurrentPosition != null)
                {
                    var mapSpan = Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(
                new Xamarin.Forms.Maps.Position(
                    App.CurrentUser.CurrentPosition.Latitude, 
                            App.CurrentUser.CurrentPosition.Longitude), 
                        new Xamarin.Forms.Maps.Distance(1500)
                    );

                    resultCallback(mapSpan);
                }
                return;
            }

            // The bounding box is worked out on a worker thread. The center is the left and bottom
            // edges plus half of each span, so a left longitude of 10 with a longitude span of 2
            // gives a center longitude of 11.
            Task.Run(
                () =>
                {
                    var rightPoint = routeData.MaxBy(p => p.Longitude);
                    var leftPoint = routeData.MinBy(p => p.Longitude);

                    var topPoint = routeData.MaxBy(p => p.Latitude);
                    var bottomPoint = routeData.MinBy(p => p.Latitude);

                    var longitudeDelta = 
                        GMPosition.GetLongitudeSpan(rightPoint, leftPoint);
                    var latitudeDelta = 
                        GMPosition.GetLatitudeSpan(topPoint, bottomPoint);

                    var longitude = leftPoint.Longitude + longitudeDelta / 2;
                    var latitude = bottomPoint.Latitude + latitudeDelta / 2;

                    var center = new Xamarin.Forms.Maps.Position(latitude, longitude);

                    var mapSpan = new Xamarin.Forms.Maps.MapSpan(center, latitudeDelta, longitudeDelta);

                    // WithZoom divides the degree spans by this factor, so a 2.0-degree latitude
                    // span becomes 2.1 degrees, leaving a margin around the outermost points.
                    mapSpan = mapSpan.WithZoom(0.95238095238095238095238095238095);

                    Device.BeginInvokeOnMainThread(() =>
                        resultCallback(mapSpan)
                    );
                });
        }

        public void MoveToPosition(bool animated, GMPosition position, float? zoomLevel = null)
        {
            if (SetCurrentPositionAndZoom != null)
                SetCurrentPositionAndZoom(animated, position, zoomLevel);
        }

        public void InvalidateControl()
        {
            if (Invalidate != null)
                Invalidate();
        }

        public void Destroy()
        {
            if (DestroyNativeElement != null)
                DestroyNativeElement();
        }

        #region Flexx

        /// <summary>
        /// Holds the caller's sequence itself, which is counted again on each
        /// ShouldReplaceFlexxData and IsShowingFlexxData call.
        /// </summary>
        IEnumerable<GMFlexxRoute> CurrentFlexxData { get; set; }

        #endregion

        #region GMMap Extension Routines

        /// <summary>
        /// Each Clear method below calls the same hook with null, so null is the removal signal
        /// these hooks receive.
        /// </summary>
        public Action<GMPosition> SetFromMarkerPosition { get; set; }
        public Action<GMPosition> SetToMarkerPosition { get; set; }
        public Action<string, GMPosition> SetTrackingMarkerPosition { get; set; }
        public Action<IEnumerable<GMCar>> SetNearbyCarMarkers { get; set; }

        public Action<IEnumerable<GMFlexxRoute>> SetFlexxData { get; set; }
        public Action<IEnumerable<GMCustomImageAnnotation>> SetCustomImageAnnotations { get; set; }

        public bool IsShowingFlexxData
        {
            get
            {
                return (CurrentFlexxData?.Count() ?? 0) > 0;
            }
        }

        public void SetCustomAnnotations(IEnumerable<GMCustomImageAnnotation> annotations)
        {
            if (SetCustomImageAnnotations != null)
                SetCustomImageAnnotations(annotations);
        }

        /// <summary>
        /// Keeps the current data only when both sets are non-empty, equal in count, and every
        /// current item matches one in the new set under GMFlexxRouteEqualityComparer, so
        /// reordering alone causes no refresh. Intersect yields distinct items, so {A, A} against
        /// {A, A} intersects to {A}, count 1 against 2, and is replaced.
        /// </summary>
        bool ShouldReplaceFlexxData(IEnumerable<GMFlexxRoute> newData)
        {
            if (newData == null || newData.Count() == 0)
                return true;

            if ((CurrentFlexxData?.Count() ?? 0) == 0)
                return true;

            int currentCount = CurrentFlexxData.Count();
            int newCount = newData.Count();
            if (currentCount == newCount)
            {
                int intersection = CurrentFlexxData.Intersect(newData, new GMFlexxRouteEqualityComparer()).Count();
                if (intersection == currentCount)
                {
                    return false;
                }
            }
            return true;
        }

        public void ShowFlexxData(IEnumerable<GMFlexxRoute> data)
        {
            if (!this.ShouldReplaceFlexxData(data))
            {
                return;
            }

            CurrentFlexxData = data;

            if (SetFlexxData != null)
                SetFlexxData(data);
        }


        public void SetFromMarker(GMPosition position)
        {
            if (SetFromMarkerPosition != null)
                SetFromMarkerPosition(position);
        }

        public void SetToMarker(GMPosition position)
        {
            if (SetToMarkerPosition != null)
                SetToMarkerPosition(position);
        }

        public void SetCarMarker(string carID, GMPosition position)
        {
            if (SetTrackingMarkerPosition != null)
                SetTrackingMarkerPosition(carID, position);
        }

        public void SetNearbyCars(IEnumerable<GMCar> cars)
        {
            if (SetNearbyCarMarkers != null)
                SetNearbyCarMarkers(cars);
        }

        public void ClearFromAnnotation()
        {
            if (SetFromMarkerPosition != null)
                SetFromMarkerPosition(null);
        }

        public void ClearToAnnotation()
        {
            if (SetToMarkerPosition != null)
                SetToMarkerPosition(null);
        }

        public void ClearCarAnnotation()
        {
            if (SetTrackingMarkerPosition != null)
                SetTrackingMarkerPosition(null, null);
        }

        public void ClearNearbyCars()
        {
            if (SetNearbyCarMarkers != null)
                SetNearbyCarMarkers(null);
        }

        public void DeselectAllAnnotations()
        {
            if (DeselectAllMarkers != null)
                DeselectAllMarkers();
        }

        public void SetGoogleLogoOffset(double bottomOffset)
        {
            SetGoogleLogoBottomOffset?.Invoke(bottomOffset);
        }
        #endregion
    }
}
