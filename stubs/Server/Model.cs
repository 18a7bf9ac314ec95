// Backend stand-in: the in-memory state of the replacement server (accounts, tokens, SMS codes, offers, orders)
// and the data files shipped beside it (Data/places.json, companies.json, seed.json, embedded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QUAVOVEL.Server
{
	/// <summary>An SMS the server sent (the code is also written to its log).</summary>
	public class SentSms { public string Country, Phone, Code, Hash; public DateTime Time; }

	public partial class BackendServer
	{
		#region Data file types and state

		class Place { public string Id, Name, Street, No, City, Zip; public int Type; public double Lat, Lng; }

		class Tariff
		{
			public string Seats;
			public double Start, PerKm, PerMin;
			public int Min => int.Parse(Seats.Split('-')[0]);
			public int Max => int.Parse(Seats.Split('-').Last());
		}

		class Station { public string Name, Description; public double Lat, Lng; }

		class FlexxRoute { public string Color, First, Last; public double SeatPrice; public int Seats, EveryMinutes, DeadlineMinutes, DaysInAdvance; public List<Station> Stops; }

		class Company
		{
			public string Id, Name, Phone, Description, Message, Orgnr;
			public double Rating, TaxPercent;
			public int Currency;
			public bool InAppPayment, DirectOrder, FixedPrice, Wheelchair, Luggage, ChildSeat, ChildSeatSmall, ChildSeatLarge, HasMaxiTaxi;
			public List<string> Cars = new List<string>();
			public List<Tariff> Tariffs = new List<Tariff>();
			public FlexxRoute Flexx;
			/// <summary>GMOrderProperties flags the company can serve.</summary>
			public int Supported => (Wheelchair ? 1 : 0) | (Luggage ? 2 : 0) | (ChildSeatSmall ? 4 : 0) | (ChildSeat ? 8 : 0) | (ChildSeatLarge ? 16 : 0);
			public string CurrencyName => new[] { "NOK", "USD", "DKK", "SEK", "EUR" }.ElementAtOrDefault(Currency) ?? "NOK";
		}

		class Seed { public List<Account> Accounts; public Dictionary<string, int> Discounts; public Dictionary<string, string> DialCodes; }

		class Account
		{
			public string Id = Guid.NewGuid().ToString("N"), Phone, Country, Pin, Name, Email, Password, FacebookToken;
			public string PushToken = "user-" + Guid.NewGuid().ToString("N").Substring(0, 12);
			public bool PaymentEnabled = true;
			public byte[] Picture;
			public int PictureVersion, NextCardId = 1;
			public HashSet<string> Favourites = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			public List<Card> Cards = new List<Card>();
			public List<Message> Messages = new List<Message>();
		}

		class Token { public Account Account; public DateTime Expires; }

		class Card { public int Id, Type; public string Ticket, Number, TypeName, Month, Year; public bool Default; }

		class Message { public string Id, Title, Content, OrderId; public string[] Actions; public int Default, Destructive = -1; public bool Answered; }

		class Offer { public string Id, CompanyId, CampaignId; public double Price; public int Discount; }

		class Order
		{
			public string Id, Ref, CompanyId, CampaignId, Car, RatingText;
			public Account Owner;
			public JObject From, To;
			public double FromLat, FromLng, ToLat, ToLng, CarLat, CarLng, Price, Distance;
			public DateTime Created, Pickup;
			public int Passengers, Properties, PayMethod, Seconds, Rating;
			public Card PaidCard;
			public bool HasTo, Canceled, Hidden, Rated, ChargePaid, PaymentDone, Paid;
		}

		#endregion

		List<Place> places;
		List<Company> companies;
		Dictionary<string, int> discounts;
		Dictionary<string, string> dialCodes;
		readonly List<Account> accounts = new List<Account>();
		readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();
		readonly Dictionary<string, Offer> offers = new Dictionary<string, Offer>();
		readonly List<Order> orders = new List<Order>();
		readonly Dictionary<string, Account> recoveryCodes = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> paymentTickets = new Dictionary<string, Account>();
		readonly Dictionary<string, JObject> devices = new Dictionary<string, JObject>();

		static T ReadData<T>(string name)
		{
			using (var stream = typeof(BackendServer).Assembly.GetManifestResourceStream(name))
			using (var reader = new StreamReader(stream))
				return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
		}

		void LoadData()
		{
			places = ReadData<List<Place>>("places.json");
			companies = ReadData<List<Company>>("companies.json");
			var seed = ReadData<Seed>("seed.json");
			discounts = new Dictionary<string, int>(seed.Discounts, StringComparer.OrdinalIgnoreCase);
			dialCodes = seed.DialCodes;
			accounts.AddRange(seed.Accounts);
		}

		Company CompanyById(string id) => companies.FirstOrDefault(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));

		Account FindByPhone(string country, string national) =>
			accounts.FirstOrDefault(a => a.Phone == national && (country == null || a.Country == null || a.Country == country));

		/// <summary>One of the account's orders, by id or booking number; 404 otherwise.</summary>
		Order OrderOf(Account a, string idOrRef) =>
			orders.FirstOrDefault(o => o.Owner == a && idOrRef != null && (o.Id == idOrRef || string.Equals(o.Ref, idOrRef, StringComparison.OrdinalIgnoreCase)))
			?? throw NotFound("Order");
	}
}
