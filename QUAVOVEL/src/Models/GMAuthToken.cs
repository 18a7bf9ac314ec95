/*
 * Plain data holder for an authorization token, its expiry, validation flag, error text and
 * channel name.
 */
using System;

namespace QUAVOVEL.Models
{
	public class GMAuthToken
	{
		public string Token {
			get;
			set;
		}

		/// <summary>
		/// GMUser treats the token as expired once this is at or before DateTime.Now.
		/// </summary>
		public DateTime ExpirationDate {
			get;
			set;
		}

		public bool IsValidated {
			get;
			set;
		}

		public string Error {
			get;
			set;
		}

		public string ParseChannelName {
			get;
			set;
		} 
	}
}
