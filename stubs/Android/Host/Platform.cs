// Stand-in for the Android side of Xamarin.Forms (AndroidPlatformServices, the Android DeviceInfo and system resources):
// what Forms.Init sets up. The runtime platform is Android on a phone; the main thread is Host.MainLoop.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
	public sealed class Platform : IPlatformServices
	{
		static readonly HttpClient http = new HttpClient();
		static bool initialized;

		/// <summary>Called by Forms.Init: sets Device.PlatformServices, the device info and the system resources.</summary>
		public static void Init()
		{
			if (initialized) return;
			initialized = true;
			Device.PlatformServices = new Platform();
			Device.Info = new PhoneInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			Device.SetFlags(new string[0]);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
		}

		public bool IsInvokeRequired => !MainLoop.IsMainThread;

		public string RuntimePlatform => Device.Android;

		/// <summary>
		/// The theme is always Light here, unlike Android, which reports the system's light or dark
		/// setting.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

		public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLoop.StartTimer(interval, callback);

		public Ticker CreateTicker() => new MainLoop.Ticker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: case NamedSize.Caption: return 12;
				case NamedSize.Medium: case NamedSize.Subtitle: return 16;
				case NamedSize.Large: case NamedSize.Title: return 22;
				case NamedSize.Header: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

		/// <summary>Device.OpenUri: Android starts the browser (or dialer, mail...) with the address.</summary>
		public void OpenUriAction(Uri uri) => Screen.Intent("view " + uri);

		public void QuitApplication() => Screen.Print("app quit");

		/// <summary>Nothing is drawn: a rough text size (8 x 20 per character line) so that layouts get numbers.</summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as InputView)?.Text;
			var width = Math.Min(text == null ? 40 : 8 * text.Length, widthConstraint);
			// The size is an estimate from the text length, not a measurement of a native view as
			// on Android. For example, "Hello world" (11 characters) with a width constraint of 40
			// gives width 40 and ceil(88 / 40) = 3 lines, so the height is 20 + 20 * 2 = 60.
			return new SizeRequest(new Size(width, 20 + 20 * (text == null || width <= 0 ? 1 : Math.Ceiling(8.0 * text.Length / Math.Max(width, 8)) - 1)));
		}

		/// <summary>A 1080 x 1920 phone (360 x 640 dp), portrait.</summary>
		sealed class PhoneInfo : DeviceInfo
		{
			public PhoneInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
			public override Size PixelScreenSize => new Size(1080, 1920);
			public override Size ScaledScreenSize => new Size(360, 640);
			public override double ScalingFactor => 3;
		}

		/// <summary>Application storage: files under the app's data folder (setting ANDROID_DATA_DIR).</summary>
		sealed class Storage : IIsolatedStorageFile
		{
			static string Root => Directory.CreateDirectory(Path.Combine(Screen.DataDir, "files")).FullName;

			public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));

			public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

			public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));

			public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(Root, path))));

			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
				Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
		}
	}

	/// <summary>The Android theme's text styles behind Device.Styles.</summary>
	public sealed class SystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var dictionary = new ResourceDictionary();
			void Add(string key, double size) => dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
			Add(Device.Styles.TitleStyleKey, 22);
			Add(Device.Styles.SubtitleStyleKey, 16);
			Add(Device.Styles.BodyStyleKey, 14);
			Add(Device.Styles.CaptionStyleKey, 12);
			Add(Device.Styles.ListItemTextStyleKey, 16);
			Add(Device.Styles.ListItemDetailTextStyleKey, 14);
			return dictionary;
		}
	}
}
