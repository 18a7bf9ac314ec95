// Backend stand-in: sign-in and account endpoints of the replacement server — Auth/* (phone, SMS code, PIN),
// the old e-mail/password Account/* calls, cards, Me/* (profile, avatar, favourites), Devices, Push, Discounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Server
{
	public partial class BackendServer
	{
		/// <summary>
		/// Serves the sign-in and account requests from in-memory state. Each handler switches on
		/// the verb plus the path after its prefix, then answers with Json, Text or Empty or throws
		/// Fail with a status code; a route that matches no case gives 404. Phone sign-up and PIN
		/// reset go through SendSms, which logs a random 4-digit code and returns a hash, and then
		/// through CheckSms, which accepts the code for ten minutes when the hash, phone and code
		/// all match. Create and forgot then clear that hash, so the same code cannot be used
		/// again. A successful create, login, e-mail or Facebook sign-in calls TokenResult, which
		/// stores a new GUID bearer token for the account in tokens.
		/// </summary>
		static readonly TimeSpan SmsLifetime = TimeSpan.FromMinutes(10);

		#region Auth

		Reply AuthApi(Req q)
		{
			switch (q.Verb + " " + q.Rest.FirstOrDefault())
			{
				case "GET sms":
				{
					var (c, n) = ReadPhone(q);
					var a = FindByPhone(c, n);
					if (a?.Pin != null)                 // a PIN account: the app goes on to the PIN login
						return Json(Obj("Hash", "", "AccountType", 0, "Name", a.Name, "Email", a.Email));
					return Json(Obj("Hash", SendSms(c, n), "AccountType", a == null ? 2 : 1, "Name", a?.Name, "Email", a?.Email));
				}
				case "GET code":
				{
					var (c, n) = ReadPhone(q);
					if (FindByPhone(c, n) == null)
						throw NotFound("User");
					return Text(SendSms(c, n));
				}
				case "POST verify":
					CheckSms(q);
					return Empty();
				case "POST create":
				{
					var sms = CheckSms(q);
					var pin = ReadPin(q.Arg("Password"));
					var a = FindByPhone(sms.Country, sms.Phone);
					if (a?.Pin != null)
						throw new Fail(400, "Account already exists");
					if (a == null)
						accounts.Add(a = new Account { Phone = sms.Phone, Country = sms.Country });
					a.Pin = pin;
					a.Name = q.Arg("Name") ?? a.Name;
					a.Email = q.Arg("Email") ?? a.Email;
					a.Country ??= sms.Country;
					SentSms.ForEach(s => { if (s.Hash == sms.Hash) s.Hash = null; });
					Write($"Account created for {FullPhone(a)}");
					return Json(TokenResult(a, q));
				}
				case "POST login":
				{
					var (c, n) = ReadPhone(q);
					var a = FindByPhone(c, n) ?? throw NotFound("User");
					if (a.Pin == null || a.Pin != q.Arg("Password"))
						throw new Fail(401, "Could not sign you in. Check your phone number and PIN.");
					return Json(TokenResult(a, q));
				}
				case "POST forgot":
				{
					var sms = CheckSms(q);
					var a = FindByPhone(sms.Country, sms.Phone) ?? throw NotFound("User");
					a.Pin = ReadPin(q.Arg("NewPassword"));
					sms.Hash = null;
					Write($"PIN changed for {FullPhone(a)}");
					return Empty();
				}
			}
			throw new Fail(404, "Not found");
		}

		/// <summary>Sends a fresh random 4-digit code to the phone (written to the log); returns the hash tying them.</summary>
		string SendSms(string country, string national)
		{
			var sms = new SentSms { Country = country, Phone = national, Code = random.Next(10000).ToString("D4"), Hash = Guid.NewGuid().ToString("N"), Time = Now };
			SentSms.Add(sms);
			Write($"SMS to {country} {national}: your code is {sms.Code}");
			return sms.Hash;
		}

		/// <summary>The SMS matching the request's Hash, phone and SmsCode, still fresh; 401 otherwise.</summary>
		SentSms CheckSms(Req q)
		{
			var (c, n) = SplitPhone(q.Arg("PhoneNumber"), q.Arg("PhoneCountryCode"));
			var hash = q.Arg("Hash");
			var sms = SentSms.LastOrDefault(s => hash != null && s.Hash == hash);
			if (sms == null || sms.Phone != n || (c != null && sms.Country != null && sms.Country != c)
				|| sms.Code != q.Arg("SmsCode")?.Trim() || Now - sms.Time > SmsLifetime)
				throw new Fail(401, "The code is not valid");
			return sms;
		}

		static string ReadPin(string pin) => pin != null && Regex.IsMatch(pin, "^[0-9]{4}$") ? pin : throw new Fail(400, "The PIN must be 4 digits");

		/// <summary>The token+profile object of create, login and the old e-mail and Facebook logins, with a new bearer token.</summary>
		Dictionary<string, object> TokenResult(Account a, Req q)
		{
			var token = Guid.NewGuid().ToString("N");
			var expires = Now + TokenLifetime;
			tokens[token] = new Token { Account = a, Expires = expires };
			return Obj("Token", token, "ExpiresUTC", Fmt(expires.ToUniversalTime()) + "+00:00", "RequiresValidation", false,
				"PushToken", a.PushToken, "Name", a.Name, "Email", a.Email, "Phone", FullPhone(a),
				"ProfilePictureUrl", PictureUrl(a, q), "Level", Level(a), "PaymentEnabled", a.PaymentEnabled);
		}

		#endregion

		#region Account (old e-mail/password accounts and cards)

		Reply AccountApi(Req q)
		{
			switch (q.Verb + " " + string.Join("/", q.Rest))
			{
				case "GET payment":
					return Json(Need(q).Cards.Select(card => CardJson(card, Need(q).Cards.Count == 1)).ToList());
				case "DELETE payment":
				case "GET payment/setdefault":
				{
					var a = Need(q);
					var card = a.Cards.FirstOrDefault(x => x.Id == Int(q.Arg("Id"), 0)) ?? throw NotFound("Card");
					if (q.Verb == "DELETE")
						a.Cards.Remove(card);
					a.Cards.ForEach(x => x.Default = q.Verb == "DELETE" ? x.Default || card.Default && x == a.Cards[0] : x == card);
					return Empty();
				}
				case "POST create":
				{
					var email = q.Arg("Email")?.Trim();
					var password = q.Arg("Password");
					if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
						throw new Fail(400, "E-mail and password are required");
					var a = accounts.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase) && x.Password != null);
					if (a != null)
						return a.Password == password ? Json(TokenResult(a, q)) : throw new Fail(401, "Wrong e-mail or password");
					if (q.Arg("ConfirmPassword") != null && q.Arg("ConfirmPassword") != password)
						throw new Fail(400, "The passwords do not match");
					a = NewLegacyAccount(q, email);
					a.Password = password;
					return Json(TokenResult(a, q));
				}
				case "POST facebook":
				{
					var fb = string.IsNullOrEmpty(q.Arg("AccessToken")) ? throw new Fail(400, "AccessToken is required") : q.Arg("AccessToken");
					var a = accounts.FirstOrDefault(x => x.FacebookToken == fb) ?? NewLegacyAccount(q, q.Arg("Email"));
					a.FacebookToken = fb;
					return Json(TokenResult(a, q));
				}
				case "POST verifyphone":
					if (!SentSms.Any(s => s.Phone == Need(q).Phone && s.Code == q.Arg("Code") && Now - s.Time <= SmsLifetime))
						throw new Fail(401, "The code is not valid");
					return Empty();
				case "POST convert":
				{
					var a = Need(q);
					var (c, n) = ReadPhone(q);
					var other = FindByPhone(c, n);
					if (other != null && other != a)
						throw new Fail(400, "This phone number is already registered");
					a.Pin = ReadPin(q.Arg("Password"));
					a.Phone = n;
					a.Country = c ?? a.Country;
					Write($"Account {a.Email} converted to PIN sign-in for {FullPhone(a)}");
					return Json(Obj("PhoneNumber", a.Phone, "PhoneCountryCode", a.Country ?? ""));
				}
				case "GET recoverpassword":
				{
					var key = q.Arg("Email")?.Trim();
					var (c, n) = SplitPhone(key, q.Arg("PhoneCountryCode"));
					var a = accounts.FirstOrDefault(x => string.Equals(x.Email, key, StringComparison.OrdinalIgnoreCase))
						?? (n.Length > 0 ? FindByPhone(c, n) : null) ?? throw NotFound("User");
					if (a.Password == null && a.FacebookToken != null)
						throw new Fail(400, "This account signs in with Facebook");
					var code = random.Next(1000000).ToString("D6");
					recoveryCodes[code] = a;
					Write($"E-mail to {a.Email}: your password recovery code is {code}");
					return Json(Obj("Token", code, "ExpiresUTC", Fmt((Now + SmsLifetime).ToUniversalTime()) + "+00:00", "RequiresValidation", true));
				}
				case "POST changepassword":
					if (string.IsNullOrEmpty(q.Arg("Password")))
						throw new Fail(400, "Password is required");
					(recoveryCodes.Remove(q.Arg("Code") ?? "", out var owner) ? owner : throw NotFound("Recovery code")).Password = q.Arg("Password");
					return Empty();
			}
			throw new Fail(404, "Not found");
		}

		Account NewLegacyAccount(Req q, string email)
		{
			if (q.Arg("PhoneNumber") == null)
				throw new Fail(400, "Phonenumber is not valid");
			var (c, n) = ReadPhone(q);
			if (FindByPhone(c, n) != null)
				throw new Fail(400, "This phone number is already registered");
			var a = new Account { Email = email, Phone = n, Country = c };
			accounts.Add(a);
			return a;
		}

		static Dictionary<string, object> CardJson(Card c, bool only) =>
			Obj("Id", c.Id, "TicketIdentifier", c.Ticket, "MaskedCardNumber", "XXXX XXXX XXXX " + c.Number.Substring(c.Number.Length - 4),
				"CardType", c.Type, "CardTypeName", c.TypeName, "ExpireMonth", c.Month, "ExpireYear", c.Year, "isDefault", only || c.Default);

		#endregion

		#region Me

		Reply MeApi(Req q)
		{
			var a = Need(q);
			switch (q.Verb + " " + q.Rest.FirstOrDefault())
			{
				case "GET ":
				{
					var mine = orders.Where(o => o.Owner == a).ToList();
					return Json(Obj("Level", Level(a), "TripsTotal", mine.Count(o => Phase(o) >= 4), "ReceiptsCount", mine.Count(o => Phase(o) >= 4),
						"UpcomingTrips", mine.Count(o => !o.Canceled && Phase(o) < 4),
						"Name", a.Name, "Email", a.Email, "Phone", FullPhone(a), "Picture", PictureUrl(a, q)));
				}
				case "PUT ":
					if (!string.IsNullOrEmpty(q.Arg("Email")) && !System.Text.RegularExpressions.Regex.IsMatch(q.Arg("Email"), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
						throw new Fail(400, "The e-mail address is not valid");
					a.Name = q.Arg("Name") ?? a.Name;
					a.Email = q.Arg("Email") ?? a.Email;
					if (!string.IsNullOrEmpty(q.Arg("Password")))
						a.Password = q.Arg("Password");
					return Empty();
				case "POST picture":
				{
					var file = q.Form?.Files.GetFile("Avatar") ?? q.Form?.Files.FirstOrDefault() ?? throw new Fail(400, "No picture was sent");
					using (var ms = new MemoryStream())
					{
						file.CopyTo(ms);
						a.Picture = ms.ToArray();
					}
					a.PictureVersion++;
					return Empty();
				}
				case "POST redeemcode":
					if (!discounts.ContainsKey(q.Arg("CampaignCode") ?? ""))
						throw NotFound("Campaign code");
					return Empty();
				case "POST favourite":
				case "DELETE favourite":
				{
					var c = CompanyById(q.At(1)) ?? throw NotFound("Company");
					if (q.Verb == "POST") a.Favourites.Add(c.Id); else a.Favourites.Remove(c.Id);
					return Empty();
				}
				case "GET latestaddresses":
				{
					bool to = Bool(q.Arg("to"));
					var list = orders.Where(o => o.Owner == a && (to ? o.HasTo : true)).OrderByDescending(o => o.Created)
						.Select(o => AddressDetails(to ? o.To : o.From, to ? o.ToLat : o.FromLat, to ? o.ToLng : o.FromLng))
						.GroupBy(d => JObject.FromObject(d).ToString()).Select(g => g.First()).Take(Int(q.Arg("limit"), 10)).ToList();
					return Json(list);
				}
				case "GET poi":
				{
					var lat = Num(q.Arg("lat")) ?? 0; var lng = Num(q.Arg("lng")) ?? 0;
					return Json(places.Where(p => p.Type == 3 && Distance(lat, lng, p.Lat, p.Lng) < 10000)
						.OrderBy(p => Distance(lat, lng, p.Lat, p.Lng)).Take(10).Select(PlaceDetails).ToList());
				}
			}
			throw new Fail(404, "Not found");
		}

		int Level(Account a) => 1 + orders.Count(o => o.Owner == a && Phase(o) >= 4) / 10;

		string PictureUrl(Account a, Req q) => a.Picture == null ? null : $"{q.Host}/static/avatar/{a.Id}.jpg?v={a.PictureVersion}";

		#endregion

		#region Devices, Push, Discounts

		Reply DevicesApi(Req q)
		{
			var id = q.At(0);
			if (q.Verb == "DELETE")
			{
				if (id == null || !devices.Remove(id))
					throw NotFound("Device");
				return Json(Obj("Id", id));
			}
			if (string.IsNullOrEmpty(q.Arg("DeviceToken")))
				throw new Fail(400, "DeviceToken is required");
			id ??= NewId();
			devices[id] = q.Body;
			Write($"Device {id} registered for push ({q.Arg("DeviceToken")})");
			return Json(Obj("Id", id));
		}

		/// <summary>The push text for the account: its newest unanswered operator message, else the sent altMessage.</summary>
		Reply PushApi(Req q)
		{
			var m = Need(q).Messages.LastOrDefault(x => !x.Answered);
			return Text(m?.Content ?? q.Arg("altMessage") ?? "");
		}

		Reply DiscountsApi(Req q)
		{
			var code = q.Arg("code");
			if (code == null || !discounts.TryGetValue(code.Trim(), out var percent))
				throw new Fail(404, "Unknown campaign code");
			return Json(Obj("Code", code.Trim().ToUpperInvariant(), "Discount", percent));
		}

		#endregion
	}
}
