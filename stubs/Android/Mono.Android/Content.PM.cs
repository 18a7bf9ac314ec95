// Stand-in for Mono.Android (Android.Content.PM): Android is a device; not available here.
// The installed package is the app's own assembly: its version is the package version.
using System;
using System.Reflection;

namespace Android.Content.PM
{
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
	}

	[Flags]
	public enum PackageInfoFlags
	{
	}

	public class PackageItemInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
	}

	public class ApplicationInfo : PackageItemInfo
	{
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public int VersionCode { get; set; }
		public string VersionName { get; set; }
	}

	public class PackageManager : Java.Lang.Object
	{
		readonly Assembly app;

		internal PackageManager (Assembly app) { this.app = app; }

		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			var v = app.GetName ().Version ?? new Version (1, 0);
			return new PackageInfo {
				PackageName = packageName,
				VersionName = v.ToString (2),
				VersionCode = v.Major * 10000 + v.Minor * 100 + Math.Max (v.Build, 0),
			};
		}
	}
}
