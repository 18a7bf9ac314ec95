// Stand-in for Xamarin.Forms.Maps (not served by NuGet here): Map, only the members 002 calls.
namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public bool IsShowingUser { get; set; }

        /// <summary>The region last asked for; the platform renderer shows it.</summary>
        public MapSpan LastMoveToRegion { get; private set; }

        public Map(MapSpan region)
        {
            LastMoveToRegion = region;
        }

        public void MoveToRegion(MapSpan mapSpan)
        {
            LastMoveToRegion = mapSpan ?? throw new System.ArgumentNullException(nameof(mapSpan));
        }
    }
}
