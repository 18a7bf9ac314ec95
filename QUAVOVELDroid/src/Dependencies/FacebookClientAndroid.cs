/*
 * Works with Facebook through its web pages and the Graph API rather than through a native login.
 * GetLoginUri builds an OAuth dialog address that asks for a token, and BeginFBAuthorization opens
 * it in the browser. The token reaches this object only through SetAccessToken, and LogOut clears
 * it. GetGraphAsync sends each Graph request with that token and throws when there is no token or
 * the request fails, and the Begin methods turn this into a result or a false for their callbacks.
 * The callback manager is created on first use and dropped by Clean.
 */
using System;
using System.Net.Http;
using Android.App;
using Newtonsoft.Json.Linq;
using QUAVOVEL.Droid.Dependencies;
using QUAVOVEL.Models;
using QUAVOVEL.Social;
using Xamarin.Facebook;
using Xamarin.Forms;

[assembly: Dependency (typeof (FacebookClientAndroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	/// <summary>
	/// Facebook for the app: login and sharing through Facebook's web dialogs, profile and token
	/// checks through the Graph API. The app id is the string resource app_id.
	/// </summary>
	public class FacebookClientAndroid : IFacebookClient
	{
		const string GraphUrl = "https://graph.facebook.com/";
		const string LoginRedirectUrl = "https://www.facebook.com/connect/login_success.html";

		/// <summary>
		/// A single client, held in a static field, serves the Graph requests of every instance.
		/// </summary>
		static readonly HttpClient Http = new HttpClient ();

		/// <summary>
		/// Null or empty means logged out, which is what HasNativeAccessToken and GetGraphAsync
		/// test.
		/// </summary>
		string accessToken;
		ICallbackManager callbackManager;

		public ICallbackManager CallbackManager {
			get {
				if (callbackManager == null) {
					callbackManager = CallbackManagerFactory.Create ();
				}
				return callbackManager;
			}
		}

		public string GetAppID ()
		{
			return Android.App.Application.Context.GetString (Resource.String.app_id);
		}

		public string GetDisplayName ()
		{
			return Android.App.Application.Context.GetString (Resource.String.app_name);
		}

		public void BeginFBAuthorization (Activity activity)
		{
			Device.OpenUri (GetLoginUri ());
		}

		public Uri GetLoginUri ()
		{
			// With response_type=token, the dialog returns the token to LoginRedirectUrl. The
			// permissions are joined with commas, so permissions a and b give scope=a,b.
			return new Uri (string.Format ("https://www.facebook.com/dialog/oauth?client_id={0}&redirect_uri={1}&response_type=token&scope={2}",
				Uri.EscapeDataString (GetAppID ()), Uri.EscapeDataString (LoginRedirectUrl), string.Join (",", FacebookManager.RequiredPermissions)));
		}

		public void SetAccessToken (string accessToken)
		{
			this.accessToken = accessToken;
		}

		public bool HasNativeAccessToken ()
		{
			return !string.IsNullOrEmpty (accessToken);
		}

		public void LogOut ()
		{
			accessToken = null;
		}

		public void Clean ()
		{
			callbackManager = null;
		}

		/// <summary>
		/// Reports whether Facebook still accepts the token.
		/// </summary>
		public async void BeginRefreshToken (Action<bool> callback)
		{
			// Without a token no request is made and the answer is false. Any exception from the
			// check is logged and also gives false.
			var valid = false;
			if (HasNativeAccessToken ()) {
				try {
					valid = (await GetGraphAsync ("me?fields=id")) != null;
				} catch (Exception ex) {
					GMLog.Log ("Facebook token check failed: {0}", ex.Message);
				}
			}
			callback (valid);
		}

		public async void BeginGetFBProfile (Action<FacebookManager.FacebookResult<GMUserProfile>> callback)
		{
			FacebookManager.FacebookResult<GMUserProfile> result;
			try {
				// Without a token GetGraphAsync throws, and the catch below turns that into a
				// failed result carrying the message.
				var me = await GetGraphAsync ("me?fields=id,name,email");
				var id = (string)me ["id"];
				result = FacebookManager.FacebookResult<GMUserProfile>.CreateSuccessResult (new GMUserProfile {
					ID = id,
					Name = (string)me ["name"],
					Email = (string)me ["email"],
					PictureURL = GraphUrl + id + "/picture?type=large"
				});
				result.AccessToken = accessToken;
			} catch (Exception ex) {
				result = new FacebookManager.FacebookResult<GMUserProfile> { Success = false, Error = ex.Message, ErrorMessage = ex.Message };
			}
			callback (result);
		}

		public void BeginShare (string contentDescription, Uri link)
		{
			Device.OpenUri (new Uri (string.Format ("https://www.facebook.com/sharer/sharer.php?u={0}&quote={1}",
				Uri.EscapeDataString (link.ToString ()), Uri.EscapeDataString (contentDescription ?? string.Empty))));
		}

		async System.Threading.Tasks.Task<JObject> GetGraphAsync (string query)
		{
			if (!HasNativeAccessToken ()) {
				throw new InvalidOperationException ("No Facebook access token");
			}
			// The query must already contain '?', because the token is appended with '&'. For
			// example, "me?fields=id" becomes GraphUrl + "me?fields=id&access_token=…".
			var response = await Http.GetAsync (GraphUrl + query + "&access_token=" + Uri.EscapeDataString (accessToken));
			var body = await response.Content.ReadAsStringAsync ();
			if (!response.IsSuccessStatusCode) {
				// An unsuccessful status becomes an exception with the code and body, so callers
				// report it as a failure.
				throw new InvalidOperationException ("Facebook answered " + (int)response.StatusCode + ": " + body);
			}
			return JObject.Parse (body);
		}
	}
}
