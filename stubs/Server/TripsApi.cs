// Backend stand-in: trip endpoints of the replacement server — offers and prices (Companies), booking and the
// order life cycle (Orders), check-in with cars and user actions (User), Flexx departures, payments, Tracking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Server
{
	public partial class BackendServer
	{
		/// <summary>Average speed of cars, for trip times and waiting times (about 30 km/h).</summary>
		const double Speed = 8.3;
		const int FlexxStopMinutes = 5;

		#region Order states

		/// <summary>
		/// -1 booked for later, 0 accepted, 1 car on its way, 2 car at pick-up, 3 in trip, 4 done (one StepLength each;
		/// the car reaches the pick-up at the pick-up time); -2 canceled.
		/// </summary>
		int Phase(Order o) => o.Canceled ? -2 : Now < Start(o) ? -1 : (int)Math.Min(4, (Now - Start(o)).Ticks / StepLength.Ticks);

		DateTime Start(Order o) => o.Pickup - StepLength - StepLength > o.Created ? o.Pickup - StepLength - StepLength : o.Created;

		static readonly int[] StatusOfPhase = { 3, 8, 8, 1, 5, 6, 2 };
		int Status(Order o) => StatusOfPhase[Phase(o) + 2];

		/// <summary>The tracked car of an order: position, heading, GMCarStatus and seconds until its next stop.</summary>
		(double lat, double lng, double heading, int status, int eta) CarOf(Order o)
		{
			var phase = Phase(o);
			double frac = Math.Min(1, ((Now - Start(o)).Ticks % StepLength.Ticks) / (double)StepLength.Ticks);
			int eta = (int)Math.Ceiling((1 - frac) * StepLength.TotalSeconds);
			if (phase == 1)
				return (Lerp(o.CarLat, o.FromLat, frac), Lerp(o.CarLng, o.FromLng, frac), Bearing(o.CarLat, o.CarLng, o.FromLat, o.FromLng), 2, eta);
			if (phase == 3 && o.HasTo)
				return (Lerp(o.FromLat, o.ToLat, frac), Lerp(o.FromLng, o.ToLng, frac), Bearing(o.FromLat, o.FromLng, o.ToLat, o.ToLng), 1, eta);
			return (o.FromLat, o.FromLng, 0.0, phase == 2 ? 3 : 1, phase == 2 ? 0 : eta);
		}

		/// <summary>Cars of busy (tracked) orders are not free.</summary>
		HashSet<string> BusyCars() => new HashSet<string>(orders.Where(o => Phase(o) >= 1 && Phase(o) <= 3).Select(o => o.Car));

		/// <summary>A free car circling slowly around a point, 300 m to 1.5 km away.</summary>
		(double lat, double lng, double heading) CarAround(string car, double lat, double lng)
		{
			int h = car.Aggregate(17, (acc, ch) => acc * 31 + ch) & 0x7fffffff;
			double bearing = (h % 360 + Now.TimeOfDay.TotalSeconds / 20) % 360;
			var (la, ln) = Offset(lat, lng, bearing, 300 + h % 1200);
			return (la, ln, (bearing + 90) % 360);
		}

		Dictionary<string, object> CarJson(string car, Company c, double lat, double lng, double heading, int status) =>
			Obj("Lat", lat, "Lng", lng, "Heading", heading, "CarName", car, "CompanyId", c.Id, "CompanyName", c.Name,
				"CompanyRating", c.Rating, "DriverRating", 4.0 + (car.Sum(ch => ch) % 10) / 10.0, "Status", status);

		#endregion

		#region Companies (offers)

		Reply CompaniesApi(Req q)
		{
			var sub = q.Rest.FirstOrDefault();
			if (q.Verb == "POST" && sub == "rate")
			{
				var o = OrderOf(Need(q), q.At(1));
				o.Rated = Phase(o) >= 4 ? true : throw new Fail(400, "The trip is not finished");
				o.Rating = Math.Max(0, Math.Min(5, Int(q.Arg("rating"), 0)));      // 0: rating skipped
				o.RatingText = q.Arg("ratingText");
				return Empty();
			}
			if (q.Verb != "GET" || (sub != null && sub != "wprice"))
				throw new Fail(404, "Not found");
			var from = sub == "wprice" ? Coords(q.Arg("from")) ?? throw new Fail(400, "from is required")
				: (Num(q.Arg("lat")) ?? throw new Fail(400, "lat is required"), Num(q.Arg("lng")) ?? throw new Fail(400, "lng is required"));
			var to = sub == "wprice" ? Coords(q.Arg("to")) : null;
			var when = Date(q.Arg("startTime") ?? q.Arg("pickuptime")) ?? Now;
			return Json(Offers(q.User, from, to, when < Now ? Now : when, Math.Max(1, Int(q.Arg("people"), 1)), Int(q.Arg("properties"), 0),
				q.Arg("discountCode")));
		}

		List<Dictionary<string, object>> Offers(Account user, (double lat, double lng) from, (double lat, double lng)? to, DateTime when,
			int people, int properties, string discountCode)
		{
			var result = new List<Dictionary<string, object>>();
			var busy = BusyCars();
			double distance = to == null ? 0 : Distance(from.lat, from.lng, to.Value.lat, to.Value.lng);
			int seconds = (int)(distance / Speed);
			discounts.TryGetValue(discountCode?.Trim() ?? "", out var percent);
			foreach (var c in companies)
			{
				double price;
				int waiting;
				string seats;
				if (c.Flexx != null)
				{
					var stops = c.Flexx.Stops;
					int first = stops.FindIndex(s => Distance(from.lat, from.lng, s.Lat, s.Lng) < 3000);
					if (first < 0 || first == stops.Count - 1 || people > c.Flexx.Seats || properties != 0)
						continue;
					if (to != null && stops.FindLastIndex(s => Distance(to.Value.lat, to.Value.lng, s.Lat, s.Lng) < 3000) <= first)
						continue;
					var next = Departures(c, when).Concat(Departures(c, when.AddDays(1))).FirstOrDefault(d => d.stop == first && d.time >= when);
					if (next.time == default)
						continue;
					price = c.Flexx.SeatPrice * people;
					waiting = (int)Math.Ceiling((next.time - when).TotalMinutes);
					seats = "1-" + c.Flexx.Seats;
				}
				else
				{
					var tariff = c.Tariffs.FirstOrDefault(t => people >= t.Min && people <= t.Max);
					var cars = c.Cars.Where(x => !busy.Contains(x)).Select(x => CarAround(x, from.lat, from.lng)).ToList();
					if (tariff == null || (properties & ~c.Supported) != 0 || cars.Count == 0)
						continue;
					price = to == null ? 0 : Math.Round(tariff.Start + tariff.PerKm * distance / 1000 + tariff.PerMin * seconds / 60.0);
					waiting = (int)Math.Max(1, Math.Ceiling(cars.Min(x => Distance(from.lat, from.lng, x.lat, x.lng)) / Speed / 60));
					seats = tariff.Seats;
				}
				var offer = new Offer { Id = NewId(), CompanyId = c.Id, Price = price };
				double before = price;
				if (percent > 0 && price > 0)
				{
					offer.Price = price = Math.Round(price * (100 - percent) / 100.0);
					offer.Discount = percent;
					offer.CampaignId = "camp-" + discountCode.Trim().ToUpperInvariant();
				}
				offers[offer.Id] = offer;
				var cost = Obj("Price", price, "Distance", Math.Round(distance), "Duration", to == null ? null : (seconds + 59) / 60 + " min",
					"Seats", seats, "OfferId", offer.Id, "FixedPrice", c.FixedPrice, "DirectOrder", c.DirectOrder, "WaitingTime", waiting,
					"Discount", offer.Discount, "PriceBeforeDiscount", offer.Discount > 0 ? before : 0.0, "CampaignId", offer.CampaignId);
				result.Add(Obj("Id", c.Id, "Name", c.Name, "Phone", c.Phone, "Rating", c.Rating, "Description", c.Description, "Message", c.Message,
					"isFlexx", c.Flexx != null, "IsFavorite", user != null && user.Favourites.Contains(c.Id), "InAppPayment", c.InAppPayment,
					"HasMaxiTaxi", c.HasMaxiTaxi, "Wheelchair", c.Wheelchair, "Luggage", c.Luggage, "ChildSeat", c.ChildSeat,
					"ChildSeatSmall", c.ChildSeatSmall, "ChildSeatLarge", c.ChildSeatLarge,
					"CanChooseNumberOfPassengers", c.HasMaxiTaxi || c.Flexx != null, "CanAddAdditionalProperties", c.Supported != 0,
					"CanAddCampaignCode", c.Flexx == null, "CanAddMessageToCar", c.Flexx == null, "WaitingTime", waiting.ToString(CultureInfo.InvariantCulture),
					"FixedPrice", c.FixedPrice, "DirectOrder", c.DirectOrder, "Currency", c.Currency, "Costs", new[] { cost }));
			}
			return result;
		}

		#endregion

		#region Flexx

		/// <summary>The timetable of a Flexx route on a day: each run calls at each stop FlexxStopMinutes after the one before.</summary>
		IEnumerable<(DateTime time, int stop, DateTime run)> Departures(Company c, DateTime day)
		{
			var f = c.Flexx;
			var first = day.Date + TimeSpan.Parse(f.First, CultureInfo.InvariantCulture);
			var last = day.Date + TimeSpan.Parse(f.Last, CultureInfo.InvariantCulture);
			for (var run = first; run <= last; run = run.AddMinutes(f.EveryMinutes))
				for (int i = 0; i < f.Stops.Count - 1; i++)
					yield return (run.AddMinutes(i * FlexxStopMinutes), i, run);
		}

		int FreeSeats(Company c, DateTime run) =>
			c.Flexx.Seats - orders.Where(o => o.CompanyId == c.Id && !o.Canceled && o.Pickup >= run && o.Pickup < run.AddMinutes(c.Flexx.Stops.Count * FlexxStopMinutes)).Sum(o => o.Passengers);

		Reply FlexxApi(Req q)
		{
			if (q.Rest.FirstOrDefault() != "departures")
				throw new Fail(404, "Not found");
			var c = CompanyById(q.Arg("Id"));
			if (c?.Flexx == null)
				throw NotFound("Route");
			var f = c.Flexx;
			var day = (Date(q.Arg("dateTimeNow")) ?? Now).Date;
			var last = f.Stops.Count - 1;
			return Json(Obj(
				"Info", Obj("ValidFrom", Fmt(Now.Date), "ValidTo", Fmt(Now.Date.AddDays(f.DaysInAdvance + 1).AddSeconds(-1)),
					"OrderDaysInAdvance", f.DaysInAdvance > 0, "OrderDaysInAdvanceLimit", f.DaysInAdvance),
				"Map", f.Stops.Select((s, i) => Obj("Index", i, "Latitude", s.Lat, "Longitude", s.Lng, "IsDeparture", i < last, "IsEndPoint", i == last, "Place", s.Name)).ToList(),
				"Details", Enumerable.Range(0, f.DaysInAdvance + 1).Select(i => day.AddDays(i)).Where(x => x <= Now.Date.AddDays(f.DaysInAdvance)).SelectMany(x => Departures(c, x)).Select(d => Obj("Index", d.stop,
					"DepartureDate", Fmt(d.time), "OrderDeadline", Fmt(d.time.AddMinutes(-f.DeadlineMinutes)),
					"Destinations", Enumerable.Range(d.stop + 1, last - d.stop).ToList(),
					"AvailableNoOfPassengerSeats", FreeSeats(c, d.run), "MaxNoOfPassengerSeats", f.Seats)).ToList()));
		}

		#endregion

		#region Orders

		Reply OrdersApi(Req q)
		{
			var a = Need(q);
			var sub = q.Rest.FirstOrDefault();
			switch (q.Verb + " " + sub)
			{
				case "POST ":
					return Book(a, q);
				case "DELETE ":
					var open = orders.Where(o => o.Owner == a && (Phase(o) == -1 || Phase(o) == 0)).ToList();
					open.ForEach(o => o.Canceled = true);
					return Json(Obj("Canceled", open.Count));
				case "GET history":
					return Json(orders.Where(o => o.Owner == a && !o.Hidden).OrderByDescending(o => o.Pickup).Select(OrderJson).ToList());
				case "GET hide":
					var hide = OrderOf(a, q.At(1));
					hide.Hidden = hide.Canceled || Phase(hide) >= 4 ? true : throw new Fail(400, "Only finished or canceled orders can be removed");
					return Empty();
				case "GET receipt":
					if (q.At(1) == null)
						return Json(Receipt(OrderOf(a, q.Arg("Id"))));
					var company = CompanyById(OrderOf(a, q.At(1)).CompanyId);     // the company to call about an order without receipt
					return Json(Obj("CompanyName", company.Name, "CompanyPhone", company.Phone));
				case "GET emailreceipt":
					var receipt = Receipt(OrderOf(a, q.Arg("Id")));
					if (string.IsNullOrWhiteSpace(a.Email))
						throw new Fail(400, "There is no e-mail address on your profile");
					Write($"E-mail to {a.Email}: receipt for trip {receipt["BookingNumber"]}, {receipt["FormattedPrice"]}");
					return Empty();
				case "GET ":
				{
					if (q.Arg("orderNumber") != null)
					{
						var o = OrderOf(a, q.Arg("orderNumber"));
						var car = CarOf(o);
						var tracked = Phase(o) >= 1 && Phase(o) <= 3;
						return Json(Obj("carid", tracked ? o.Car : null, "tripstatus", o.Canceled ? 4 : car.status,
							"errorMessage", o.Canceled ? "The order is canceled" : null, "latitude", car.lat, "longitude", car.lng));
					}
					if (q.Arg("id") != null)
						return Json(OrderJson(OrderOf(a, q.Arg("id"))));
					var list = orders.Where(o => o.Owner == a && !o.Hidden);
					if (q.Arg("active") != null)
						list = list.Where(o => (Phase(o) >= -1 && Phase(o) < 4) == Bool(q.Arg("active")));
					return Json(list.OrderByDescending(o => o.Pickup).Select(OrderJson).ToList());
				}
			}
			if (q.Verb == "GET")
				return Json(OrderJson(OrderOf(a, q.At(0))));
			if (q.Verb == "DELETE")
				return Cancel(OrderOf(a, q.At(0)));
			throw new Fail(404, "Not found");
		}

		Reply Cancel(Order o)
		{
			if (o.Canceled || Phase(o) >= 4)
				throw new Fail(400, o.Canceled ? "The order is already canceled" : "The trip is finished");
			if (Phase(o) >= 1)
				throw new Fail(400, "Too close to pickup time to cancel; the car is on its way");
			o.Canceled = true;
			Write($"Order {o.Ref} canceled");
			return Empty();
		}

		Reply Book(Account a, Req q)
		{
			var b = q.Body ?? throw new Fail(400, "The order is missing");
			var c = CompanyById(q.Arg("companyID")) ?? throw new Fail(400, "Unknown company");
			if (!c.DirectOrder)
				throw new Fail(400, c.Name + " takes orders by phone only");
			var from = b["From"] as JObject ?? throw new Fail(400, "The pick-up address is missing");
			var to = b["To"] as JObject;
			var o = new Order { Id = NewId(), Owner = a, CompanyId = c.Id, From = from, To = to, HasTo = to != null, Created = Now,
				Passengers = Math.Max(1, Int(q.Arg("Passengers"), 1)), Properties = Int(q.Arg("Properties"), 0), PayMethod = Int(q.Arg("PaymentMethod"), 1) };
			var pickup = Date(q.Arg("PickupTime")) ?? Now;
			o.Pickup = pickup < Now ? Now : pickup;
			var stop = c.Flexx?.Stops.FirstOrDefault(s => string.Equals(s.Name, Str(from, "RouteStop") ?? Str(from, "SpecificAddress"), StringComparison.OrdinalIgnoreCase));
			o.FromLat = Num(Str(from, "Latitude")) ?? stop?.Lat ?? throw new Fail(400, "The pick-up address has no position");
			o.FromLng = Num(Str(from, "Longitude")) ?? stop?.Lng ?? throw new Fail(400, "The pick-up address has no position");
			if (to != null)
			{
				o.ToLat = Num(Str(to, "Latitude")) ?? throw new Fail(400, "The destination has no position");
				o.ToLng = Num(Str(to, "Longitude")) ?? throw new Fail(400, "The destination has no position");
			}
			if ((o.Properties & ~c.Supported) != 0)
				throw new Fail(400, c.Name + " cannot serve the chosen extras");
			o.Distance = o.HasTo ? Distance(o.FromLat, o.FromLng, o.ToLat, o.ToLng) : 0;
			o.Seconds = (int)(o.Distance / Speed);
			if (c.Flexx != null)
			{
				if (stop == null)
					throw new Fail(400, "Choose a stop on the route");
				var departure = Departures(c, o.Pickup).FirstOrDefault(d => d.time == pickup && d.stop == c.Flexx.Stops.IndexOf(stop));
				if (departure.time == default)
					throw new Fail(400, "There is no departure from " + stop.Name + " at that time");
				if (departure.time.AddMinutes(-c.Flexx.DeadlineMinutes) < Now)
					throw new Fail(400, "The order deadline for this departure has passed");
				if (FreeSeats(c, departure.run) < o.Passengers)
					throw new Fail(400, "Not enough free seats on this departure");
				o.Pickup = departure.time;
				o.Price = c.Flexx.SeatPrice * o.Passengers;
			}
			else
			{
				var tariff = c.Tariffs.FirstOrDefault(t => o.Passengers >= t.Min && o.Passengers <= t.Max) ?? throw new Fail(400, c.Name + " has no car for " + o.Passengers + " passengers");
				o.Price = Math.Round(tariff.Start + tariff.PerKm * o.Distance / 1000 + tariff.PerMin * o.Seconds / 60.0);
			}
			if (q.Arg("PriceOfferId") != null && offers.TryGetValue(q.Arg("PriceOfferId"), out var offer) && offer.CompanyId == c.Id && offer.Price > 0)
			{
				o.Price = offer.Price;
				o.CampaignId = offer.CampaignId;
			}
			var busy = BusyCars();
			o.Car = c.Cars.FirstOrDefault(x => !busy.Contains(x)) ?? c.Cars[random.Next(c.Cars.Count)];
			(o.CarLat, o.CarLng) = Offset(o.FromLat, o.FromLng, random.Next(360), 1500);
			do o.Ref = $"{(char)('A' + random.Next(26))}{(char)('A' + random.Next(26))}{random.Next(10000):D4}"; while (orders.Any(x => x.Ref == o.Ref));
			orders.Add(o);
			if (o.Pickup > Now.AddMinutes(30))
				a.Messages.Add(new Message { Id = NewId(), OrderId = o.Id, Title = "Booking " + o.Ref + " confirmed",
					Content = $"{c.Name} picks you up {o.Pickup.ToString("dd.MM.yyyy HH:mm", Inv)} at {AddressLine(o.From)}.", Actions = new[] { "Keep booking", "Cancel booking" },
					Destructive = 1 });
			Write($"Order {o.Ref} booked with {c.Name} for {Fmt(o.Pickup)}, {o.Price} {c.CurrencyName}");
			return Json(Obj("Id", o.Id, "BookingNumber", o.Ref));
		}

		Dictionary<string, object> OrderJson(Order o)
		{
			var phase = Phase(o);
			var d = Obj("Id", o.Id, "BookingNumber", o.Ref, "OrderStatus", Status(o), "PickupTime", Fmt(o.Pickup),
				"From", AddressJson(o.From, o.FromLat, o.FromLng), "CanCancel", phase >= -1 && phase < 1, "IsFinished", phase >= 4,
				"HasReceipt", phase >= 4);
			d["To"] = o.HasTo ? AddressJson(o.To, o.ToLat, o.ToLng) : null;
			return d;
		}

		Dictionary<string, object> Receipt(Order o)
		{
			if (Phase(o) < 4)
				throw new Fail(404, "The order has no receipt yet");
			var c = CompanyById(o.CompanyId);
			var culture = CultureInfo.GetCultureInfo("nb-NO");
			string money(double v) => v.ToString("N2", culture) + " " + c.CurrencyName;
			double tax = Math.Round(o.Price * c.TaxPercent / (100 + c.TaxPercent), 2);
			bool paid = c.InAppPayment ? o.Paid : true;
			int method = o.Paid ? o.PayMethod : 1;
			var start = Start(o);
			var from = AddressLine(o.From);
			var to = o.HasTo ? AddressLine(o.To) : null;
			return Obj("OrderId", o.Id, "BookingNumber", o.Ref,
				"From", from, "FromAddressWithCity", AddressLine(o.From, true),
				"To", to, "ToAddressWithCity", o.HasTo ? AddressLine(o.To, true) : null,
				"CarId", o.Car, "Price", o.Price, "FormattedPrice", money(o.Price), "Tax", tax, "FormattedTax", money(tax),
				"TaxPercentage", c.TaxPercent, "IsPaid", paid, "PaymentMethod", method,
				"CreditCardType", o.PaidCard?.TypeName, "CardNumber", o.PaidCard?.Number.Substring(o.PaidCard.Number.Length - 4),
				"CompanyName", c.Name, "CompanyPhone", c.Phone, "CompanyOrgnr", c.Orgnr,
				"Rating", o.Rating, "RatingFeedbackText", o.RatingText,
				"PickupTime", Fmt(o.Pickup), "DepartureTime", Fmt(start + StepLength * 3), "ArrivalTime", Fmt(start + StepLength * 4),
				"Discount", o.CampaignId == null ? 0 : offers.Values.FirstOrDefault(x => x.CampaignId == o.CampaignId)?.Discount ?? 0);
		}

		#endregion

		#region User (check-in)

		Reply UserApi(Req q)
		{
			var a = Need(q);
			switch (q.Rest.FirstOrDefault())
			{
				case "start":
				{
					var cars = new List<Dictionary<string, object>>();
					var lat = Num(q.Arg("lat")); var lng = Num(q.Arg("lng"));
					var busy = BusyCars();
					if (lat != null && lng != null)
						foreach (var c in companies.Where(x => x.Flexx == null))
							foreach (var car in c.Cars.Where(x => !busy.Contains(x)))
							{
								var p = CarAround(car, lat.Value, lng.Value);
								cars.Add(CarJson(car, c, p.lat, p.lng, p.heading, 1));
							}
					var tracking = orders.Where(o => o.Owner == a && Phase(o) >= 1 && Phase(o) <= 3).OrderBy(o => o.Pickup).Take(1).Select(o =>
					{
						var car = CarOf(o);
						var d = CarJson(o.Car, CompanyById(o.CompanyId), car.lat, car.lng, car.heading, car.status);
						d["ETASeconds"] = car.eta; d["OrderID"] = o.Id; d["BookingReference"] = o.Ref;
						return d;
					}).ToList();
					var routes = companies.Where(c => c.Flexx != null).Select(c => Obj("Id", c.Id, "Name", c.Name, "RouteColor", c.Flexx.Color,
						"Stations", c.Flexx.Stops.Select(s => Obj("Lat", s.Lat, "Lng", s.Lng, "Name", s.Name, "Description", s.Description)).ToList(),
						"Route", c.Flexx.Stops.Select(s => Obj("Latitude", s.Lat, "Longitude", s.Lng)).ToList())).ToList();
					return Json(Obj("NearbyCars", cars, "TrackingData", tracking, "UserActions", UserActions(a), "NearbyRoutes", routes));
				}
				case "enableparse":
					Write($"Push via Parse enabled for channel {a.PushToken}");
					return Empty();
				case "messageread":
				{
					var m = a.Messages.FirstOrDefault(x => x.Id == q.Arg("Id")) ?? throw NotFound("Message");
					var index = Int(q.Arg("actionIndex"), -1);
					if (index < 0 || index >= (m.Actions?.Length ?? 0))
						throw new Fail(400, "No such answer");
					if (index == m.Destructive && m.OrderId != null)
						Cancel(orders.First(o => o.Id == m.OrderId));
					m.Answered = true;
					return Empty();
				}
			}
			throw new Fail(404, "Not found");
		}

		/// <summary>Pay (in-app companies) and rate prompts for finished trips until answered, then unanswered operator messages.</summary>
		List<Dictionary<string, object>> UserActions(Account a)
		{
			var list = new List<Dictionary<string, object>>();
			foreach (var o in orders.Where(o => o.Owner == a && Phase(o) >= 4).OrderBy(o => o.Pickup))
			{
				var c = CompanyById(o.CompanyId);
				var r = Receipt(o);
				if (c.InAppPayment && !o.PaymentDone)
					list.Add(Obj("Type", 2, "Data", Obj("Id", o.Id, "OrderId", o.Id, "BookingNumber", o.Ref, "Amount", o.Price, "Tax", r["Tax"],
						"TaxPercent", c.TaxPercent, "Currency", c.CurrencyName, "CompanyName", c.Name, "PaymentId", o.PayMethod,
						"PaymentCardMasked", a.Cards.Where(x => x.Default || a.Cards.Count == 1).Select(x => "**** " + x.Number.Substring(x.Number.Length - 4)).FirstOrDefault())));
				if (!o.Rated)
					list.Add(Obj("Type", 1, "Data", Obj("OrderId", o.Id, "BookingNumber", o.Ref, "From", r["FromAddressWithCity"], "To", r.GetValueOrDefault("ToAddressWithCity"),
						"Amount", o.Price, "Tax", r["Tax"], "TaxPercent", c.TaxPercent, "Currency", c.CurrencyName, "CompanyName", c.Name, "Date", Fmt(o.Pickup))));
			}
			foreach (var m in a.Messages.Where(x => !x.Answered).ToList())
			{
				var o = orders.FirstOrDefault(x => x.Id == m.OrderId);
				list.Add(Obj("Type", 4, "Data", Obj("Id", m.Id, "Title", m.Title, "Content", m.Content, "Actions", m.Actions ?? new string[0],
					"DefaultActionIndex", m.Default, "DestructiveActionIndex", m.Destructive, "NeedsResponse", true, "OrderId", o?.Id, "BookingNumber", o?.Ref)));
			}
			return list;
		}

		#endregion

		#region pay, Tracking

		Reply PayApi(Req q)
		{
			var a = Need(q);
			var o = OrderOf(a, q.Arg("Id"));
			if (Phase(o) < 4)
				throw new Fail(400, "The trip is not finished");
			if (o.PaymentDone)
				throw new Fail(400, "The trip is already settled");
			switch (q.Rest.FirstOrDefault())
			{
				case "setpayment":
					o.PayMethod = Int(q.Arg("method"), 0);
					if (o.PayMethod == 3 && o.ChargePaid)
						o.PaymentDone = o.Paid = true;
					return Empty();
				case "accept":
					int id = Int(q.Arg("cardID"), 0);
					var card = (id > 0 ? a.Cards.FirstOrDefault(x => x.Id == id) : a.Cards.FirstOrDefault(x => x.Default || a.Cards.Count == 1)) ?? throw new Fail(400, "Unknown card");
					if (!o.ChargePaid)
						throw new Fail(402, "The payment was not completed");
					o.PaidCard = card;
					o.PaymentDone = o.Paid = true;
					o.PayMethod = 2;
					Write($"Trip {o.Ref} paid with card {o.PaidCard.Id}");
					return Empty();
				case "decline":
					o.PaymentDone = true;
					return Empty();
			}
			throw new Fail(404, "Not found");
		}

		Reply TrackingApi(Req q)
		{
			var o = OrderOf(Need(q), q.At(0));
			var car = CarOf(o);
			return Json(Obj("CarID", o.Car, "Lat", car.lat, "Lng", car.lng, "Status", o.Canceled ? 4 : car.status));
		}

		#endregion
	}
}
