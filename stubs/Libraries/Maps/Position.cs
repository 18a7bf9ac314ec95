// Stand-in for Xamarin.Forms.Maps (not served by NuGet here): Position, only the members 002 calls.
namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public double Latitude { get; }
        public double Longitude { get; }

        public Position(double latitude, double longitude)
        {
            Latitude = System.Math.Min(System.Math.Max(latitude, -90.0), 90.0);
            Longitude = longitude;
        }
    }
}
