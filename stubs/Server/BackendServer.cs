// Backend stand-in: the app's REST server cannot be had, so this in-process ASP.NET Core server answers every
// endpoint of shared/gaps/server-api.md from in-memory state. This file: hosting, routing, settings, test members.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Server
{
	/// <summary>
	/// The backend stand-in. Start() serves it on 127.0.0.1; tests read SMS codes, mark charges paid and move
	/// the clock (orders advance one state per StepLength) through the public members.
	/// </summary>
	public partial class BackendServer
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		readonly object sync = new object();
		readonly Random random = new Random();
		WebApplication app;
		Account lastUser;                               // the card window's user when its page comes without the bearer header

		/// <summary>Root address, e.g. http://127.0.0.1:5080 (no trailing slash); set by Start.</summary>
		public string BaseUrl { get; private set; }
		/// <summary>The address the app's QUAVOVEL_API_URL setting takes: BaseUrl + "/api/".</summary>
		public string ApiUrl => BaseUrl + "/api/";
		/// <summary>How long an order stays in each state (setting QUAVOVEL_SERVER_STEP_SECONDS, default 30 s).</summary>
		public TimeSpan StepLength { get; set; } = TimeSpan.FromSeconds(30);
		/// <summary>Lifetime of the bearer tokens that Auth/login and Auth/create give out.</summary>
		public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(12);
		/// <summary>How far Advance has moved the server's clock ahead of the machine's.</summary>
		public TimeSpan ClockOffset { get; private set; }
		public DateTime Now => DateTime.Now + ClockOffset;
		/// <summary>Receives each log line (SMS codes, e-mails, requests); the lines are also kept in LogLines.</summary>
		public Action<string> Log { get; set; }
		public List<string> LogLines { get; } = new List<string>();
		/// <summary>Every SMS sent, oldest first.</summary>
		public List<SentSms> SentSms { get; } = new List<SentSms>();

		public BackendServer()
		{
			var step = Environment.GetEnvironmentVariable("QUAVOVEL_SERVER_STEP_SECONDS");
			if (double.TryParse(step, NumberStyles.Float, Inv, out var seconds) && seconds > 0)
				StepLength = TimeSpan.FromSeconds(seconds);
			LoadData();
		}

		#region Test and host members

		/// <summary>Serves on 127.0.0.1:port (0 = any free port) and returns the root address.</summary>
		public string Start(int port = 0)
		{
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0], ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders();
			builder.Services.AddSingleton<IHostLifetime, HostLifetime>();     // leaves Ctrl+C and SIGTERM to the host process
			builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
			app = builder.Build();
			app.Run(Handle);
			app.StartAsync().GetAwaiter().GetResult();
			var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			BaseUrl = address.TrimEnd('/');
			Write("Backend stand-in listening on " + BaseUrl);
			return BaseUrl;
		}

		public void Stop()
		{
			app?.StopAsync().GetAwaiter().GetResult();
			(app as IDisposable)?.Dispose();
			app = null;
		}

		/// <summary>Moves the server's clock ahead; orders, tokens and SMS codes age with it.</summary>
		public void Advance(TimeSpan time) { lock (sync) ClockOffset += time; }
		/// <summary>Moves every order on by the given number of states.</summary>
		public void AdvanceSteps(int steps = 1) => Advance(TimeSpan.FromTicks(StepLength.Ticks * steps));

		/// <summary>The last SMS code sent to a phone (national number or +E.164; country ISO optional), or null.</summary>
		public string LastSmsCode(string phone, string country = null)
		{
			lock (sync)
			{
				var (c, n) = SplitPhone(phone, country);
				return SentSms.LastOrDefault(s => s.Phone == n && (c == null || s.Country == null || s.Country == c))?.Code;
			}
		}

		/// <summary>
		/// Marks the charge of an order (by id or booking number) paid: pay/accept then succeeds, and a MobilePay
		/// payment already chosen with pay/setPayment completes. Without this a charge answers unpaid.
		/// </summary>
		public bool SetPaid(string orderIdOrRef, bool paid = true)
		{
			lock (sync)
			{
				var o = orders.FirstOrDefault(x => x.Id == orderIdOrRef || x.Ref == orderIdOrRef);
				if (o != null && (o.ChargePaid = paid) && o.PayMethod == 3 && !o.PaymentDone && Phase(o) >= 4)
				{
					o.PaymentDone = o.Paid = true;
					Write("MobilePay payment received for " + o.Ref);
				}
				return o != null;
			}
		}

		/// <summary>Queues an operator message (a Generic user action) for the account with that phone; returns its id.</summary>
		public string PostMessage(string phone, string title, string content, string[] actions)
		{
			lock (sync)
			{
				var (c, n) = SplitPhone(phone, null);
				var m = new Message { Id = NewId(), Title = title, Content = content, Actions = actions };
				(FindByPhone(c, n) ?? throw new ArgumentException("No account with phone " + phone)).Messages.Add(m);
				return m.Id;
			}
		}

		/// <summary>
		/// Books a trip now for the account with that phone, as the app's Orders call does (test set-up for the
		/// after-trip jobs); AdvanceSteps(4) then finishes it. Returns the order's id.
		/// </summary>
		public string BookTrip(string phone, string companyId = "c1")
		{
			lock (sync)
			{
				var (c, n) = SplitPhone(phone, null);
				var q = new Req { Body = JObject.FromObject(new {
					From = new { StreetName = "Jernbanetorget", HouseNumber = "1", Municipality = "Oslo", Latitude = 59.9111, Longitude = 10.7528 },
					To = new { StreetName = "Karl Johans gate", HouseNumber = "22", Municipality = "Oslo", Latitude = 59.9133, Longitude = 10.7389 } }) };
				q.Query["companyID"] = companyId;
				Book(FindByPhone(c, n) ?? throw new ArgumentException("No account with phone " + phone), q);
				return orders[orders.Count - 1].Id;
			}
		}

		#endregion

		#region Request handling

		class HostLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
			public Task StopAsync(CancellationToken token) => Task.CompletedTask;
		}

		class Req
		{
			public string Verb, Host;
			public string[] Path, Raw, Rest, RawRest;       // path segments lower-cased, as sent, and both after /api/Service
			public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public JObject Body;
			public IFormCollection Form;
			public Account User;
			public bool TokenExpired;

			public string Arg(string key)
			{
				if (Query.TryGetValue(key, out var v))
					return v;
				var t = Body?.GetValue(key, StringComparison.OrdinalIgnoreCase) as JValue;
				return t == null || t.Type == JTokenType.Null ? null : t.ToString(Inv);
			}

			public string At(int i) => RawRest.Length > i ? RawRest[i] : null;
		}

		class Reply { public int Status = 200; public string Type = "application/json; charset=utf-8", Location; public byte[] Body = new byte[0]; }

		/// <summary>Thrown by handlers: answered with the status and {"Message": text}.</summary>
		class Fail : Exception { public int Status; public Fail(int status, string message) : base(message) { Status = status; } }

		async Task Handle(HttpContext ctx)
		{
			var r = ctx.Request;
			var q = new Req { Verb = r.Method.ToUpperInvariant(), Host = r.Scheme + "://" + r.Host };
			q.Raw = (r.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
			q.Path = q.Raw.Select(s => s.ToLowerInvariant()).ToArray();
			foreach (var kv in r.Query)
				q.Query[kv.Key] = kv.Value.ToString();
			if (r.HasFormContentType)
				q.Form = await r.ReadFormAsync();
			else
			{
				var text = await new StreamReader(r.Body).ReadToEndAsync();
				if (text.TrimStart().StartsWith("{"))
				{
					try { q.Body = JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }); }
					catch (JsonException) { }
				}
			}
			Reply reply;
			lock (sync)
			{
				var auth = r.Headers["Authorization"].ToString();
				if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && tokens.TryGetValue(auth.Substring(7).Trim(), out var token))
				{
					if (token.Expires > Now)
						q.User = lastUser = token.Account;
					else
						q.TokenExpired = true;
				}
				try { reply = Route(q); }
				catch (Fail f) { reply = Error(f.Status, f.Message); }
				catch (Exception e) { Write("Error: " + e); reply = Error(500, e.Message); }
			}
			Write($"{q.Verb} {r.Path}{r.QueryString} -> {reply.Status}");
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = reply.Type;
			if (reply.Location != null)
				ctx.Response.Headers["Location"] = reply.Location;
			await ctx.Response.Body.WriteAsync(reply.Body, 0, reply.Body.Length);
		}

		Reply Route(Req q)
		{
			if (q.Path.Length == 0)
				return Text("ok");                      // root; parse.com's reachability probe lands here
			if (q.Path[0] == "paymentview")
				return PaymentView(q);
			if (q.Path[0] == "static")
				return StaticFile(q);
			if (q.Path[0] != "api" || q.Path.Length < 2)
				throw new Fail(404, "Not found");
			q.Rest = q.Path.Skip(2).ToArray();
			q.RawRest = q.Raw.Skip(2).ToArray();
			switch (q.Path[1])
			{
				case "auth": return AuthApi(q);
				case "account": return AccountApi(q);
				case "me": return MeApi(q);
				case "user": return UserApi(q);
				case "orders": return OrdersApi(q);
				case "companies": return CompaniesApi(q);
				case "geo": return GeoApi(q);
				case "flexx": return FlexxApi(q);
				case "pay": return PayApi(q);
				case "devices": return DevicesApi(q);
				case "tracking": return TrackingApi(q);
				case "push": return PushApi(q);
				case "discounts": return DiscountsApi(q);
			}
			throw new Fail(404, "Not found");
		}

		static Reply Json(object value, int status = 200) => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };

		static Reply Error(int status, string message) => Json(new Dictionary<string, string> { { "Message", message } }, status);

		static Reply Text(string text, string type = "text/plain; charset=utf-8") => new Reply { Type = type, Body = Encoding.UTF8.GetBytes(text) };

		static Reply Empty() => Json(new Dictionary<string, object>());

		static Fail NotFound(string what) => new Fail(404, what + " not found");

		/// <summary>An object with the non-null pairs among key, value, key, value, ...</summary>
		static Dictionary<string, object> Obj(params object[] pairs)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				if (pairs[i + 1] != null)
					d[(string)pairs[i]] = pairs[i + 1];
			return d;
		}

		/// <summary>The signed-in account, or 401 (the app then signs in again with the stored PIN).</summary>
		static Account Need(Req q) => q.User ?? throw new Fail(401, q.TokenExpired ? "Your session has expired." : "Authorization has been denied for this request.");

		void Write(string line)
		{
			lock (LogLines) LogLines.Add(line);
			Log?.Invoke(line);
		}

		string NewId() => Guid.NewGuid().ToString();

		#endregion

		#region Parsing

		static double? Num(string s)
		{
			if (string.IsNullOrWhiteSpace(s))
				return null;
			if (double.TryParse(s, NumberStyles.Float, Inv, out var d) || double.TryParse(s.Replace(',', '.'), NumberStyles.Float, Inv, out d))
				return d;
			return null;
		}

		static int Int(string s, int fallback) => Num(s) is double d ? (int)d : fallback;

		static bool Bool(string s) => s != null && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "1");

		/// <summary>"lat,lng" (also ';' or space between; a comma-decimal "59,9,10,7" is read too).</summary>
		static (double lat, double lng)? Coords(string s)
		{
			if (string.IsNullOrWhiteSpace(s))
				return null;
			var parts = s.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 4)
				parts = new[] { parts[0] + "." + parts[1], parts[2] + "." + parts[3] };
			if (parts.Length != 2 || Num(parts[0]) == null || Num(parts[1]) == null)
				throw new Fail(400, "Coordinates are not valid: " + s);
			return (Num(parts[0]).Value, Num(parts[1]).Value);
		}

		/// <summary>Dates as the app sends them (yyyy-MM-ddTHH:mm:ss with or without offset), in local time.</summary>
		static DateTime? Date(string s) =>
			DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out var d) ? d.ToLocalTime() : (DateTime?)null;

		static string Fmt(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", Inv);

		/// <summary>Country ISO code and national digits of a phone number; a +prefix is read with the dial codes.</summary>
		(string country, string national) SplitPhone(string number, string country)
		{
			number = (number ?? "").Trim();
			country = string.IsNullOrWhiteSpace(country) ? null : country.Trim().ToUpperInvariant();
			var digits = new string(number.Where(char.IsDigit).ToArray());
			if (number.StartsWith("+") || number.StartsWith("00"))
			{
				if (number.StartsWith("00"))
					digits = digits.Substring(2);
				var dial = dialCodes.Where(d => (country == null || d.Key == country) && digits.StartsWith(d.Value))
					.OrderByDescending(d => d.Value.Length).FirstOrDefault();
				if (dial.Key != null)
				{
					country = dial.Key;
					digits = digits.Substring(dial.Value.Length);
				}
			}
			return (country, digits);
		}

		/// <summary>The phone of a request (keys PhoneNumber, PhoneCountryCode); 400 when it is no phone number.</summary>
		(string country, string national) ReadPhone(Req q)
		{
			var raw = q.Arg("PhoneNumber");
			var (c, n) = SplitPhone(raw, q.Arg("PhoneCountryCode"));
			if (raw == null || raw.Any(ch => !char.IsDigit(ch) && " +-()".IndexOf(ch) < 0) || n.Length < 5 || n.Length > 12)
				throw new Fail(400, "Phonenumber is not valid");
			return (c, n);
		}

		string FullPhone(Account a) => a.Phone == null ? null
			: (a.Country != null && dialCodes.TryGetValue(a.Country, out var dial) ? "+" + dial : "") + a.Phone;

		#endregion
	}
}
