// Stand-in for Xamarin.Forms.Maps (not served by NuGet here): MapSpan, only the members 002 calls.
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        // mean earth radius 6371 km: one degree of latitude is about 111.2 km
        const double MetersPerDegreeLatitude = 6371000 * Math.PI / 180;

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var degrees = 2 * radius.Meters / MetersPerDegreeLatitude;
            return new MapSpan(center, degrees, degrees);
        }

        /// <summary>Zooms in by the factor (a factor below 1 widens the span).</summary>
        public MapSpan WithZoom(double zoomFactor)
        {
            return new MapSpan(Center, LatitudeDegrees / zoomFactor, LongitudeDegrees / zoomFactor);
        }
    }
}
