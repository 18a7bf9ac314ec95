// Stand-in for Xamarin.Forms.Maps (not served by NuGet here): Distance, only the members 002 calls.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        public double Meters { get; }

        public Distance(double meters) { Meters = meters; }

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }
}
