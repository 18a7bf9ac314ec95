// Backend stand-in: Geo endpoints of the replacement server (search, details, reverse lookup by nearest known
// address, routes of straight segments) over Data/places.json, plus its web pages: the card window /paymentView,
// avatars and route images under /static.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Server
{
	public partial class BackendServer
	{
		const string Country = "Norway";

		#region Geometry

		/// <summary>Great-circle distance in metres.</summary>
		static double Distance(double lat1, double lng1, double lat2, double lng2)
		{
			double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
			double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
			return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
		}

		/// <summary>The point that lies metres away from a point in the given compass direction.</summary>
		static (double lat, double lng) Offset(double lat, double lng, double bearing, double metres)
		{
			double b = bearing * Math.PI / 180;
			return (lat + metres * Math.Cos(b) / 111320, lng + metres * Math.Sin(b) / (111320 * Math.Cos(lat * Math.PI / 180)));
		}

		static double Bearing(double lat1, double lng1, double lat2, double lng2)
		{
			double dx = (lng2 - lng1) * Math.Cos(lat1 * Math.PI / 180), dy = lat2 - lat1;
			return dx == 0 && dy == 0 ? 0 : (Math.Atan2(dx, dy) * 180 / Math.PI + 360) % 360;
		}

		static double Lerp(double a, double b, double t) => a + (b - a) * t;

		/// <summary>A route of straight segments: the line between the points, a point about every 250 m.</summary>
		static List<(double lat, double lng)> RoutePoints((double lat, double lng) from, (double lat, double lng) to)
		{
			int n = (int)Math.Max(1, Math.Min(40, Distance(from.lat, from.lng, to.lat, to.lng) / 250));
			return Enumerable.Range(0, n + 1).Select(i => (Lerp(from.lat, to.lat, i / (double)n), Lerp(from.lng, to.lng, i / (double)n))).ToList();
		}

		#endregion

		#region Geo

		Reply GeoApi(Req q)
		{
			switch (q.Verb + " " + string.Join("/", q.Rest.Take(2)))
			{
				case "GET place":
				{
					var (lat, lng) = Coords(q.Arg("query")) ?? throw new Fail(400, "query is required");
					return Json(places.Where(p => Distance(lat, lng, p.Lat, p.Lng) < 1500).OrderBy(p => Distance(lat, lng, p.Lat, p.Lng))
						.Take(Math.Max(1, Int(q.Arg("limit"), 1))).Select(p => Obj("City", p.City, "Address", p.Street, "HouseNumber", p.No, "Zip", p.Zip)).ToList());
				}
				case "POST places":
				{
					var query = (q.Arg("query") ?? "").Trim().ToLowerInvariant();
					var words = query.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
					double? lat = Num(q.Arg("lat")), lng = Num(q.Arg("lng"));
					string text(Place p) => $"{p.Name} {p.Street} {p.No} {p.City} {p.Zip}".ToLowerInvariant();
					var found = places.Where(p => words.Length > 0 && words.All(w => text(p).Contains(w)))
						.OrderBy(p => !$"{p.Name}|{p.Street} {p.No}".ToLowerInvariant().Contains(query))    // the whole query in a name or street first
						.ThenBy(p => lat != null && lng != null ? Distance(lat.Value, lng.Value, p.Lat, p.Lng) : 0).Take(10);
					return Json(found.Select(Prediction).ToList());
				}
				case "GET places/details":
				{
					var p = places.FirstOrDefault(x => x.Id == q.At(2)) ?? throw NotFound("Place");
					return Json(PlaceDetails(p));
				}
				case "GET route":
				{
					var from = Coords(q.Arg("from")) ?? throw new Fail(400, "from is required");
					var to = Coords(q.Arg("to")) ?? throw new Fail(400, "to is required");
					return Json(RoutePoints(from, to).Select(p => Obj("Latitude", p.lat, "Longitude", p.lng)).ToList());
				}
				case "GET generateroutetile":
					Coords(q.Arg("from")); Coords(q.Arg("to"));
					return Json(Obj("url", $"{q.Host}/static/route.svg?from={WebUtility.UrlEncode(q.Arg("from"))}&to={WebUtility.UrlEncode(q.Arg("to"))}&width={Int(q.Arg("width"), 300)}&height={Int(q.Arg("height"), 200)}"));
			}
			throw new Fail(404, "Not found");
		}

		static Dictionary<string, object> Prediction(Place p)
		{
			var street = $"{p.Street} {p.No}".TrimEnd();
			var terms = p.Type == 3 ? new[] { p.Name, $"{street}, {p.City}", Country } : new[] { street, p.City, Country };
			var description = string.Join(", ", terms);
			return Obj("Description", description, "GeocodeId", p.Id, "Type", p.Type,
				"Terms", terms.Select(t => Obj("offset", description.IndexOf(t, StringComparison.Ordinal), "value", t)).ToList());
		}

		static Dictionary<string, object> PlaceDetails(Place p) =>
			Obj("Latitude", p.Lat, "Longitude", p.Lng, "StreetName", p.Street, "HouseNumber", p.No, "Name", p.Name, "Type", p.Type, "City", p.City, "Zip", p.Zip);

		static string Str(JObject a, string key) => a?[key] is JValue v && v.Type != JTokenType.Null ? v.ToString(Inv) : null;

		/// <summary>An order address as sent (strings), with its position as numbers.</summary>
		static Dictionary<string, object> AddressJson(JObject a, double lat, double lng)
		{
			var d = Obj("Latitude", lat, "Longitude", lng);
			foreach (var key in new[] { "StreetName", "HouseNumber", "HouseLetter", "Municipality", "ZipCode", "SpecificAddress", "RouteStop" })
				if (Str(a, key) != null)
					d[key] = Str(a, key);
			return d;
		}

		/// <summary>An order address in the shape of Geo/Places/Details (for Me/latestAddresses).</summary>
		static Dictionary<string, object> AddressDetails(JObject a, double lat, double lng) =>
			Obj("Latitude", lat, "Longitude", lng, "StreetName", Str(a, "StreetName"), "HouseNumber", Str(a, "HouseNumber") + Str(a, "HouseLetter"),
				"Name", Str(a, "SpecificAddress"), "Type", Str(a, "SpecificAddress") != null ? 3 : 2, "City", Str(a, "Municipality"), "Zip", Str(a, "ZipCode"));

		static string AddressLine(JObject a, bool withCity = false)
		{
			var line = Str(a, "SpecificAddress") ?? $"{Str(a, "StreetName")} {Str(a, "HouseNumber")}{Str(a, "HouseLetter")}".Trim();
			return withCity && Str(a, "Municipality") != null ? line + ", " + Str(a, "Municipality") : line;
		}

		#endregion

		#region Web pages

		Reply StaticFile(Req q)
		{
			var name = q.Raw.Length > 2 ? q.Raw[2] : q.Raw.ElementAtOrDefault(1);
			if (q.Path.ElementAtOrDefault(1) == "avatar" && name != null)
			{
				var a = accounts.FirstOrDefault(x => x.Id + ".jpg" == name && x.Picture != null) ?? throw NotFound("Picture");
				return new Reply { Type = "image/jpeg", Body = a.Picture };
			}
			if (q.Path.ElementAtOrDefault(1) == "route.svg")
			{
				var pts = RoutePoints(Coords(q.Arg("from")) ?? (0, 0), Coords(q.Arg("to")) ?? (0, 0));
				int w = Int(q.Arg("width"), 300), h = Int(q.Arg("height"), 200);
				double minLat = pts.Min(p => p.lat), maxLat = pts.Max(p => p.lat), minLng = pts.Min(p => p.lng), maxLng = pts.Max(p => p.lng);
				double sx = (w - 20) / Math.Max(1e-6, maxLng - minLng), sy = (h - 20) / Math.Max(1e-6, maxLat - minLat), s = Math.Min(sx, sy);
				var line = string.Join(" ", pts.Select(p => string.Format(Inv, "{0:0.#},{1:0.#}", 10 + (p.lng - minLng) * s, h - 10 - (p.lat - minLat) * s)));
				return Text($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{w}\" height=\"{h}\"><polyline points=\"{line}\" fill=\"none\" stroke=\"#1E88E5\" stroke-width=\"4\"/></svg>", "image/svg+xml");
			}
			throw new Fail(404, "Not found");
		}

		/// <summary>
		/// The card window: GET /paymentView shows a form for the signed-in user (bearer header, else the account of the
		/// last signed-in call); sending it
		/// (GET or POST /paymentView/save) stores the card and redirects to /paymentView/accepted; Cancel goes to /paymentView/canceled.
		/// </summary>
		Reply PaymentView(Req q)
		{
			string page(string title, string body) =>
				$"<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>";
			switch (q.Path.ElementAtOrDefault(1))
			{
				case "accepted":
					return Text(page("Card saved", "<p>Your card has been saved.</p>"), "text/html; charset=utf-8");
				case "canceled":
					return Text(page("Canceled", "<p>No card was saved.</p>"), "text/html; charset=utf-8");
				case null:
				{
					q.User ??= lastUser;
					if (q.User == null)
						return Text(page("Add card", "<p>Please sign in first.</p><a id=\"cancel\" href=\"/paymentView/canceled\">Cancel</a>"), "text/html; charset=utf-8");
					var ticket = Guid.NewGuid().ToString("N");
					paymentTickets[ticket] = q.User;
					return Text(page("Add card", CardForm(ticket, null)), "text/html; charset=utf-8");
				}
				case "save":
				{
					string field(string k) => q.Form != null && q.Form.TryGetValue(k, out var v) ? v.ToString() : q.Arg(k);
					var ticket = field("ticket") ?? "";
					var a = (paymentTickets.TryGetValue(ticket, out var owner) ? owner : null) ?? q.User ?? lastUser;
					if (a == null)
						return new Reply { Status = 401, Type = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(page("Add card", "<p>The card window has expired.</p>")) };
					var number = new string((field("number") ?? "").Where(char.IsDigit).ToArray());
					int month = Int(field("month"), 0), year = Int(field("year"), 0);
					year += year < 100 ? 2000 : 0;
					string error = !Luhn(number) ? "The card number is not valid."
						: month < 1 || month > 12 || new DateTime(year > 0 && year < 10000 ? year : 1, month < 1 || month > 12 ? 1 : month, 1).AddMonths(1) <= Now ? "The expiry date is not valid." : null;
					if (error != null)
						return Text(page("Add card", CardForm(ticket, error)), "text/html; charset=utf-8");
					paymentTickets.Remove(ticket);
					var type = number[0] == '4' ? (1, "Visa") : number[0] == '5' || number[0] == '2' ? (2, "MasterCard") : number[0] == '3' ? (3, "Amex") : (0, "Card");
					var card = new Card { Id = a.NextCardId++, Ticket = Guid.NewGuid().ToString("N"), Number = number, Type = type.Item1, TypeName = type.Item2,
						Month = month.ToString("D2"), Year = (year % 100).ToString("D2"), Default = a.Cards.Count == 0 };
					a.Cards.Add(card);
					Write($"Card {card.TypeName} ****{number.Substring(number.Length - 4)} saved for {FullPhone(a) ?? a.Email}");
					return new Reply { Status = 302, Type = "text/html; charset=utf-8", Location = "/paymentView/accepted?card=" + card.Id };
				}
			}
			throw new Fail(404, "Not found");
		}

		static string CardForm(string ticket, string error) =>
			(error == null ? "" : $"<p id=\"error\" style=\"color:red\">{WebUtility.HtmlEncode(error)}</p>") +
			"<form id=\"card\" method=\"get\" action=\"/paymentView/save\">" +
			$"<input type=\"hidden\" name=\"ticket\" value=\"{ticket}\">" +
			"<label>Card number <input name=\"number\" inputmode=\"numeric\" autocomplete=\"cc-number\"></label><br>" +
			"<label>Month <input name=\"month\" size=\"2\"></label> <label>Year <input name=\"year\" size=\"4\"></label><br>" +
			"<button type=\"submit\">Save card</button></form><a id=\"cancel\" href=\"/paymentView/canceled\">Cancel</a>";

		static bool Luhn(string digits)
		{
			if (digits.Length < 12 || digits.Length > 19)
				return false;
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				int d = digits[digits.Length - 1 - i] - '0';
				if (i % 2 == 1 && (d *= 2) > 9)
					d -= 9;
				sum += d;
			}
			return sum % 10 == 0;
		}

		#endregion
	}
}
