// Stand-in for Mono.Android (Java.Net): Android is a device; not available here.
// Connections make real HTTP requests; like the device's hosts file, ANDROID_HOSTS
// ("name=127.0.0.1:port,...") sends a host name to this machine, over plain HTTP.
using System;
using System.Net.Http;
using System.Linq;

namespace Java.Net
{
	public enum HttpStatus
	{
		Ok = 200,
	}

	public class URL : Java.Lang.Object
	{
		internal readonly Uri Uri;

		public URL (string spec) { Uri = new Uri (spec); }

		public URLConnection OpenConnection () => new HttpConnection (this);

		public override string ToString () => Uri.ToString ();
	}

	public abstract class URLConnection : Java.Lang.Object
	{
		protected URLConnection (URL url) { Url = url; }

		public URL Url { get; }

		/// <summary>Milliseconds; 0 waits for ever.</summary>
		public int ConnectTimeout { get; set; }

		public abstract void Connect ();
	}

	public abstract class HttpURLConnection : URLConnection
	{
		protected HttpURLConnection (URL url) : base (url) { }

		public abstract HttpStatus ResponseCode { get; }
	}

	/// <summary>A GET request; redirects are followed as Java does by default.</summary>
	sealed class HttpConnection : HttpURLConnection
	{
		HttpStatus? status;

		public HttpConnection (URL url) : base (url) { }

		public override void Connect ()
		{
			if (status != null)
				return;
			var handler = new SocketsHttpHandler ();
			if (ConnectTimeout > 0)
				handler.ConnectTimeout = TimeSpan.FromMilliseconds (ConnectTimeout);
			using (var client = new HttpClient (handler))
			using (var request = new HttpRequestMessage (HttpMethod.Get, MapAddress (Url.Uri)))
			using (var response = client.Send (request, HttpCompletionOption.ResponseHeadersRead))
				status = (HttpStatus) (int) response.StatusCode;
		}

		static Uri MapAddress (Uri uri)
		{
			var entry = (Environment.GetEnvironmentVariable ("ANDROID_HOSTS") ?? "").Split (',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
				.Select (e => e.Split ('=', 2)).FirstOrDefault (e => e.Length == 2
					&& (uri.Host.Equals (e [0], StringComparison.OrdinalIgnoreCase) || uri.Host.EndsWith ("." + e [0], StringComparison.OrdinalIgnoreCase)));
			if (entry == null)
				return uri;
			var target = new Uri ("http://" + entry [1]);
			return new UriBuilder (uri) { Scheme = "http", Host = target.Host, Port = target.Port }.Uri;
		}

		public override HttpStatus ResponseCode {
			get {
				Connect ();
				return status.Value;
			}
		}
	}
}
