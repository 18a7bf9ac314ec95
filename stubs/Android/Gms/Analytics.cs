// Stand-in for Android.Gms.Analytics (Google Analytics): 003 only holds these types in fields.
namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
	}

	public class Tracker : Java.Lang.Object
	{
	}
}
