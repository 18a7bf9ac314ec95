// Stand-in for Mono.Android (Android.Net, Android.Net.Http): Android is a device; not available here.
// The host's network interfaces count as one Wi-Fi network.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public static Uri Parse (string uriString) => new StringUri (uriString);

		sealed class StringUri : Uri
		{
			readonly string text;
			public StringUri (string text) { this.text = text; }
			public override string ToString () => text;
		}
	}

	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo (ConnectivityType type, bool connected) { Type = type; IsConnected = connected; }

		public ConnectivityType Type { get; }
		public bool IsConnected { get; }
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		internal ConnectivityManager () { }

		/// <summary>
		/// Any host interface that is up counts as a connected Wi-Fi network, and a mobile network
		/// is never reported, unlike a device, which gives its real network type.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo {
			get {
				var up = NetworkInterface.GetAllNetworkInterfaces ().Any (n => n.OperationalStatus == OperationalStatus.Up);
				return up ? new NetworkInfo (ConnectivityType.Wifi, true) : null;
			}
		}

		public NetworkInfo[] GetAllNetworkInfo ()
		{
			var up = NetworkInterface.GetAllNetworkInterfaces ().Any (n => n.OperationalStatus == OperationalStatus.Up);
			return new [] { new NetworkInfo (ConnectivityType.Wifi, up) };
		}
	}
}

namespace Android.Net.Http
{
	public class SslError : Java.Lang.Object
	{
	}
}
