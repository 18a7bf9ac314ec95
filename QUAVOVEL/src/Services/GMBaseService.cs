/*
 * Builds and sends the JSON and multipart HTTP requests for every derived service, and turns each
 * response into raw bytes, a string or a deserialized object. Derived classes call Get, Post, Put
 * or Delete, which go through Send for retries and reauthorization, and Send calls
 * SendAndGetRawResponse to build the address and headers and make the call with Flurl. The base
 * address, user agent, app version and reauthorization flag are static, so all service instances
 * share them. The Last* properties are overwritten on each request, which lets callers inspect the
 * latest status, URL and error body after a failure.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using QUAVOVEL.Models;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Flurl.Http;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using QUAVOVEL.Utils;
using static QUAVOVEL.Core.AppServiceAccessors;
using System.Linq;
using System.Globalization;

namespace QUAVOVEL.Services
{
    public abstract class GMBaseService
    {
        /// <summary>
        /// Key under which HandleWebException stores the server's error body in the exception's
        /// Data dictionary.
        /// </summary>
        public const string ResponseKey = "ErrorResponse";
        /// <summary>
        /// JSON property read by GetLastServerErrorMessage from an error body.
        /// </summary>
        protected const string ServerMessageKey = "Message";

        #region Service Config + Headers

        private const string BaseURL = "https://api.service.example/api/";
        private const string SandboxBaseURL = "https://staging.service.example/api/";

        public const string ServerDateFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz";
        public const string ServerShortDateFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Parameter name handled specially: it becomes a path segment instead of a query or body
        /// value.
        /// </summary>
        protected const string IDParameter = "id";

        private const string AuthHeader = "Authorization";
        private const string ClientHeader = "X-Client-Quavovel";
        private const string CompanyIDHeader = "X-QUAVOVEL-Company-ID";
        private const string VersionHeader = "X-Client-Version";
        private const string AppCodenameHeader = "X-Client-Codename";
        private const string LanguageHeader = "X-Client-Language";

        /// <summary>
        /// True by default; when a derived class sets it to false, a 401 response no longer
        /// triggers Reauthorize inside Send.
        /// </summary>
        protected bool AllowReauthorize { get; set; }

        /// <summary>
        /// Timeout in seconds, used when a request passes no timeout of its own.
        /// </summary>
        private const int DefaultTimeout = 60;

        /// <summary>
        /// Static, so the value is filled once by the first constructor call and then reused by
        /// every instance.
        /// </summary>
        private static string UserAgent;
        private static string AppVersion;

        /// <summary>
        /// Service root, ending in a slash; it stays null if the constructor cannot combine the
        /// base address with the service name.
        /// </summary>
        protected readonly Uri ServiceUri;

        #endregion

        #region Last server response details

        public HttpStatusCode LastStatusCode { get; private set; }
        public string LastServerErrorResponse { get; private set; }
        public string LastRequestURL { get; private set; }
        public WebExceptionStatus LastExceptionStatus { get; private set; }
        /// <summary>
        /// Not set anywhere in this class; derived classes fill it so that GetDiagnosticData can
        /// report it.
        /// </summary>
        public Dictionary<string, object> LastSentParameters { get; protected set; }

        #endregion

        #region Live construtor

        /// <summary>
        /// Shared by all instances; while true, Send starts no further Reauthorize calls.
        /// </summary>
        private static bool isReauthorizing;
        private Func<string> AuthTokenProvider;
        private static bool useStaging;

        #endregion

        public static void UseStaging()
        {
            useStaging = true;
        }

        /// <summary>
        /// Keeps only scheme and authority, so the "/api/" path of the active base address is
        /// dropped.
        /// </summary>
        public static string GetCurrentUrlString()
        {
            var url = GetBaseUri();
            return url.Scheme + "://" + url.Authority;
        }

        public static string GetLiveUrlString()
        {
            var url = new Uri(BaseURL);
            return url.Scheme + "://" + url.Authority;
        }

        public static string GetSandboxUrlString()
        {
            var url = new Uri(SandboxBaseURL);
            return url.Scheme + "://" + url.Authority;
        }

        #region Service Construtors

        /// <summary>
        /// UseStaging is one-way for the process lifetime; nothing here switches back to the live
        /// address. The setting QUAVOVEL_API_URL (e.g. "http://127.0.0.1:5000/api/") replaces the
        /// live address when set.
        /// </summary>
        public static Uri GetBaseUri()
        {
            // When staging is on, it wins over this setting, because the check below replaces
            // whatever address was built here.
            var setting = Environment.GetEnvironmentVariable("QUAVOVEL_API_URL");
            var baseURL = new Uri(string.IsNullOrEmpty(setting) ? BaseURL : setting);
            if (useStaging)
            {
                baseURL = new Uri(SandboxBaseURL);
            }

            return baseURL;
        }


        /// <summary>
        /// Relative resolution against a base ending in "/api/" turns serviceName "users" into
        /// ".../api/users/"; the trailing slash added here lets later relative parts be appended
        /// instead of replacing the last segment.
        /// </summary>
        public GMBaseService(string serviceName, Func<string> authTokenProvider)
        {
            AllowReauthorize = true;
            Uri result;
            if (Uri.TryCreate(GetBaseUri(), serviceName + "/", out result))
            {
                ServiceUri = result;
            }

            if (UserAgent == null)
            {
                UserAgent = PlatformHelper.GetUserAgent();
            }

            if (AppVersion == null)
            {
                AppVersion = PlatformHelper.GetAppVersion();
            }

            AuthTokenProvider = authTokenProvider;
        }

        public GMBaseService(string serviceName) : this(serviceName, null)
        {
        }

        #endregion

        #region General purpose request sending

        /// <summary>
        /// Builds the final address from ServiceUri, serviceMethod and parameters, adds the client
        /// headers and bearer token, and sends the request, showing the busy indicator for its
        /// whole duration. It returns the body bytes, or null when there is no body or
        /// serviceMethod cannot be resolved; exceptions are logged and rethrown to Send.
        /// </summary>
        protected async Task<byte[]> SendAndGetRawResponse(string httpMethod,
                                                     Dictionary<string, object> requestParameters = null,
                                                     string serviceMethod = null,
                                                     string expectedContentType = "application/json",
                                                     List<GMAttachment> attachments = null,
                                                     System.Threading.CancellationToken? cancelToken = null,
                                                     TimeSpan? timeout = null)
        {
            var fullUri = ServiceUri;
            bool isGET = httpMethod.ToUpper().Equals("GET");
            bool isPOST = httpMethod.ToUpper().Equals("POST");
            bool isPUT = httpMethod.ToUpper().Equals("PUT");
            // Any method other than GET, POST or PUT is sent as a DELETE.
            bool isDELETE = !isGET && !isPOST && !isPUT;

            if (serviceMethod != null)
            {
                if (!Uri.TryCreate(ServiceUri, serviceMethod, out fullUri))
                {
                    return null;
                }
            }

            Dictionary<string, object> parameters = null;

            if (requestParameters != null)
            {
                // Works on a copy, so removing "id" below, or in GetQueryStringForParameters,
                // leaves the caller's dictionary unchanged.
                parameters = new Dictionary<string, object>(requestParameters);

                if (isGET)
                {
                    var uriStr = fullUri.ToString();
                    // The query string starts with "/" when an id is present, so a trailing slash
                    // is stripped first: ".../users/" plus "/5?x=1" gives ".../users/5?x=1".
                    if (uriStr.EndsWith("/"))
                    {
                        uriStr = uriStr.Substring(0, uriStr.Length - 1);
                    }
                    fullUri = new Uri(uriStr + GetQueryStringForParameters(parameters));
                }
                else
                {
                    if (parameters.ContainsKey(IDParameter))
                    {
                        // Standard relative resolution: with ".../users/" and id 5 the address
                        // becomes ".../users/5". The id is then removed so it is not sent again in
                        // the JSON body.
                        fullUri = new Uri(fullUri, parameters[IDParameter].ToString());
                        parameters.Remove(IDParameter);
                    }
                }
            }

            var acceptHeader = "application/json";
            if (attachments != null)
            {
                acceptHeader = "application/octet-stream";
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(ClientHeader, UserAgent);
            headers.Add("Accept", acceptHeader);
            headers.Add(VersionHeader, AppVersion);
            headers.Add(AppCodenameHeader, AppCodename.El_Paso.ToString());
            var culture = CultureInfo.CurrentUICulture;
            if (culture != null)
            {
                headers.Add(LanguageHeader, culture.Name);
            }

			var companyId = "YOUR-COMPANY-ID";
            if (!string.IsNullOrEmpty(companyId))
            {
                headers.Add(CompanyIDHeader, companyId);
            }

            var client = fullUri.AbsoluteUri.WithHeaders(headers);
            // Null when the user is unauthorized and no token provider was given; the request then
            // goes out without a bearer token.
            var token = GetAuthorizationToken();
            
            if (token != null)
            {
                client = client.WithOAuthBearerToken(token);
            }

            if (timeout != null)
            {
                // Whole seconds only: a 1.5 second timeout becomes 1, and anything under a second
                // becomes 0.
                client = client.WithTimeout((int)timeout.Value.TotalSeconds);
            }
            else
            {
                client = client.WithTimeout(DefaultTimeout);
            }

            GMLog.Log("Sending {0} request to {1}", httpMethod, fullUri);
            // Kept for the "Received response" log in Send and for callers that inspect the failed
            // address.
            LastRequestURL = fullUri.ToString();
            byte[] response = null;

            PlatformHelper.ShowBusyIndicator();
            try
            {
                // Attachments on a GET are ignored and the plain GET branch below runs instead.
                if (!isGET && attachments != null)
                {
                    MultipartFormDataContent multiPartcontent = new MultipartFormDataContent();
                    foreach (var attachment in attachments)
                    {
                        var content = new StreamContent(new MemoryStream(attachment.Data), attachment.Data.Length);
                        multiPartcontent.Add(content, attachment.Name, attachment.FileName);
                    }

                    // The multipart body goes out as POST when the method is POST, and as PUT
                    // otherwise.
                    HttpResponseMessage httpResponse = await client.SendAsync(isPOST ? HttpMethod.Post : HttpMethod.Put, multiPartcontent, cancelToken ?? CancellationToken.None);
                    if (httpResponse.Content != null)
                    {
                        response = await httpResponse.Content.ReadAsByteArrayAsync();
                    }
                }
                else
                {
                    HttpResponseMessage httpResponse = null;
                    if (isGET)
                    {
                        httpResponse = await client.GetAsync(cancelToken ?? CancellationToken.None);
                    }
                    else if (isPOST)
                    {
                        httpResponse = await client.PostJsonAsync(parameters, cancelToken ?? CancellationToken.None);
                    }
                    else if (isPUT)
                    {
                        httpResponse = await client.PutJsonAsync(parameters, cancelToken ?? CancellationToken.None);
                    }
                    else if (isDELETE)
                    {
                        httpResponse = await client.DeleteAsync(cancelToken ?? CancellationToken.None);
                    }

                    if (httpResponse?.Content != null)
                    {
                        response = await httpResponse.Content.ReadAsByteArrayAsync();
                    }
                }

                // Cleared only after a request that did not throw, so an error body from an
                // earlier failure stays readable until the next success.
                LastServerErrorResponse = String.Empty;
            }
            catch (Exception ex)
            {
                GMLog.Log("Web request error for url {0}\n: {1}", fullUri, ex);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so every ShowBusyIndicator call above is
                // matched.
                PlatformHelper.HideBusyIndicator();
            }

            return response;
        }

		/// <summary>
		/// Prefers the current user's stored token whenever the user is not Unauthorized; the
		/// provider from the constructor is only a fallback for unauthorized users.
		/// </summary>
		string GetAuthorizationToken()
		{
            string token = null;
			if (QUAVOVEL.Core.App.CurrentUser.AuthorizationStatus != AuthorizationStatus.Unauthorized)
			{
				token = QUAVOVEL.Core.App.CurrentUser.AuthToken.Token;
            }
			else if (AuthTokenProvider != null)
			{
				token = AuthTokenProvider();
            }

            return token;
		}
        void AddAuthorizationHeader(HttpWebRequest request)
        {
            var token = GetAuthorizationToken();
            if (token != null)
            {
				GMLog.LogMethod(this.GetType (), "AddAuthorizationHeader");
				request.Headers[AuthHeader] = token;
            }
        }

        void AddCompanyIDHeader(HttpWebRequest request)
        {
			var companyId = "YOUR-COMPANY-ID";
            if (!String.IsNullOrEmpty(companyId))
            {
				GMLog.LogMethod(this.GetType (), "AddCompanyIDHeader");
				request.Headers[CompanyIDHeader] = companyId;
            }
        }

        /// <summary>
        /// Logs the current user in again through GMAuthService; on a returned token it stores the
        /// token and profile, saves the user, and returns the new status. A null token or any
        /// exception, which is reported and logged, gives Error, so this method does not throw and
        /// callers can always reset isReauthorizing afterwards.
        /// </summary>
        public async Task<AuthorizationStatus> Reauthorize()
        {
			GMLog.LogMethod(GetType(), "Reauthorize");
            try
            {
                var userService = new GMAuthService();
                var result = await userService.LogIn(QUAVOVEL.Core.App.CurrentUser);
                if (result.Item1 != null) // Token
                {
                    QUAVOVEL.Core.App.CurrentUser.AuthToken = result.Item1;
                    QUAVOVEL.Core.App.CurrentUser.Profile = result.Item2;

                    QUAVOVEL.Core.App.CurrentUser.Save(false);
                    return QUAVOVEL.Core.App.CurrentUser.AuthorizationStatus;
                }
            }
            catch (Exception exc)
            {
                InsightsHelper.ReportException(exc, true);
                GMLog.Log("Unable to reauthorize user: {0}", exc);
            }

            return AuthorizationStatus.Error;
        }

		async Task<byte[]> GetResponseDataWinPhone(WebResponse response)
		{
			// Reads the error stream on a worker thread; HandleWebException waits on this task.
			return await Task.Run(delegate {
				return GetResponse(response);
            });
		}

        /// <summary>
        /// Walks the InnerException chain looking for a WebException. Level starts at 1, so
        /// maxLevels 3 checks the exception, its inner exception and that one's inner exception
        /// before giving up with null.
        /// </summary>
        System.Net.WebException ExtractWebException(Exception ex, ushort maxLevels, ushort level = 1)
        {
            if (ex is WebException)
            {
                return (System.Net.WebException)ex;
            }

            if (level == maxLevels)
            {
                return null;
            }

            if (ex.InnerException != null)
            {
                return ExtractWebException(ex.InnerException, maxLevels, (ushort)(level + 1));
            }

            return null;
        }

        /// <summary>
        /// Records the exception and HTTP status and copies the error body into
        /// LastServerErrorResponse and the exception's Data. It returns (rethrow, reauthorize): a
        /// 401 while the user holds a token and is not NotValidated gives (false, true), and
        /// everything else gives (true, false).
        /// </summary>
        Tuple<bool, bool> HandleWebException(WebException webEx)
        {
            bool rethrowException = true;
            bool shouldReauthorize = false;
            LastExceptionStatus = webEx.Status;
            if (webEx.Response is HttpWebResponse)
            {
                var errorResponse = (webEx.Response as HttpWebResponse);
                LastStatusCode = errorResponse.StatusCode;
                GMLog.Log("Server error status code: {0}", LastStatusCode);
                if (LastStatusCode == HttpStatusCode.Unauthorized && QUAVOVEL.Core.App.CurrentUser.AuthToken != null && QUAVOVEL.Core.App.CurrentUser.AuthorizationStatus != AuthorizationStatus.NotValidated)
                {
                    rethrowException = false;
                    shouldReauthorize = true;
                }

                byte[] responseData = null;

                if (Device.OS != TargetPlatform.WinPhone)
                {
                    responseData = GetResponse(errorResponse);
                }
                else
                {
                    var responseTask = GetResponseDataWinPhone(errorResponse);
                    // Waits up to 1.5 seconds, but reading Result afterwards blocks until the read
                    // finishes.
                    responseTask.Wait(1500);
                    responseData = responseTask.Result;
                }

                if (responseData != null)
                {
                    string errorResponseString = Encoding.UTF8.GetString(responseData, 0, responseData.Length);
                    GMLog.Log("Server error response: {0}", errorResponseString);

                    if (webEx.Data.Contains(GMBaseService.ResponseKey))
                    {
                        webEx.Data[GMBaseService.ResponseKey] = errorResponseString;
                    }
                    else
                    {
                        webEx.Data.Add(GMBaseService.ResponseKey, errorResponseString);
                    }

                    LastServerErrorResponse = errorResponseString;
                }
            }
            return new Tuple<bool, bool>(rethrowException, shouldReauthorize);
        }

        public bool IsNetworkError()
        {
            GMLog.Log("WebException status: {0}", LastExceptionStatus);
            // NameResolutionFailure is matched by its enum name rather than the enum member.
            return LastExceptionStatus == WebExceptionStatus.ConnectFailure || LastExceptionStatus.ToString() == "NameResolutionFailure";
        }

        #endregion

        #region Common request calls

        /// <summary>
        /// Each wrapper passes retries on to Send. Only PUT and DELETE leave the timeout at the
        /// default.
        /// </summary>
        protected async Task<T> Get<T>(Dictionary<string, object> parameters = null, string serviceMethod = null, bool expectBinary = false,  CancellationToken? cancelToken = null, ushort retries = 3, TimeSpan? timeout = null)
        {
            return await Send<T>("GET", parameters, serviceMethod, null, expectBinary, cancelToken, timeout, retries);
        }

        protected async Task<T> Post<T>(Dictionary<string, object> parameters = null, string serviceMethod = null, List<GMAttachment> attachments = null,  CancellationToken? cancelToken = null, ushort retries = 3, TimeSpan? timeout = null)
        {
            return await Send<T>("POST", parameters, serviceMethod, attachments, false, cancelToken, timeout, retries);
        }

        protected async Task<T> Put<T>(Dictionary<string, object> parameters = null, string serviceMethod = null,  CancellationToken? cancelToken = null, ushort retries = 3)
        {
            return await Send<T>("PUT", parameters, serviceMethod, null, false, cancelToken, null, retries);
        }

        protected async Task<T> Delete<T>(Dictionary<string, object> parameters = null, string serviceMethod = null,  CancellationToken? cancelToken = null, ushort retries = 3)
        {
            return await Send<T>("DELETE", parameters, serviceMethod, null, false, cancelToken, null, retries);
        }

        #endregion

        /// <summary>
        /// Runs a reauthorize-and-retry loop around SendAndGetRawResponse. Errors that
        /// HandleWebException or the Flurl branch mark for rethrow leave at once. A qualifying 401
        /// instead triggers Reauthorize and another attempt while retriesLeft lasts; with retries 3
        /// and three 401 responses in a row, the loop ends with a null response and returns
        /// default(T).
        /// </summary>
        private async Task<T> Send<T>(string httpMethod,
                                            Dictionary<string, object> parameters = null,
                                            string serviceMethod = null,
                                            List<GMAttachment> attachments = null,
                                            bool expectBinaryResponse = false,
                                            CancellationToken? cancelToken = null,
                                            TimeSpan? timeout = null,
                                            ushort retries = 1)
        {
            // Refreshes an expired stored user before the first attempt, so the request goes out
            // with a fresh token; the flag stops a second concurrent Send from starting another
            // login.
            if (QUAVOVEL.Core.App.CurrentUser != null 
                && QUAVOVEL.Core.App.CurrentUser.IsStored 
                && QUAVOVEL.Core.App.CurrentUser.AuthorizationStatus == AuthorizationStatus.Expired
                && !isReauthorizing)
            {
                isReauthorizing = true;
                await Reauthorize();
                isReauthorizing = false;
            }

            if (attachments != null)
            {
                // Attachment uploads are always read as binary, so the octet-stream content type
                // is requested below.
                expectBinaryResponse = true;
            }

            byte[] response = null;
            ushort attempt = 0;
            // retriesLeft starts at the retries argument (at least one), so the loop body runs
            // once per allowed attempt.
            ushort retriesLeft = Math.Max(retries, (ushort)1);
            bool shouldReauthorize = false;
            LastStatusCode = HttpStatusCode.OK;
            do
            {
                attempt++;
                GMLog.Log("Attempt {0}", attempt);
                retriesLeft--;

                try
                {
                    response = await SendAndGetRawResponse(httpMethod, parameters, serviceMethod, expectBinaryResponse ? "application/octet-stream" : "application/json", attachments, cancelToken, timeout);
                    LastStatusCode = HttpStatusCode.OK;
                    // Success ends the loop even if attempts remain.
                    retriesLeft = 0;
                }
                catch (WebException webEx)
                {
                    var handleResult = HandleWebException(webEx);
                    shouldReauthorize = handleResult.Item2 && AllowReauthorize;
                    if (handleResult.Item1)
                    {
                        throw webEx;
                    }
                }
                catch (FlurlHttpException flurlEx)
                {
                    bool rethrowException = true;
                    if (flurlEx.Call != null)
                    {
                        // No completed HTTP exchange, i.e. a transport-level failure: only an
                        // inner WebException can make it non-fatal, through HandleWebException.
                        if (!flurlEx.Call.Completed && !flurlEx.Call.Succeeded)
                        {
                            if (flurlEx.InnerException != null && flurlEx.InnerException is WebException)
                            {
                                var handleResult = HandleWebException(flurlEx.InnerException as WebException);
                                rethrowException = handleResult.Item1;
                                shouldReauthorize = AllowReauthorize && handleResult.Item2;
                            }
                        }
                        else
                        {
                            // The server answered: its status and body are kept, and only a 401
                            // for a user with a token who is not NotValidated is retried after
                            // reauthorization; every other status is rethrown.
                            if (flurlEx.Call.HttpStatus != null)
                            {
                                LastStatusCode = flurlEx.Call.HttpStatus.Value;
                            }
                            LastServerErrorResponse = await flurlEx.GetResponseStringAsync();

                            shouldReauthorize = LastStatusCode == HttpStatusCode.Unauthorized && QUAVOVEL.Core.App.CurrentUser.AuthToken != null && QUAVOVEL.Core.App.CurrentUser.AuthorizationStatus != AuthorizationStatus.NotValidated;
                            rethrowException = !shouldReauthorize;
                        }
                    }

                    if (flurlEx.Data?.Count > 0)
                    {
                        // Serializes the exception's Data entries into the diagnostic text before
                        // the exception is rethrown.
                        flurlEx.AddDiagnosticData(String.Format("additional data = {0}", JsonConvert.SerializeObject(flurlEx.Data)));
                    }
                    if (rethrowException)
                    {
                        throw flurlEx;
                    }
                }

                // Skipped when another Send is already reauthorizing; the next attempt then goes
                // out with the token that is current at that moment.
                if (shouldReauthorize && !isReauthorizing)
                {
                    // Reauthorizing user
                    isReauthorizing = true;
                    await Reauthorize();
                    shouldReauthorize = false;
                    isReauthorizing = false;
                }
            }
            while (retriesLeft > 0);

            // An empty result gives default(T): null for reference types and zero or false for
            // value types.
            if (response == null)
            {
                return default(T);
            }

            // byte[] and string results skip JSON parsing; every other T is deserialized from the
            // UTF-8 text.
            if(typeof(T) == typeof(byte[]))
            {
                return (T)(object)response;
            }

            var responseString = Encoding.UTF8.GetString(response, 0, response.Length);
            GMLog.Log("Received response from {1} : {0}", responseString, LastRequestURL);

            if(typeof(T) == typeof(string))
            {
                return (T)(object)responseString;
            }

			return JsonConvert.DeserializeObject<T> (responseString);
        }

        #region Utils

        /// <summary>
        /// Turns parameters into "{/id}?k=v&amp;...", with values URL-encoded and keys left as they
        /// are. A lone id becomes just a path: {id:"a b"} gives "/a%20b", because UrlEncode's "+"
        /// is replaced. With other keys the id is not encoded: {id:5, q:"x y"} gives "/5?q=x+y". An
        /// empty dictionary gives "?". The id entry is removed from the dictionary that is passed
        /// in.
        /// </summary>
        protected string GetQueryStringForParameters(Dictionary<string, object> parameters)
        {
            if (parameters.Count == 1 && parameters.First().Key.Equals(IDParameter))
            {
                return "/" + System.Net.WebUtility.UrlEncode(parameters.First().Value.ToString()).Replace("+", "%20");
            }

            var id = string.Empty;
            var sb = new StringBuilder();
            if(parameters.ContainsKey(IDParameter))
            {
                id = "/" + parameters[IDParameter].ToString();
                parameters.Remove(IDParameter);
            }

            foreach (var entry in parameters)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.AppendFormat("{0}={1}", entry.Key, System.Net.WebUtility.UrlEncode(entry.Value.ToString()));
            }

            return string.Format("{0}?{1}", id, sb.ToString());
        }

        private string GetJSONBodyForParameters(Dictionary<string, object> parameters)
        {
            return JsonConvert.SerializeObject(parameters);
        }

        /// <summary>
        /// Copies the response stream in 16 KB chunks until a read returns 0, then returns the
        /// collected bytes. The initial bytesRead value is overwritten before it is tested.
        /// </summary>
        private byte[] GetResponse(System.Net.WebResponse response)
        {
            var ms = new MemoryStream();

            using (BinaryReader rb = new BinaryReader(response.GetResponseStream()))
            {
                int bufferSize = 16 * 1024;
                int bytesRead = bufferSize + 1;
                byte[] buffer = new byte[bufferSize];
                do
                {
                    bytesRead = rb.Read(buffer, 0, bufferSize);
                    if (bytesRead > 0)
                    {
                        ms.Write(buffer, 0, bytesRead);
                    }
                }
                while (bytesRead > 0);
            }

            return ms.ToArray();
        }

		/// <summary>
		/// Reads the "Message" property of the last error body. A body that is not a JSON object of
		/// string-convertible values fails to parse; the error is logged and null is returned, as
		/// it is when the body is empty or has no "Message".
		/// </summary>
		public string GetLastServerErrorMessage()
		{
			if (!string.IsNullOrWhiteSpace(LastServerErrorResponse))
			{
				try
				{
					var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(this.LastServerErrorResponse);

					if (dict != null && dict.ContainsKey(ServerMessageKey))
					{
						return dict[ServerMessageKey];
					}
				}
				catch (Exception err)
				{
					GMLog.Log("Unable to parse server response: {0}", err);
				}
			}

			return null;
		}

		/// <summary>
		/// Builds a text report of the service, the last sent parameters, the status and the error
		/// body. Password, ConfirmPassword and PIN are removed from LastSentParameters itself, not
		/// just from the report, so they stay gone afterwards. Any exception is swallowed, and
		/// whatever text was built up to that point is returned.
		/// </summary>
		public string GetDiagnosticData()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format("Service {0}", this.ToString()));
            
			try
			{
                if (LastSentParameters?.Count > 0)
				{
					sb.AppendLine("Last sent parameters:");
                    if (LastSentParameters.ContainsKey("Password"))
                    {
                        LastSentParameters.Remove("Password");
                    }
                    if (LastSentParameters.ContainsKey("ConfirmPassword"))
                    {
                        LastSentParameters.Remove("ConfirmPassword");
                    }
                    if (LastSentParameters.ContainsKey("PIN"))
                    {
                        LastSentParameters.Remove("PIN");
                    }
					sb.AppendLine(JsonConvert.SerializeObject(LastSentParameters));
				}
                    
				sb.AppendLine(string.Format("Server response code {0}", LastStatusCode));
                    
				if (!string.IsNullOrEmpty(LastServerErrorResponse))
				{
					sb.AppendLine(string.Format("Server response: {0}", LastServerErrorResponse));
				}
			}
			catch
			{
			}

			return sb.ToString();
		}

        #endregion
    }
}
