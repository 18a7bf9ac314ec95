// Stand-in for the Parse .NET SDK push service (Parse): client set-up, the installation's channels and received pushes.
// A push (the Launcher's "push <json>", through Host.Screen.PushReceived) reaches the app once the client is initialized.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseClient
	{
		internal static string ApplicationId;

		/// <summary>
		/// The key is ignored; the push handler is added on the first call only, while
		/// ApplicationId is still null.
		/// </summary>
		public static void Initialize(string applicationId, string dotnetKey)
		{
			if (ApplicationId == null)
				Host.Screen.PushReceived += json => ParsePush.Deliver(json);
			ApplicationId = applicationId;
		}
	}

	public class ParseInstallation
	{
		static readonly ParseInstallation current = new ParseInstallation();

		ParseInstallation()
		{
		}

		public static ParseInstallation CurrentInstallation
		{
			get { return current; }
		}

		public IList<string> Channels { get; set; }

		/// <summary>
		/// Nothing is sent to a server, so Channels do not limit which pushes arrive here.
		/// </summary>
		public Task SaveAsync()
		{
			if (ParseClient.ApplicationId == null)
				throw new InvalidOperationException("You must call ParseClient.Initialize before using the Parse library.");
			return Task.CompletedTask;
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs
	{
		internal ParsePushNotificationEventArgs(string json)
		{
			StringPayload = json;
			using (var doc = JsonDocument.Parse(json))
				Payload = (IDictionary<string, object>)Convert(doc.RootElement);
		}

		public IDictionary<string, object> Payload { get; }

		public string StringPayload { get; }

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return e.GetBoolean();
				default:
					return null;
			}
		}
	}

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		internal static void Deliver(string json)
		{
			ParsePushNotificationReceived?.Invoke(null, new ParsePushNotificationEventArgs(json));
		}
	}
}
