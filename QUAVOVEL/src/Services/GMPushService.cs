/*
 * Sends a message to the "Push" service as a single GET request; a null message sends the request
 * with no parameters at all.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;
using Newtonsoft.Json;
using QUAVOVEL.Models;
using System.Collections.Generic;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Services
{
	public class GMPushService : GMBaseService
	{
		public GMPushService() : base("Push")
		{
		}

		public async Task SendMessage(string message)
		{
			Dictionary<string, object> parameters = null;
			if (message != null)
			{
				parameters = new Dictionary<string, object>{
					{"altMessage", message}
				};
			}
			await Get<string>(parameters);
		}
	}
}
