using System;
using System.Collections.Generic;
using System.Linq;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Encapsulates a country identifiable by its ISO code (e.g. US, DE, etc)
	/// </summary>
	public class GMCountry : GMBaseModel
	{
		/// <summary>
		/// The name of the flag image file for unknown countries
		/// </summary>
		public const string UnknownCountryFileName = "unknown";

		/// <summary>
		/// Shared instance with an empty ISO code, so it has no phone code and uses the flag looked
		/// up for an empty code.
		/// </summary>
		private readonly static GMCountry emptyCountry = new GMCountry (String.Empty);

		public static GMCountry Empty
		{
			get
			{
				return emptyCountry;
			}
		}

		/// <summary>
		/// Flag URL
		/// </summary>
		public string FlagSource
		{ get; private set; }

		/// <summary>
		/// Gets the country phone code (without leading plus/+)
		/// </summary>
		/// <value>The phone code.</value>
		public string PhoneCode
		{ get; private set; }

		/// <summary>
		/// ISO 3166-1, Alpha-2 country code (e.g. DE, US, FR, etc).
		/// </summary>
		/// <value>The ISO code.</value>
		public string ISOCode
		{ get; private set; }

		/// <summary>
		/// Gets the name of the country (e.g. Deutschland, United States, France)
		/// </summary>
		/// <value>The name of the country.</value>
		public string CountryName
		{ get; private set; }

		public IEnumerable<string> ValidFormats { get; private set; }

		public void SetValidFormats ()
		{
			if (ValidFormats == null) {
				// Each format is anchored with ^ and $, so a number must match the whole pattern,
				// not only part of it.
				ValidFormats = GMPhoneHelper.GetValidNumberFormatsForCountryCode (ISOCode)
					.Select (f => String.Format ("^{0}$", f))
					.ToArray ();
			}
		}

		public string Description
		{
			get
			{
				if (String.IsNullOrEmpty (PhoneCode)) {
					return CountryName;
				}

				return string.Format ("{0} (+{1})", CountryName, PhoneCode);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMCountry"/> class
		/// from the known ISO code.
		/// </summary>
		/// <param name="isoCode">ISO code.</param>
		public GMCountry (string isoCode)
		{
			// isoCode must not be null, because ToUpper is called before the emptiness check.
			ISOCode = isoCode.ToUpper ();
			if (!String.IsNullOrEmpty (isoCode)) {	
				FlagSource = PlatformHelper.GetFlagFileNameForCountry (ISOCode.ToLower ());
				PhoneCode = GMPhoneHelper.GetCountryPrefixForCountryCode (ISOCode);
				SetValidFormats ();
			} else {
				FlagSource = PlatformHelper.GetFlagFileNameForCountry (String.Empty);
				PhoneCode = String.Empty;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMCountry"/> class.
		/// </summary>
		/// <param name="isoCode">Iso code.</param>
		/// <param name="countryName">Country name.</param>
		public GMCountry (string isoCode, string countryName)
		{
			ISOCode = isoCode.ToUpper ();

			FlagSource = PlatformHelper.GetFlagFileNameForCountry (ISOCode.ToLower ());

			CountryName = countryName;

			PhoneCode = GMPhoneHelper.GetCountryPrefixForCountryCode (ISOCode);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QUAVOVEL.Models.GMCountry"/> class from a
		/// dictionary, presumably created from a JSON object (from the API).
		/// </summary>
		/// <param name="jsonDict">Json dictionary.</param>
		public GMCountry (Dictionary<string, string> jsonDict)
		{
			CountryName = jsonDict ["cn"];
			// Unlike the other constructors and the PhoneCode summary, this one stores the code
			// with a leading "+", so Description shows it as "++".
			PhoneCode = "+" + jsonDict ["dc"];
			ISOCode = jsonDict ["i2"].ToUpper ();
			FlagSource = PlatformHelper.GetFlagFileNameForCountry (ISOCode.ToLower ());
		}

		/// <summary>
		/// Auto detects the current (or offline previously detected) country and passes
		/// the model to the callback if provided.
		/// </summary>
		public static async void AutoDetectCountry (Action<GMCountry> callback)
		{
			// Start with no country
			GMCountry country = null;

			// Get current country
			string countryCode = String.Empty;
			try {
				countryCode = await PlatformHelper.DetectCountry (true);
			} catch (Exception e) {
				GMLog.Log ("Unable to detect country: {0}", e);
				InsightsHelper.ReportException (e, true);
			}

			// Check if country is empty or we don't have a flag for it
			if (String.IsNullOrEmpty(countryCode) || 
				!PlatformHelper.HasFlagForCountry (countryCode)) {

				// Set No Country
				country = new GMCountry ("NO");
			} else {
				country = new GMCountry (countryCode);
			}

			GMLog.Log ("Detected country: {0}", country.ISOCode);

			// Hand back the callback
			if (callback != null) {
				callback (country);
			}
		}

		public override void NotifyChangesManual ()
		{
			base.NotifyChangesManual ();
			NotifyPropertyChanged ("PhoneCode");
			NotifyPropertyChanged ("FlagSource");
		}
	}
}
