/*
 * Turns a two-letter country code into a dialling prefix and into a pair of mobile-number regex
 * strings, and uses a country's PhoneCode to strip a leading prefix from a typed number before
 * asking GMInputValidator.IsPhoneValid whether the rest is valid. IsPhoneNumberFromCountry and
 * PhoneNumberWithoutPrefix run the same strip-then-validate steps and differ only in what they
 * return: a yes or no, or the trimmed or original text. The two lookup methods are separate chains
 * of exact, ordinal string comparisons on the upper-cased code, and each ends in an empty
 * fallback. No fields are kept, so the methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;

using QUAVOVEL.Pages.DataValidators;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Static helpers that map upper-case two-letter country codes to a dialling prefix and to
	/// mobile number patterns, and that strip a country prefix from a number. Both lookup tables
	/// must stay keyed by the same codes, or a country will get a prefix but no patterns, or
	/// patterns but no prefix.
	/// </summary>
	public class GMPhoneHelper
	{
		/// <summary>
		/// Returns true when the number, with this country's prefix stripped if present, passes
		/// GMInputValidator for the country. For example, with prefix "41", both "+41791234567" and
		/// "41791234567" become "791234567" before validation. A null or empty number returns
		/// false. The country must not be null, because its PhoneCode is read without a check.
		/// </summary>
		public static bool IsPhoneNumberFromCountry(string fullNumber, GMCountry country)
		{
			// An empty or null number is rejected here, before any string operation on it runs.
			if (string.IsNullOrEmpty (fullNumber))
			{
				// Returning here also means the country argument is never read, so a null country
				// paired with a null or empty number yields false instead of an exception.
				return false;
			}

			// PhoneCode is used as it is; if it is empty, every number "starts with" it and
			// nothing is removed, except that "+" alone is stripped when the input starts with
			// "+".
			string prefix = country.PhoneCode;

			// The "+" is added to the prefix only when the input itself starts with "+". That way
			// "+41..." and "41..." both lose the country code, while the "+" is never left at the
			// front of the local part.
			if (fullNumber.StartsWith ("+"))
			{
				// Example: PhoneCode "46" and input "+46701234567" give the prefix "+46", while
				// "46701234567" keeps the bare "46"; in both cases the prefix lines up with the
				// start of the input.
				prefix = "+" + prefix;
			}

			// Only one copy of the prefix is removed, and only from the very start. A number with
			// leading spaces, or with a "00" international form, is left as it is before
			// validation.
			if (fullNumber.StartsWith (prefix))
			{
				// Remove(0, prefix.Length) drops exactly the matched characters; for
				// "+41791234567" and "+41" that is three characters, leaving "791234567", nine
				// digits, which fits the "CH" entry of GetValidNumberFormatsForCountryCode.
				fullNumber = fullNumber.Remove (0, prefix.Length);
			}

			// Validation always runs, whether or not a prefix was stripped, so a local number
			// without any prefix can still return true. The third argument is passed as false in
			// both methods of this class.
			if (GMInputValidator.IsPhoneValid (fullNumber, country, false) == GMInputValidator.PhoneValidationResult.Valid)
			{
				// Only PhoneValidationResult.Valid counts as success; any other result of
				// IsPhoneValid makes this method return false.
				return true;
			}

			// The caller gets only a bool, so it cannot tell whether the prefix was missing or the
			// local part was rejected; PhoneNumberWithoutPrefix returns the trimmed text when that
			// difference matters.
			return false;
		}

		/// <summary>
		/// Returns the local part of the number when removing the country prefix leaves a number
		/// that validates for the country. Otherwise it returns the input untouched. Null or empty
		/// input is returned as given, so a null number comes back as null. The country must not be
		/// null.
		/// </summary>
		public static string PhoneNumberWithoutPrefix(string fullNumber, GMCountry country)
		{
			// Empty input is handed back rather than rejected, so this method never turns an empty
			// value into anything else and never calls the validator with it.
			if (string.IsNullOrEmpty (fullNumber))
			{
				// This return comes before the country is read, so a null country with a null or
				// empty number returns without an exception; with any other number the next line
				// dereferences it and throws.
				return fullNumber;
			}

			// The prefix is rebuilt from PhoneCode on every call and nothing is cached, so a
			// change to the country's PhoneCode takes effect on the next call.
			string prefix = country.PhoneCode;

			// This matches the prefix handling in IsPhoneNumberFromCountry so that both methods
			// agree on what counts as the country prefix; a change to one should be made in the
			// other.
			if (fullNumber.StartsWith ("+"))
			{
				// Example: PhoneCode "49" and "+4915112345678" give "+49", so three characters are
				// compared; the same digits without "+" keep "49", so two characters are compared.
				prefix = "+" + prefix;
			}

			// A separate variable keeps the original input available for the fallback return
			// below.
			string trimmedNumber = fullNumber;
			// The prefix match is a plain text comparison with no separator check. With prefix
			// "1", the input "1234" loses its first character even if the "1" belongs to the local
			// number, and validation then decides which form is returned.
			if (fullNumber.StartsWith (prefix))
			{
				// Example: PhoneCode "1" and "+12684641234" give the prefix "+1", two characters
				// are removed, and trimmedNumber becomes "2684641234", the ten-digit form with
				// area code that the "AG" entry of the pattern table describes.
				trimmedNumber = fullNumber.Remove (0, prefix.Length);
			}

			// The trimmed form is returned only when it validates as a local number. Otherwise the
			// caller gets the input unchanged, so a prefix-matching number that fails validation
			// keeps its prefix.
			if (GMInputValidator.IsPhoneValid (trimmedNumber, country, false) == GMInputValidator.PhoneValidationResult.Valid)
			{
				// The returned text has lost only the matched prefix; spaces, dashes or a trunk
				// "0" after it stay as typed, because nothing else is edited.
				return trimmedNumber;
			}

			// This branch also covers input that never matched the prefix, so an unprefixed number
			// that fails validation comes back exactly as given, with any "+" still in place.
			return fullNumber;
		}

		/// <summary>
		/// Maps a two-letter country code, in any letter case, to its dialling prefix without a
		/// "+". Unknown, null or empty codes give an empty string, never null. Several codes share
		/// a prefix, for example "US", "CA" and many others give "1", and "RU" and "KZ" both give
		/// "7". So a prefix cannot be turned back into a single country.
		/// </summary>
		public static string GetCountryPrefixForCountryCode(string isoCode)
		{
			// Returning string.Empty rather than null lets callers concatenate or compare the
			// result without a null check.
			if (string.IsNullOrEmpty (isoCode))
			{
				return string.Empty;
			}

			// ToUpper uses the current culture, so under a culture with different casing rules,
			// such as Turkish, a lower-case code containing "i" may not become the upper-case key,
			// and the lookup falls through to the empty result.
			isoCode = isoCode.ToUpper ();

			// The first match wins and the keys do not repeat, so the order of these branches only
			// affects speed, not the result.
			if (isoCode.Equals ("CH"))
			{
				// Codes are compared with string.Equals, an exact ordinal comparison, and nothing
				// trims the input, so " CH" or "CH " reaches none of these branches and returns
				// the empty string.
				return "41";
			}
			else if (isoCode.Equals ("DE"))
			{
				// The first twelve codes, "CH" to "US", form their own alphabetical group ahead of
				// the main list from "AD" to "ZW"; none of the twelve appears again later, so a
				// new code can go into the main list at its alphabetical place.
				return "49";
			}
			else if (isoCode.Equals ("DK"))
			{
				return "45";
			}
			else if (isoCode.Equals ("ES"))
			{
				return "34";
			}
			else if (isoCode.Equals ("FI"))
			{
				return "358";
			}
			else if (isoCode.Equals ("GB"))
			{
				return "44";
			}
			else if (isoCode.Equals ("NL"))
			{
				return "31";
			}
			else if (isoCode.Equals ("NO"))
			{
				return "47";
			}
			else if (isoCode.Equals ("PL"))
			{
				return "48";
			}
			else if (isoCode.Equals ("PT"))
			{
				return "351";
			}
			else if (isoCode.Equals ("SE"))
			{
				return "46";
			}
			else if (isoCode.Equals ("US"))
			{
				// Every country inside the shared "1" plan gets the same prefix; the entries
				// further down for "AG", "AI", "BB" and the others only differ in their number
				// patterns.
				return "1";
			}
			else if (isoCode.Equals ("AD"))
			{
				// From here the list is alphabetical, and several codes in it return the same
				// prefix as one another, for example "590" for BL, GP and MF, and "599" for BQ and
				// CW.
				return "376";
			}
			else if (isoCode.Equals ("AE"))
			{
				return "971";
			}
			else if (isoCode.Equals ("AF"))
			{
				return "93";
			}
			else if (isoCode.Equals ("AG"))
			{
				return "1";
			}
			else if (isoCode.Equals ("AI"))
			{
				return "1";
			}
			else if (isoCode.Equals ("AL"))
			{
				return "355";
			}
			else if (isoCode.Equals ("AM"))
			{
				return "374";
			}
			else if (isoCode.Equals ("AO"))
			{
				return "244";
			}
			else if (isoCode.Equals ("AR"))
			{
				return "54";
			}
			else if (isoCode.Equals ("AS"))
			{
				return "1";
			}
			else if (isoCode.Equals ("AT"))
			{
				return "43";
			}
			else if (isoCode.Equals ("AU"))
			{
				return "61";
			}
			else if (isoCode.Equals ("AW"))
			{
				return "297";
			}
			else if (isoCode.Equals ("AX"))
			{
				return "358";
			}
			else if (isoCode.Equals ("AZ"))
			{
				return "994";
			}
			else if (isoCode.Equals ("BA"))
			{
				return "387";
			}
			else if (isoCode.Equals ("BB"))
			{
				return "1";
			}
			else if (isoCode.Equals ("BD"))
			{
				return "880";
			}
			else if (isoCode.Equals ("BE"))
			{
				return "32";
			}
			else if (isoCode.Equals ("BF"))
			{
				return "226";
			}
			else if (isoCode.Equals ("BG"))
			{
				return "359";
			}
			else if (isoCode.Equals ("BH"))
			{
				return "973";
			}
			else if (isoCode.Equals ("BI"))
			{
				return "257";
			}
			else if (isoCode.Equals ("BJ"))
			{
				return "229";
			}
			else if (isoCode.Equals ("BL"))
			{
				// BL, GP and MF all give "590" and also carry identical pattern lists, "690"
				// followed by six more digits, so any number valid for one of them is valid for
				// the other two.
				return "590";
			}
			else if (isoCode.Equals ("BM"))
			{
				return "1";
			}
			else if (isoCode.Equals ("BN"))
			{
				return "673";
			}
			else if (isoCode.Equals ("BO"))
			{
				return "591";
			}
			else if (isoCode.Equals ("BQ"))
			{
				// BQ and CW share "599" but their first patterns differ in length: BQ's yields
				// seven digits, CW's yields eight, for example "95123456" through 9, 5, 12 and
				// four more.
				return "599";
			}
			else if (isoCode.Equals ("BR"))
			{
				return "55";
			}
			else if (isoCode.Equals ("BS"))
			{
				return "1";
			}
			else if (isoCode.Equals ("BT"))
			{
				return "975";
			}
			else if (isoCode.Equals ("BW"))
			{
				return "267";
			}
			else if (isoCode.Equals ("BY"))
			{
				return "375";
			}
			else if (isoCode.Equals ("BZ"))
			{
				return "501";
			}
			else if (isoCode.Equals ("CA"))
			{
				// CA returns the same "1" as US, so after stripping only the area code at the
				// start of the local number tells them apart; "4165550123" fits the CA list
				// through 416, but the US list has no 416.
				return "1";
			}
			else if (isoCode.Equals ("CC"))
			{
				return "61";
			}
			else if (isoCode.Equals ("CD"))
			{
				return "243";
			}
			else if (isoCode.Equals ("CF"))
			{
				return "236";
			}
			else if (isoCode.Equals ("CG"))
			{
				return "242";
			}
			else if (isoCode.Equals ("CI"))
			{
				return "225";
			}
			else if (isoCode.Equals ("CK"))
			{
				return "682";
			}
			else if (isoCode.Equals ("CL"))
			{
				return "56";
			}
			else if (isoCode.Equals ("CM"))
			{
				return "237";
			}
			else if (isoCode.Equals ("CN"))
			{
				return "86";
			}
			else if (isoCode.Equals ("CO"))
			{
				return "57";
			}
			else if (isoCode.Equals ("CR"))
			{
				return "506";
			}
			else if (isoCode.Equals ("CU"))
			{
				return "53";
			}
			else if (isoCode.Equals ("CV"))
			{
				return "238";
			}
			else if (isoCode.Equals ("CW"))
			{
				return "599";
			}
			else if (isoCode.Equals ("CX"))
			{
				return "61";
			}
			else if (isoCode.Equals ("CY"))
			{
				return "357";
			}
			else if (isoCode.Equals ("CZ"))
			{
				return "420";
			}
			else if (isoCode.Equals ("DJ"))
			{
				return "253";
			}
			else if (isoCode.Equals ("DM"))
			{
				return "1";
			}
			else if (isoCode.Equals ("DO"))
			{
				return "1";
			}
			else if (isoCode.Equals ("DZ"))
			{
				return "213";
			}
			else if (isoCode.Equals ("EC"))
			{
				return "593";
			}
			else if (isoCode.Equals ("EE"))
			{
				return "372";
			}
			else if (isoCode.Equals ("EG"))
			{
				return "20";
			}
			else if (isoCode.Equals ("EH"))
			{
				// EH and MA both give "212" and have identical pattern lists, so a number accepted
				// for one is accepted for the other.
				return "212";
			}
			else if (isoCode.Equals ("ER"))
			{
				return "291";
			}
			else if (isoCode.Equals ("ET"))
			{
				return "251";
			}
			else if (isoCode.Equals ("FJ"))
			{
				return "679";
			}
			else if (isoCode.Equals ("FK"))
			{
				return "500";
			}
			else if (isoCode.Equals ("FM"))
			{
				return "691";
			}
			else if (isoCode.Equals ("FO"))
			{
				return "298";
			}
			else if (isoCode.Equals ("FR"))
			{
				return "33";
			}
			else if (isoCode.Equals ("GA"))
			{
				return "241";
			}
			else if (isoCode.Equals ("GD"))
			{
				return "1";
			}
			else if (isoCode.Equals ("GE"))
			{
				return "995";
			}
			else if (isoCode.Equals ("GF"))
			{
				return "594";
			}
			else if (isoCode.Equals ("GG"))
			{
				return "44";
			}
			else if (isoCode.Equals ("GH"))
			{
				return "233";
			}
			else if (isoCode.Equals ("GI"))
			{
				return "350";
			}
			else if (isoCode.Equals ("GL"))
			{
				return "299";
			}
			else if (isoCode.Equals ("GM"))
			{
				return "220";
			}
			else if (isoCode.Equals ("GN"))
			{
				return "224";
			}
			else if (isoCode.Equals ("GP"))
			{
				return "590";
			}
			else if (isoCode.Equals ("GQ"))
			{
				return "240";
			}
			else if (isoCode.Equals ("GR"))
			{
				return "30";
			}
			else if (isoCode.Equals ("GT"))
			{
				return "502";
			}
			else if (isoCode.Equals ("GU"))
			{
				return "1";
			}
			else if (isoCode.Equals ("GW"))
			{
				return "245";
			}
			else if (isoCode.Equals ("GY"))
			{
				return "592";
			}
			else if (isoCode.Equals ("HK"))
			{
				return "852";
			}
			else if (isoCode.Equals ("HN"))
			{
				return "504";
			}
			else if (isoCode.Equals ("HR"))
			{
				return "385";
			}
			else if (isoCode.Equals ("HT"))
			{
				return "509";
			}
			else if (isoCode.Equals ("HU"))
			{
				return "36";
			}
			else if (isoCode.Equals ("ID"))
			{
				return "62";
			}
			else if (isoCode.Equals ("IE"))
			{
				return "353";
			}
			else if (isoCode.Equals ("IL"))
			{
				return "972";
			}
			else if (isoCode.Equals ("IM"))
			{
				return "44";
			}
			else if (isoCode.Equals ("IN"))
			{
				return "91";
			}
			else if (isoCode.Equals ("IO"))
			{
				return "246";
			}
			else if (isoCode.Equals ("IQ"))
			{
				return "964";
			}
			else if (isoCode.Equals ("IR"))
			{
				return "98";
			}
			else if (isoCode.Equals ("IS"))
			{
				return "354";
			}
			else if (isoCode.Equals ("IT"))
			{
				return "39";
			}
			else if (isoCode.Equals ("JE"))
			{
				return "44";
			}
			else if (isoCode.Equals ("JM"))
			{
				return "1";
			}
			else if (isoCode.Equals ("JO"))
			{
				return "962";
			}
			else if (isoCode.Equals ("JP"))
			{
				return "81";
			}
			else if (isoCode.Equals ("KE"))
			{
				return "254";
			}
			else if (isoCode.Equals ("KG"))
			{
				return "996";
			}
			else if (isoCode.Equals ("KH"))
			{
				return "855";
			}
			else if (isoCode.Equals ("KI"))
			{
				return "686";
			}
			else if (isoCode.Equals ("KM"))
			{
				return "269";
			}
			else if (isoCode.Equals ("KN"))
			{
				return "1";
			}
			else if (isoCode.Equals ("KP"))
			{
				return "850";
			}
			else if (isoCode.Equals ("KR"))
			{
				return "82";
			}
			else if (isoCode.Equals ("KW"))
			{
				return "965";
			}
			else if (isoCode.Equals ("KY"))
			{
				return "1";
			}
			else if (isoCode.Equals ("KZ"))
			{
				// KZ shares "7" with RU. After stripping, RU local numbers start with 9 and KZ
				// ones with 7 in the pattern table: "+79123456789" leaves "9123456789" and
				// "+77012345678" leaves "7012345678".
				return "7";
			}
			else if (isoCode.Equals ("LA"))
			{
				return "856";
			}
			else if (isoCode.Equals ("LB"))
			{
				return "961";
			}
			else if (isoCode.Equals ("LC"))
			{
				return "1";
			}
			else if (isoCode.Equals ("LI"))
			{
				return "423";
			}
			else if (isoCode.Equals ("LK"))
			{
				return "94";
			}
			else if (isoCode.Equals ("LR"))
			{
				return "231";
			}
			else if (isoCode.Equals ("LS"))
			{
				return "266";
			}
			else if (isoCode.Equals ("LT"))
			{
				return "370";
			}
			else if (isoCode.Equals ("LU"))
			{
				return "352";
			}
			else if (isoCode.Equals ("LV"))
			{
				return "371";
			}
			else if (isoCode.Equals ("LY"))
			{
				return "218";
			}
			else if (isoCode.Equals ("MA"))
			{
				return "212";
			}
			else if (isoCode.Equals ("MC"))
			{
				return "377";
			}
			else if (isoCode.Equals ("MD"))
			{
				return "373";
			}
			else if (isoCode.Equals ("ME"))
			{
				return "382";
			}
			else if (isoCode.Equals ("MF"))
			{
				return "590";
			}
			else if (isoCode.Equals ("MG"))
			{
				return "261";
			}
			else if (isoCode.Equals ("MH"))
			{
				return "692";
			}
			else if (isoCode.Equals ("MK"))
			{
				return "389";
			}
			else if (isoCode.Equals ("ML"))
			{
				return "223";
			}
			else if (isoCode.Equals ("MM"))
			{
				return "95";
			}
			else if (isoCode.Equals ("MN"))
			{
				return "976";
			}
			else if (isoCode.Equals ("MO"))
			{
				return "853";
			}
			else if (isoCode.Equals ("MP"))
			{
				return "1";
			}
			else if (isoCode.Equals ("MQ"))
			{
				return "596";
			}
			else if (isoCode.Equals ("MR"))
			{
				return "222";
			}
			else if (isoCode.Equals ("MS"))
			{
				return "1";
			}
			else if (isoCode.Equals ("MT"))
			{
				return "356";
			}
			else if (isoCode.Equals ("MU"))
			{
				return "230";
			}
			else if (isoCode.Equals ("MV"))
			{
				return "960";
			}
			else if (isoCode.Equals ("MW"))
			{
				return "265";
			}
			else if (isoCode.Equals ("MX"))
			{

				// The MX patterns require a leading 1 before the area code, so "+5215512345678"
				// with prefix "52" must leave "15512345678", eleven digits, to fit.
				return "52";
			}
			else if (isoCode.Equals ("MY"))
			{
				return "60";
			}
			else if (isoCode.Equals ("MZ"))
			{
				return "258";
			}
			else if (isoCode.Equals ("NA"))
			{
				return "264";
			}
			else if (isoCode.Equals ("NC"))
			{
				return "687";
			}
			else if (isoCode.Equals ("NE"))
			{
				return "227";
			}
			else if (isoCode.Equals ("NF"))
			{
				return "672";
			}
			else if (isoCode.Equals ("NG"))
			{
				return "234";
			}
			else if (isoCode.Equals ("NI"))
			{
				return "505";
			}
			else if (isoCode.Equals ("NP"))
			{
				return "977";
			}
			else if (isoCode.Equals ("NR"))
			{
				return "674";
			}
			else if (isoCode.Equals ("NU"))
			{
				return "683";
			}
			else if (isoCode.Equals ("NZ"))
			{
				return "64";
			}
			else if (isoCode.Equals ("OM"))
			{
				return "968";
			}
			else if (isoCode.Equals ("PA"))
			{
				return "507";
			}
			else if (isoCode.Equals ("PE"))
			{
				return "51";
			}
			else if (isoCode.Equals ("PF"))
			{
				return "689";
			}
			else if (isoCode.Equals ("PG"))
			{
				return "675";
			}
			else if (isoCode.Equals ("PH"))
			{
				return "63";
			}
			else if (isoCode.Equals ("PK"))
			{
				return "92";
			}
			else if (isoCode.Equals ("PM"))
			{
				return "508";
			}
			else if (isoCode.Equals ("PR"))
			{
				return "1";
			}
			else if (isoCode.Equals ("PS"))
			{
				return "970";
			}
			else if (isoCode.Equals ("PW"))
			{
				return "680";
			}
			else if (isoCode.Equals ("PY"))
			{
				return "595";
			}
			else if (isoCode.Equals ("QA"))
			{
				return "974";
			}
			else if (isoCode.Equals ("RE"))
			{
				// RE and YT share "262" but have different patterns: RE accepts 692, 693 or 647 as
				// the first three digits and YT only 639, each followed by six digits.
				return "262";
			}
			else if (isoCode.Equals ("RO"))
			{
				return "40";
			}
			else if (isoCode.Equals ("RS"))
			{
				return "381";
			}
			else if (isoCode.Equals ("RU"))
			{
				return "7";
			}
			else if (isoCode.Equals ("RW"))
			{
				return "250";
			}
			else if (isoCode.Equals ("SA"))
			{
				return "966";
			}
			else if (isoCode.Equals ("SB"))
			{
				return "677";
			}
			else if (isoCode.Equals ("SC"))
			{
				return "248";
			}
			else if (isoCode.Equals ("SD"))
			{
				return "249";
			}
			else if (isoCode.Equals ("SG"))
			{
				return "65";
			}
			else if (isoCode.Equals ("SH"))
			{
				return "290";
			}
			else if (isoCode.Equals ("SI"))
			{
				return "386";
			}
			else if (isoCode.Equals ("SJ"))
			{
				return "47";
			}
			else if (isoCode.Equals ("SK"))
			{
				return "421";
			}
			else if (isoCode.Equals ("SL"))
			{
				return "232";
			}
			else if (isoCode.Equals ("SM"))
			{
				return "378";
			}
			else if (isoCode.Equals ("SN"))
			{
				return "221";
			}
			else if (isoCode.Equals ("SO"))
			{
				return "252";
			}
			else if (isoCode.Equals ("SR"))
			{
				return "597";
			}
			else if (isoCode.Equals ("SS"))
			{
				return "211";
			}
			else if (isoCode.Equals ("ST"))
			{
				return "239";
			}
			else if (isoCode.Equals ("SV"))
			{
				return "503";
			}
			else if (isoCode.Equals ("SX"))
			{
				return "1";
			}
			else if (isoCode.Equals ("SY"))
			{
				return "963";
			}
			else if (isoCode.Equals ("SZ"))
			{
				return "268";
			}
			else if (isoCode.Equals ("TC"))
			{
				return "1";
			}
			else if (isoCode.Equals ("TD"))
			{
				return "235";
			}
			else if (isoCode.Equals ("TG"))
			{
				return "228";
			}
			else if (isoCode.Equals ("TH"))
			{
				return "66";
			}
			else if (isoCode.Equals ("TJ"))
			{
				return "992";
			}
			else if (isoCode.Equals ("TK"))
			{
				return "690";
			}
			else if (isoCode.Equals ("TL"))
			{
				return "670";
			}
			else if (isoCode.Equals ("TM"))
			{
				return "993";
			}
			else if (isoCode.Equals ("TN"))
			{
				return "216";
			}
			else if (isoCode.Equals ("TO"))
			{
				return "676";
			}
			else if (isoCode.Equals ("TR"))
			{
				return "90";
			}
			else if (isoCode.Equals ("TT"))
			{
				return "1";
			}
			else if (isoCode.Equals ("TV"))
			{
				return "688";
			}
			else if (isoCode.Equals ("TW"))
			{
				return "886";
			}
			else if (isoCode.Equals ("TZ"))
			{
				return "255";
			}
			else if (isoCode.Equals ("UA"))
			{
				return "380";
			}
			else if (isoCode.Equals ("UG"))
			{
				return "256";
			}
			else if (isoCode.Equals ("UY"))
			{
				return "598";
			}
			else if (isoCode.Equals ("UZ"))
			{
				return "998";
			}
			else if (isoCode.Equals ("VA"))
			{
				return "39";
			}
			else if (isoCode.Equals ("VC"))
			{
				return "1";
			}
			else if (isoCode.Equals ("VE"))
			{
				return "58";
			}
			else if (isoCode.Equals ("VG"))
			{
				return "1";
			}
			else if (isoCode.Equals ("VI"))
			{
				return "1";
			}
			else if (isoCode.Equals ("VN"))
			{
				return "84";
			}
			else if (isoCode.Equals ("VU"))
			{
				return "678";
			}
			else if (isoCode.Equals ("WF"))
			{
				return "681";
			}
			else if (isoCode.Equals ("WS"))
			{
				return "685";
			}
			else if (isoCode.Equals ("YE"))
			{
				return "967";
			}
			else if (isoCode.Equals ("YT"))
			{
				return "262";
			}
			else if (isoCode.Equals ("ZA"))
			{
				return "27";
			}
			else if (isoCode.Equals ("ZM"))
			{
				return "260";
			}
			else if (isoCode.Equals ("ZW"))
			{
				// Both lookup chains list the same codes in the same order, ending with ZW, so a
				// side-by-side comparison of the two methods shows whether an edit kept them
				// aligned.
				return "263";
			}

			// Any code not listed above, including three-letter codes, falls through to the empty
			// result.
			return string.Empty;
		}

		/// <summary>
		/// Returns the patterns used to check a local mobile number, without its country prefix,
		/// for the given two-letter code. Each known code gives two entries: first a pattern for
		/// the allowed leading digits and overall shape, then a pattern that gives only the allowed
		/// digit count. For example, "NL" gives "6[1-58]\d{7}", which matches "612345678", and
		/// "\d{9}", nine digits. A null, empty or unknown code gives an empty list, never null.
		/// </summary>
		public static IEnumerable<string> GetValidNumberFormatsForCountryCode(string isoCode)
		{
			// Every return in this method, the empty one included, builds a new List, so a caller
			// that casts and changes the result cannot affect what later calls return.
			if (string.IsNullOrEmpty (isoCode))
			{
				return new List<string> ();
			}

			// Casing is culture-sensitive here as in the prefix lookup, so a lower-case "i" in a
			// code can fail to match the upper-case keys under some cultures and produce an empty
			// list.
			isoCode = isoCode.ToUpper ();

			// The patterns contain no "^" or "$" anchors, so a caller that needs a whole-number
			// match has to anchor them itself, or else a longer string that contains a match will
			// also pass.
			if (isoCode.Equals ("CH"))
			{
				// The strings are ordinary C# literals, so each "\\d" becomes the regex token \d
				// at run time.
				return new List<string> { "7[5-9]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("DE"))
			{
				// Example: "15112345678" fits through 1, 5, 1 and eight more digits, eleven in
				// all; "1701234567" fits the 17 branch with the optional digit left out, ten in
				// all, matching the ten-to-eleven length pattern.
				return new List<string> { "1(?:5[0-25-9]\\d{8}|6[023]\\d{7,8}|7(?:[0-57-9]\\d?|6\\d)\\d{7})", "\\d{10,11}" };
			}
			else if (isoCode.Equals ("DK"))
			{
				// Every alternative takes two digits and then six more, so all DK numbers that fit
				// are eight digits long, for example "20123456".
				return new List<string> { "(?:[2-7]\\d|8[126-9]|9[1-36-9])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("ES"))
			{
				// Every branch adds up to nine digits: "612345678" is 6, six digits and two more;
				// the 9 branch allows only a few fixed blocks, such as "969060912".
				return new List<string> { "(?:6\\d{6}|7[1-4]\\d{5}|9(?:6906(?:09|10)|7390\\d{2}))\\d{2}", "\\d{9}" };
			}
			else if (isoCode.Equals ("FI"))
			{
				// The first branch gives 4 plus five to ten digits, six to eleven in all, and the
				// second gives 50 plus four to eight, six to ten, so both stay within the length
				// pattern; "501234567" fits the second.
				return new List<string> { "4\\d{5,10}|50\\d{4,8}", "\\d{6,11}" };
			}
			else if (isoCode.Equals ("GB"))
			{
				// Example: "7400123456" fits through 7, then 4, 0, 0, then six digits, ten in all;
				// it does not fit the narrower GG, IM or JE lists, which need fixed blocks such as
				// 7781 or 7524.
				return new List<string> { "7(?:[1-4]\\d\\d|5(?:0[0-8]|[13-9]\\d|2[0-35-9])|7(?:0[1-9]|[1-7]\\d|8[02-9]|9[0-689])|8(?:[014-9]\\d|[23][0-8])|9(?:[04-9]\\d|1[02-9]|2[0-35-9]|3[0-689]))\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("NL"))
			{
				return new List<string> { "6[1-58]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("NO"))
			{
				// Each alternative is two digits followed by six, giving eight; "41234567" fits
				// through 4, 1 and six more.
				return new List<string> { "(?:4[015-8]|5[89]|9\\d)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("PL"))
			{
				// Two leading digits from the listed pairs, then seven, nine in all; "512345678"
				// fits, while "521234567" does not, because 52 is not among the pairs.
				return new List<string> { "(?:5[0137]|6[069]|7[2389]|88)\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("PT"))
			{
				// 9, then a three-digit block starting 1, 2, 3 or 6, or exactly 480, then five
				// digits: "912345678" fits with nine digits.
				return new List<string> { "9(?:[1236]\\d{2}|480)\\d{5}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SE"))
			{
				// 7, then one of 0, 2, 3, 6 or 9, then seven digits: "701234567" fits, "711234567"
				// does not.
				return new List<string> { "7[02369]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("US"))
			{
				// For this plan, the first pattern expects the full ten digits with the area code,
				// while the second allows either seven or ten digits; a seven-digit number
				// therefore passes the length pattern but not the first one.
				return new List<string>() { "(?:2(?:0[1-35-9]|1[02-9]|2[04589]|3[149]|4[08]|5[1-46]|6[0279]|7[026]|8[13])|3(?:0[1-57-9]|1[02-9]|2[0135]|3[014679]|4[67]|5[12]|6[014]|8[56])|4(?:0[124-9]|1[02-579]|2[3-5]|3[0245]|4[0235]|58|69|7[0589]|8[04])|5(?:0[1-57-9]|1[0235-8]|20|3[0149]|4[01]|5[19]|6[1-37]|7[013-5]|8[056])|6(?:0[1-35-9]|1[024-9]|2[03689]|3[016]|4[16]|5[017]|6[0-279]|78|8[12])|7(?:0[1-46-8]|1[02-9]|2[0457]|3[1247]|4[07]|5[47]|6[02359]|7[02-59]|8[156])|8(?:0[1-68]|1[02-8]|28|3[0-25]|4[3578]|5[046-9]|6[02-5]|7[028])|9(?:0[1346-9]|1[02-9]|2[0589]|3[01678]|4[0179]|5[12469]|7[0-3589]|8[0459]))[2-9]\\d{6}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("AD"))
			{
				return new List<string>() { "[346]\\d{5}", "\\d{6}" };
			}
			else if (isoCode.Equals ("AE"))
			{
				// 5, then 0, 2, 5 or 6, then seven more: "501234567" fits with nine digits.
				return new List<string>() { "5[0256]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("AF"))
			{
				// Both branches total nine digits, 7 plus eight, or 7, 2, then 8 or 9 and six
				// more; "728123456" fits only through the second branch, since the first does not
				// allow a 2 after the 7.
				return new List<string>() { "7(?:[014-9]\\d{7}|2[89]\\d{6})", "\\d{9}" };
			}
			else if (isoCode.Equals ("AG"))
			{
				// For countries in the shared "1" plan, the first pattern begins with the area
				// code, for example "268" here. The local part left after the "1" prefix is
				// removed therefore has ten digits, as the second pattern requires.
				return new List<string>() { "268(?:464|7(?:2[0-9]|64|7[0-689]|8[02-68]))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("AI"))
			{
				// The area code 264 is followed by one of the listed three-digit blocks and four
				// digits, ten in all; "2642351234" fits.
				return new List<string>() { "264(?:235|476|5(?:3[6-9]|8[1-4])|7(?:29|72))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("AL"))
			{
				return new List<string>() { "6[6-9]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("AM"))
			{
				return new List<string>() { "(?:4[139]|55|77|9[1-9])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("AO"))
			{
				return new List<string>() { "9[1-49]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("AR"))
			{
				// The branches give different lengths: "675" plus seven is ten digits, while 9,
				// 11, a digit from 2 to 9 and seven more is eleven, as in "91121234567"; the
				// length pattern spans six to eleven.
				return new List<string>() { "675\\d{7}|9(?:11[2-9]\\d{7}|(?:2(?:2[013]|3[067]|49|6[01346]|80|9[147-9])|3(?:36|4[12358]|5[138]|6[24]|7[069]|8[013578]))[2-9]\\d{6}|\\d{4}[2-9]\\d{5})", "\\d{6,11}" };
			}
			else if (isoCode.Equals ("AS"))
			{
				return new List<string>() { "684(?:2(?:5[2468]|72)|7(?:3[13]|70))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("AT"))
			{
				// 6, two digits from the group, then four to ten more gives seven to thirteen
				// digits, the exact span of the length pattern; "6641234567" is one ten-digit
				// case.
				return new List<string>() { "6(?:5[0-3579]|6[013-9]|[7-9]\\d)\\d{4,10}", "\\d{7,13}" };
			}
			else if (isoCode.Equals ("AU"))
			{
				// Both branches come to nine digits: "412345678" runs 4, 12, then six more, and
				// the 14 branch adds 5 and a digit, or 71, then five more.
				return new List<string>() { "14(?:5\\d|71)\\d{5}|4(?:[0-2]\\d|3[0-57-9]|4[47-9]|5[0-25-9]|6[6-9]|7[02-9]|8[147-9]|9[017-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("AW"))
			{
				return new List<string>() { "(?:5(?:6\\d|9[2-478])|6(?:[039]0|22|4[01]|6[0-2])|7[34]\\d|9(?:6[45]|9[4-8]))\\d{4}", "\\d{7}" };
			}
			else if (isoCode.Equals ("AX"))
			{
				// This list is the same as the one for "FI", and both codes share prefix "358" in
				// the prefix table; if one is changed, the other most likely needs the same
				// change.
				return new List<string>() { "4\\d{5,10}|50\\d{4,8}", "\\d{6,11}" };
			}
			else if (isoCode.Equals ("AZ"))
			{
				return new List<string>() { "(?:4[04]|5[015]|60|7[07])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("BA"))
			{
				// The single-digit branch gives 6, one digit and six more, eight in all, and the
				// two-digit branches give nine, so the length pattern allows eight or nine;
				// "61123456" is an eight-digit case.
				return new List<string>() { "6(?:03|44|71|[1-356])\\d{6}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("BB"))
			{
				return new List<string>() { "246(?:2(?:[356]\\d|4[0-57-9]|8[0-79])|45\\d|8(?:[2-5]\\d|83))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("BD"))
			{
				// Local numbers here are ten digits, for example "1712345678" through 1, 7, one
				// more digit and seven after it.
				return new List<string>() { "(?:1[13-9]\\d|(?:3[78]|44)[02-9]|6(?:44|6[02-9]))\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("BE"))
			{
				return new List<string>() { "4(?:6[0135-8]|[79]\\d|8[3-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("BF"))
			{
				return new List<string>() { "6(?:[0-689]\\d|7[0-5])\\d{5}|7\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BG"))
			{
				// The 8 and 9 branches give nine digits and the 4 branch gives eight, both inside
				// the eight-to-nine length pattern; "48123456" fits the shorter form.
				return new List<string>() { "(?:8[7-9]\\d|9(?:8\\d|99))\\d{6}|4(?:3[0789]|8\\d)\\d{5}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("BH"))
			{
				return new List<string>() { "(?:3(?:[1-4679]\\d|5[013569]|8[0-47-9])\\d|6(?:3(?:00|33|6[16])|6(?:[69]\\d|3[03-9]|7[0-6])))\\d{4}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BI"))
			{
				return new List<string>() { "(?:29|6[189]|7[124-9])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BJ"))
			{
				return new List<string>() { "(?:6[146-8]|9[03-9])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BL"))
			{
				return new List<string>() { "690(?:0[0-7]|[1-9]\\d)\\d{4}", "\\d{9}" };
			}
			else if (isoCode.Equals ("BM"))
			{
				return new List<string>() { "441(?:[37]\\d|5[0-39])\\d{5}", "\\d{10}" };
			}
			else if (isoCode.Equals ("BN"))
			{
				return new List<string>() { "22[89]\\d{4}|[78]\\d{6}", "\\d{7}" };
			}
			else if (isoCode.Equals ("BO"))
			{
				return new List<string>() { "[67]\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BQ"))
			{
				return new List<string>() { "(?:318[14-68]|416[15-9]|7(?:0[01]|7[07]|[89]\\d)\\d)\\d{3}", "\\d{7}" };
			}
			else if (isoCode.Equals ("BR"))
			{
				// The first branch reads two area digits, then 7, or 9 plus a digit, then seven
				// more: "11912345678" is eleven digits and "1171234567" ten, both inside the
				// length pattern.
				return new List<string>() { "1[1-9](?:7|9\\d)\\d{7}|(?:2[12478]|3[1-578]|7[13-579]|[89][1-9])9?[6-9]\\d{7}|(?:[46][1-9]|5[1-5])[6-9]\\d{7}", "\\d{10,11}" };
			}
			else if (isoCode.Equals ("BS"))
			{
				return new List<string>() { "242(?:3(?:5[79]|[79]5)|4(?:[2-4][1-9]|5[1-8]|6[2-8]|7\\d|81)|5(?:2[45]|3[35]|44|5[1-9]|65|77)|6[34]6|727)\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("BT"))
			{
				return new List<string>() { "(?:1[67]|77)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BW"))
			{
				return new List<string>() { "7(?:[1-6]\\d|7[014-8])\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("BY"))
			{
				return new List<string>() { "(?:2(?:5[5679]|9[1-9])|33\\d|44\\d)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("BZ"))
			{
				return new List<string>() { "6[0-367]\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("CA"))
			{
				return new List<string>() { "(?:2(?:04|[23]6|[48]9|50)|3(?:06|43|65)|4(?:03|1[68]|3[178]|50)|5(?:06|1[49]|48|79|8[17])|6(?:0[04]|13|22|39|47)|7(?:0[59]|78|8[02])|8(?:[06]7|19|25|73)|90[25])[2-9]\\d{6}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("CC"))
			{
				// This list is the same as the one for "AU" and "CX", and all three codes share
				// prefix "61" in the prefix table.
				return new List<string>() { "14(?:5\\d|71)\\d{5}|4(?:[0-2]\\d|3[0-57-9]|4[47-9]|5[0-25-9]|6[6-9]|7[02-9]|8[147-9]|9[017-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("CD"))
			{
				// 8 followed by three digits or by a single 8 gives nine or seven digits, and 97
				// to 99 gives nine, so the length pattern runs from seven to nine; "8812345" is a
				// seven-digit case.
				return new List<string>() { "8(?:[0-2459]\\d{2}|8)\\d{5}|9[7-9]\\d{7}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("CF"))
			{
				return new List<string>() { "7[0257]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("CG"))
			{
				// This pattern requires a leading "0" inside the local number, so a number typed
				// without that "0" will not match.
				return new List<string>() { "0[14-6]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("CI"))
			{
				return new List<string>() { "(?:0[1-9]|4\\d|5[4-9]|6[015-79]|7[578]|87)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("CK"))
			{
				return new List<string>() { "[5-8]\\d{4}", "\\d{5}" };
			}
			else if (isoCode.Equals ("CL"))
			{
				return new List<string>() { "9[4-9]\\d{7}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("CM"))
			{
				return new List<string>() { "6[5-9]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("CN"))
			{
				// Eleven digits starting 13x, 18x, 145, 147, 15x or 17x, for example
				// "13812345678".
				return new List<string>() { "1(?:[38]\\d|4[57]|5[0-35-9]|7[06-8])\\d{8}", "\\d{11}" };
			}
			else if (isoCode.Equals ("CO"))
			{
				return new List<string>() { "3(?:0[0-5]|1\\d|2[0-2]|5[01])\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("CR"))
			{
				return new List<string>() { "5(?:0[01]|7[0-3])\\d{5}|(?:[67][0-3]|8[3-9])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("CU"))
			{
				return new List<string>() { "5\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("CV"))
			{
				return new List<string>() { "(?:9\\d|59)\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("CW"))
			{
				return new List<string>() { "9(?:5(?:[12467]\\d|3[01])|6(?:[15-9]\\d|3[01]))\\d{4}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("CX"))
			{
				return new List<string>() { "14(?:5\\d|71)\\d{5}|4(?:[0-2]\\d|3[0-57-9]|4[47-9]|5[0-25-9]|6[6-9]|7[02-9]|8[147-9]|9[017-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("CY"))
			{
				return new List<string>() { "9[4-79]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("CZ"))
			{
				// Each branch is a three-digit block followed by six digits, nine in all, for
				// example "601123456".
				return new List<string>() { "(?:60[1-8]|7(?:0[2-5]|[2379]\\d))\\d{6}", "\\d{9,12}" };
			}
			else if (isoCode.Equals ("DJ"))
			{
				return new List<string>() { "77[6-8]\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("DM"))
			{
				return new List<string>() { "767(?:2(?:[234689]5|7[5-7])|31[5-7]|61[2-7])\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("DO"))
			{
				// The first pattern needs the ten-digit form 809, 829 or 849, a digit from 2 to 9
				// and six more, as in "8095551234".
				return new List<string>() { "8[024]9[2-9]\\d{6}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("DZ"))
			{
				return new List<string>() { "(?:5[4-6]|7[7-9])\\d{7}|6(?:[569]\\d|7[0-6])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("EC"))
			{
				return new List<string>() { "9(?:39|[45][89]|[67][7-9]|[89]\\d)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("EE"))
			{
				// The first alternative yields eight digits, such as "51234567", and the second
				// yields seven, 5, three digits and three more, so both lengths of the length
				// pattern occur.
				return new List<string>() { "(?:5\\d|8[1-5])\\d{6}|5(?:[02]\\d{2}|1(?:[0-8]\\d|95)|5[0-478]\\d|64[0-4]|65[1-589])\\d{3}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("EG"))
			{
				return new List<string>() { "1(?:0[0-269]|1[0-245]|2[0-278])\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("EH"))
			{
				return new List<string>() { "6(?:0[0-8]|[12-79]\\d|8[017])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("ER"))
			{
				return new List<string>() { "17[1-3]\\d{4}|7\\d{6}", "\\d{7}" };
			}
			else if (isoCode.Equals ("ET"))
			{
				return new List<string>() { "9(?:[1-4]\\d|5[89]|66)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("FJ"))
			{
				return new List<string>() { "(?:7[0-8]|8[034679]|9\\d)\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("FK"))
			{
				return new List<string>() { "[56]\\d{4}", "\\d{5}" };
			}
			else if (isoCode.Equals ("FM"))
			{
				return new List<string>() { "3[2357]0[1-9]\\d{3}|9[2-7]\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("FO"))
			{
				return new List<string>() { "(?:2[1-9]|5\\d|7[1-79])\\d{4}", "\\d{6}" };
			}
			else if (isoCode.Equals ("FR"))
			{
				return new List<string>() { "6\\d{8}|7(?:00\\d{6}|[3-9]\\d{7})", "\\d{9}" };
			}
			else if (isoCode.Equals ("GA"))
			{
				// The leading "0" is optional here, which is why the length pattern accepts both
				// seven and eight digits.
				return new List<string>() { "0?[2-7]\\d{6}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("GD"))
			{
				return new List<string>() { "473(?:4(?:0[2-79]|1[04-9]|20|58)|5(?:2[01]|3[3-8])|901)\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("GE"))
			{
				return new List<string>() { "5(?:14|5[01578]|68|7[0147-9]|9[0-35-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GF"))
			{
				return new List<string>() { "694(?:[04][0-7]|1[0-5]|3[018]|[29]\\d)\\d{4}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GG"))
			{
				// The codes "GG", "IM" and "JE" share prefix "44" with "GB", but each has a
				// narrower list. A number can be valid for "GB" and still fail for one of these
				// three.
				return new List<string>() { "7(?:781|839|911)\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("GH"))
			{
				return new List<string>() { "(?:2[034678]\\d|5(?:[047]\\d|5[3-6]|6[01]))\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GI"))
			{
				return new List<string>() { "(?:5[46-8]|62)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("GL"))
			{
				return new List<string>() { "[245][2-9]\\d{4}", "\\d{6}" };
			}
			else if (isoCode.Equals ("GM"))
			{
				return new List<string>() { "[23679]\\d{6}", "\\d{7}" };
			}
			else if (isoCode.Equals ("GN"))
			{
				return new List<string>() { "6[02356]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GP"))
			{
				return new List<string>() { "690(?:0[0-7]|[1-9]\\d)\\d{4}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GQ"))
			{
				return new List<string>() { "(?:222|551)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("GR"))
			{
				// 69 and eight more digits, ten in all, for example "6912345678".
				return new List<string>() { "69\\d{8}", "\\d{10}" };
			}
			else if (isoCode.Equals ("GT"))
			{
				return new List<string>() { "[345]\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("GU"))
			{
				// This entry and those for US, CA, DO, MP, PR and VI are the "1" plan codes whose
				// length pattern allows seven or ten digits; the other "1" plan codes here require
				// exactly ten.
				return new List<string>() { "671(?:3(?:00|3[39]|4[349]|55|6[26])|4(?:56|7[1-9]|8[236-9])|5(?:55|6[2-5]|88)|6(?:3[2-578]|4[24-9]|5[34]|78|8[5-9])|7(?:[079]7|2[0167]|3[45]|8[789])|8(?:[2-5789]8|6[48])|9(?:2[29]|6[79]|7[179]|8[789]|9[78]))\\d{4}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("GW"))
			{
				return new List<string>() { "9(?:55\\d|6(?:6\\d|9[012])|77\\d)\\d{5}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("GY"))
			{
				return new List<string>() { "6\\d{6}", "\\d{7}" };
			}
			else if (isoCode.Equals ("HK"))
			{
				return new List<string>() { "(?:5[1-79]\\d|6\\d{2}|8[4-79]\\d|9(?:0[1-9]|[1-8]\\d))\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("HN"))
			{
				return new List<string>() { "[37-9]\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("HR"))
			{
				// 9 plus a digit and six to ten more gives eight to twelve digits, and 901 plus
				// six to nine gives nine to twelve, so the length pattern of eight to twelve
				// covers both.
				return new List<string>() { "9(?:[1-9]\\d{6,10}|01\\d{6,9})", "\\d{8,12}" };
			}
			else if (isoCode.Equals ("HT"))
			{
				return new List<string>() { "(?:3[1-9]\\d|4\\d{2}|9(?:8[0-35]|9[5-9]))\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("HU"))
			{
				return new List<string>() { "(?:[257]0|3[01])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("ID"))
			{
				// The long first alternative ends in five or six digits after a listed area block,
				// while the second, 8, one digit and seven to ten more, gives nine to twelve
				// digits, for example "81234567890".
				return new List<string>() { "(?:2(?:1(?:3[145]|4[01]|5[1-469]|60|8[0359]|9\\d)|2(?:88|9[1256])|3[1-4]9|4(?:36|91)|5(?:1[349]|[2-4]9)|6[0-7]9|7(?:[1-36]9|4[39])|8[1-5]9|9[1-48]9)|3(?:19[1-3]|2[12]9|3[13]9|4(?:1[69]|39)|5[14]9|6(?:1[69]|2[89])|709)|4[13]19|5(?:1(?:19|8[39])|4[129]9|6[12]9)|6(?:19[12]|2(?:[23]9|77))|7(?:1[13]9|2[15]9|419|5(?:1[89]|29)|6[15]9|7[178]9))\\d{5,6}|8[1-35-9]\\d{7,10}", "\\d{9,12}" };
			}
			else if (isoCode.Equals ("IE"))
			{
				return new List<string>() { "8(?:22\\d{6}|[35-9]\\d{7})", "\\d{9}" };
			}
			else if (isoCode.Equals ("IL"))
			{
				return new List<string>() { "5(?:[02-47-9]\\d{2}|5(?:01|2[23]|3[2-4]|4[45]|5[5689]|6[67]|7[0178]|[89][6-9])|6[2-9]\\d)\\d{5}", "\\d{9}" };
			}
			else if (isoCode.Equals ("IM"))
			{
				// 7, then 5, 6 or 9, then 24 and six digits, so only ten-digit numbers beginning
				// 7524, 7624 or 7924 fit.
				return new List<string>() { "7[569]24\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("IN"))
			{
				// Every branch produces four leading digits before the final six, ten in all;
				// "9812345678" fits through the plain 9 branch, which takes any three digits after
				// the 9.
				return new List<string>() { "(?:7(?:0\\d{2}|2(?:[0235679]\\d|[14][017-9]|8[0-59]|9[389])|3(?:[058]\\d|1[09]|7[3679]|9[689])|4(?:0[1-9]|1[015-9]|[29][89]|39|8[389])|5(?:[034678]\\d|2[03-9]|5[017-9]|9[7-9])|6(?:0[0-47]|1[0-257-9]|2[0-4]|3[19]|5[4589]|[6-9]\\d)|7(?:0[2-9]|[1-79]\\d|8[1-9])|8[0-79]\\d)|8(?:0(?:[01589]\\d|6[67])|1(?:[02-57-9]\\d|1[0135-9])|2(?:[236-9]\\d|5[1-9])|3(?:[0357-9]\\d|4[1-9])|[45]\\d{2}|6[02457-9]\\d|7(?:07|[1-69]\\d)|8(?:[0-26-9]\\d|44|5[2-9])|9(?:[035-9]\\d|2[2-9]|4[0-8]))|9\\d{3})\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("IO"))
			{
				return new List<string>() { "38\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("IQ"))
			{
				return new List<string>() { "7[3-9]\\d{8}", "\\d{10}" };
			}
			else if (isoCode.Equals ("IR"))
			{
				return new List<string>() { "9(?:0[1-3]|[13]\\d|2[0-2]|90)\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("IS"))
			{
				// 38, then 5, 8 or 9, then six digits is nine long, while the other branches are
				// three digits plus four, seven long; the length pattern spans seven to nine.
				return new List<string>() { "38[589]\\d{6}|(?:6(?:1[1-8]|2[056]|3[089]|4[0167]|5[0159]|[67][0-69]|9\\d)|7(?:5[057]|6[0-2]|[78]\\d)|8(?:2[0-59]|3[0-4]|[469]\\d|5[1-9]))\\d{4}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("IT"))
			{
				// 3 plus nine digits is ten long, 36 plus seven or eight is nine or ten, and 33
				// plus seven to nine is nine to eleven, giving the nine-to-eleven span;
				// "3123456789" is a ten-digit case.
				return new List<string>() { "3(?:[12457-9]\\d{8}|6\\d{7,8}|3\\d{7,9})", "\\d{9,11}" };
			}
			else if (isoCode.Equals ("JE"))
			{
				return new List<string>() { "7(?:509|7(?:00|97)|829|937)\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("JM"))
			{
				return new List<string>() { "876(?:2[16-9]\\d|[348]\\d{2}|5(?:0[3-9]|27|6[0-24-9]|[3-578]\\d)|7(?:0[07]|7\\d|8[1-47-9]|9[0-36-9])|9(?:[01]9|9[0579]))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("JO"))
			{
				return new List<string>() { "7(?:55|7[025-9]|8[015-9]|9[0-25-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("JP"))
			{
				// 7, 8 or 9, then 0, then a digit from 1 to 9, then seven more: "9012345678" fits,
				// while "9001234567" does not.
				return new List<string>() { "[7-9]0[1-9]\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("KE"))
			{
				return new List<string>() { "7(?:[0-36]\\d|5[0-6]|7[0-5]|8[0-25-9]|9[0-4])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("KG"))
			{
				return new List<string>() { "(?:20[0-35]|5[124-7]\\d|7[07]\\d)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("KH"))
			{
				return new List<string>() { "(?:1(?:[013-9]|2\\d?)|3[18]\\d|6[016-9]|7(?:[07-9]|[16]\\d)|8(?:[013-79]|8\\d)|9(?:6\\d|7\\d?|[0-589]))\\d{6}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("KI"))
			{
				return new List<string>() { "7\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("KM"))
			{
				return new List<string>() { "3[234]\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("KN"))
			{
				return new List<string>() { "869(?:5(?:5[6-8]|6[5-7])|66\\d|76[02-6])\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("KP"))
			{
				return new List<string>() { "19[123]\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("KR"))
			{
				// 1, then a digit from 0 to 2 or 6 to 9, then seven or eight digits, nine or ten
				// in all; "1012345678" is the ten-digit case.
				return new List<string>() { "1[0-26-9]\\d{7,8}", "\\d{9,10}" };
			}
			else if (isoCode.Equals ("KW"))
			{
				return new List<string>() { "(?:5(?:[05]\\d{2}|1[0-7]\\d|2(?:22|55))|6(?:0[034679]\\d|5[015-9]\\d|6\\d{2}|7[067]\\d|9[0369]\\d)|9(?:0[09]\\d|22\\d|4[01479]\\d|55\\d|6[0679]\\d|[79]\\d{2}|8[057-9]\\d))\\d{4}", "\\d{8}" };
			}
			else if (isoCode.Equals ("KY"))
			{
				return new List<string>() { "345(?:32[1-9]|5(?:1[67]|2[5-7]|4[6-8]|76)|9(?:1[67]|2[2-9]|3[689]))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("KZ"))
			{
				// Every branch is three leading digits followed by seven, ten in all.
				return new List<string>() { "7(?:0[012578]|47|6[02-4]|7[15-8]|85)\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("LA"))
			{
				// 20, then one of the listed two-digit blocks, then six digits: ten in all, as in
				// "2022123456".
				return new List<string>() { "20(?:2[2389]|5[4-689]|7[6-8]|9[15-9])\\d{6}", "\\d{10}" };
			}
			else if (isoCode.Equals ("LB"))
			{
				return new List<string>() { "(?:3\\d|7(?:[01]\\d|6[013-9]|8[89]|9[1-3])|81\\d)\\d{5}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("LC"))
			{
				return new List<string>() { "758(?:28[4-7]|384|4(?:6[01]|8[4-9])|5(?:1[89]|20|84)|7(?:1[2-9]|2[0-8]))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("LI"))
			{
				return new List<string>() { "6(?:51[01]|6(?:0[0-6]|2[016-9]|39))\\d{5}|7(?:[37-9]\\d|42|56)\\d{4}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("LK"))
			{
				return new List<string>() { "7[0125-8]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("LR"))
			{
				return new List<string>() { "(?:330\\d|4[67]|5\\d|77\\d{2}|88\\d{2}|994\\d)\\d{5}|(?:20\\d{3}|33(?:0\\d{2}|2(?:02|5\\d))|555\\d{2}|77[0567]\\d{2}|88[068]\\d{2}|994\\d{2})\\d{4}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("LS"))
			{
				return new List<string>() { "[56]\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("LT"))
			{
				return new List<string>() { "6\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("LU"))
			{
				return new List<string>() { "6[2679][18]\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("LV"))
			{
				return new List<string>() { "2\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("LY"))
			{
				return new List<string>() { "9[1-6]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MA"))
			{
				return new List<string>() { "6(?:0[0-8]|[12-79]\\d|8[017])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MC"))
			{
				// 6 and eight digits is nine long, while 44x or 45x and five more is eight long,
				// matching the eight-to-nine length pattern; "612345678" fits the longer form.
				return new List<string>() { "6\\d{8}|4(?:4\\d|5[1-9])\\d{5}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("MD"))
			{
				return new List<string>() { "(?:562\\d|6(?:[089]\\d{2}|[12][01]\\d|7(?:[1-6]\\d|7[0-4]))|7(?:6[07]|7[457-9]|[89]\\d)\\d)\\d{4}", "\\d{8}" };
			}
			else if (isoCode.Equals ("ME"))
			{
				return new List<string>() { "6(?:00\\d|32\\d|[89]\\d{2}|61\\d|7(?:[0-8]\\d|9(?:[3-9]|[0-2]\\d)))\\d{4}", "\\d{8,9}" };
			}
			else if (isoCode.Equals ("MF"))
			{
				return new List<string>() { "690(?:0[0-7]|[1-9]\\d)\\d{4}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MG"))
			{
				return new List<string>() { "3[2-49]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MH"))
			{
				return new List<string>() { "(?:235|329|45[56]|545)\\d{4}", "\\d{7}" };

			}
			else if (isoCode.Equals ("MK"))
			{
				return new List<string>() { "7(?:[0-25-8]\\d{2}|32\\d|421)\\d{4}", "\\d{8}" };

			}
			else if (isoCode.Equals ("ML"))
			{
				return new List<string>() { "[67]\\d{7}|9[0-25-9]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MM"))
			{
				return new List<string>() { "17[01]\\d{4}|9(?:2(?:[0-4]|5\\d{2}|6[0-5]\\d)|3[0-36]\\d|4(?:0[0-4]\\d|[1379]\\d|2\\d{2}|4[0-589]\\d|5\\d{2}|88)|5[0-6]|61?\\d|7(?:3\\d|[789]\\d{2})|8\\d|9(?:1\\d|[67]\\d{2}|[089]))\\d{5}", "\\d{7,10}" };
			}
			else if (isoCode.Equals ("MN"))
			{
				return new List<string>() { "(?:8(?:[05689]\\d|3[01])|9[013-9]\\d)\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MO"))
			{
				return new List<string>() { "6(?:[2356]\\d|8[18])\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MP"))
			{
				return new List<string>() { "670(?:2(?:3[3-7]|56|8[5-8])|32[1238]|4(?:33|8[348])|5(?:32|55|88)|6(?:64|70|82)|78[589]|8[3-9]8|989)\\d{4}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("MQ"))
			{
				return new List<string>() { "696(?:[0-479]\\d|5[01]|8[0-689])\\d{4}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MR"))
			{
				return new List<string>() { "[234][0-46-9]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MS"))
			{
				// Area code 664, a fixed 49, a digit from 2 to 6 and four more: "6644921234" is
				// ten digits.
				return new List<string>() { "66449[2-6]\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("MT"))
			{
				return new List<string>() { "(?:7(?:210|[79]\\d{2})|9(?:2(?:1[01]|31)|696|8(?:1[1-3]|89|97)|9\\d{2}))\\d{4}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MU"))
			{
				return new List<string>() { "5(?:2[59]\\d|4(?:2[1-389]|4\\d|7[1-9]|9\\d)|7\\d{2}|8(?:[0-2568]\\d|7[15-8])|9[0-8]\\d)\\d{4}", "\\d{8}" };
			}
			else if (isoCode.Equals ("MV"))
			{
				return new List<string>() { "(?:46[46]|7[3-9]\\d|9[15-9]\\d)\\d{4}", "\\d{7}" };
			}
			else if (isoCode.Equals ("MW"))
			{
				return new List<string>() { "(?:111|77\\d|88\\d|99\\d)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("MX"))
			{
				// The 33, 55 and 81 branch takes two digits and eight more, and the long area list
				// takes three digits and seven more; after the leading 1 both total eleven.
				return new List<string>() { "1(?:(?:33|55|81)\\d{8}|(?:2(?:2[2-9]|3[1-35-8]|4[13-9]|7[1-689]|8[1-578]|9[467])|3(?:1[1-79]|[2458][1-9]|7[1-8]|9[1-5])|4(?:1[1-57-9]|[24-6][1-9]|[37][1-8]|8[1-35-9]|9[2-689])|5(?:88|9[1-79])|6(?:1[2-68]|[2-4][1-9]|5[1-3689]|6[12457-9]|7[1-7]|8[67]|9[4-8])|7(?:[13467][1-9]|2[1-8]|5[13-9]|8[1-69]|9[17])|8(?:2[13-689]|3[1-6]|4[124-6]|6[1246-9]|7[1-378]|9[12479])|9(?:1[346-9]|2[1-4]|3[2-46-8]|5[1348]|[69][1-9]|7[12]|8[1-8]))\\d{7})", "\\d{11}" };
			}
			else if (isoCode.Equals ("MY"))
			{
				// Blocks such as 11, a digit from 1 to 5 and two more give ten digits, and
				// three-digit blocks give nine, so "123456789" fits the shorter form.
				return new List<string>() { "1(?:1[1-5]\\d{2}|[02-4679][2-9]\\d|59\\d{2}|8(?:1[23]|[2-9]\\d))\\d{5}", "\\d{9,10}" };
			}
			else if (isoCode.Equals ("MZ"))
			{
				return new List<string>() { "8[23467]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("NA"))
			{
				return new List<string>() { "(?:60|8[125])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("NC"))
			{
				return new List<string>() { "(?:5[0-4]|[79]\\d|8[0-79])\\d{4}", "\\d{6}" };
			}
			else if (isoCode.Equals ("NE"))
			{
				return new List<string>() { "(?:8[089]|9\\d)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("NF"))
			{
				// 3, then 5 or 8, then four digits: six-digit numbers such as "351234"; the length
				// pattern also lists five.
				return new List<string>() { "3[58]\\d{4}", "\\d{5,6}" };
			}
			else if (isoCode.Equals ("NG"))
			{
				// The first alternative is a four-digit block plus four, eight digits in all, and
				// the second a four-digit block plus six, ten in all, for example "7031234567"
				// through 70, 3, one digit and six more.
				return new List<string>() { "(?:1(?:7[34]\\d|8(?:04|[124579]\\d|8[0-3])|95\\d)|287[0-7]|3(?:18[1-8]|88[0-7]|9(?:8[5-9]|6[1-5]))|4(?:28[0-2]|6(?:7[1-9]|8[02-47])|88[0-2])|5(?:2(?:7[7-9]|8\\d)|38[1-79]|48[0-7]|68[4-7])|6(?:2(?:7[7-9]|8\\d)|4(?:3[7-9]|[68][129]|7[04-69]|9[1-8])|58[0-2]|98[7-9])|7(?:38[0-7]|69[1-8]|78[2-4])|8(?:28[3-9]|38[0-2]|4(?:2[12]|3[147-9]|5[346]|7[4-9]|8[014-689]|90)|58[1-8]|78[2-9]|88[5-7])|98[07]\\d)\\d{4}|(?:70[1-689]\\d|8(?:0(?:1[01]|[2-9]\\d)|1(?:[0-8]\\d|9[01]))|90[23589]\\d)\\d{6}", "\\d{8,10}" };
			}
			else if (isoCode.Equals ("NI"))
			{
				return new List<string>() { "5(?:5[0-7]\\d{5}|[78]\\d{6})|7[5-8]\\d{6}|8\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("NP"))
			{
				return new List<string>() { "9(?:6[013]|7[245]|8[0-24-6])\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("NR"))
			{
				return new List<string>() { "55[5-9]\\d{4}", "\\d{7}" };
			}
			else if (isoCode.Equals ("NU"))
			{
				// Four-digit numbers starting 1, 2 or 5, such as "1234"; TK further down also uses
				// four digits.
				return new List<string>() { "[125]\\d{3}", "\\d{4}" };
			}
			else if (isoCode.Equals ("NZ"))
			{
				// The 20, 22 and 28 branch gives nine or ten digits, the 21 branches eight to ten,
				// and the 27 and 29 branch nine; "211234567" is nine digits through 2, 1, 1 and
				// six more.
				return new List<string>() { "2(?:[028]\\d{7,8}|1(?:[03]\\d{5,7}|[12457]\\d{5,6}|[689]\\d{5})|[79]\\d{7})", "\\d{8,10}" };
			}
			else if (isoCode.Equals ("OM"))
			{
				return new List<string>() { "9(?:0[1-9]|[1-9]\\d)\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("PA"))
			{
				// The first alternative gives seven digits, such as "1611234", and the second
				// gives eight, 6, two digits and five more.
				return new List<string>() { "(?:1[16]1|21[89]|8(?:1[01]|7[23]))\\d{4}|6(?:[024-9]\\d|1[0-5]|3[0-24-9])\\d{5}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("PE"))
			{
				return new List<string>() { "9\\d{8}", "\\d{9}" };
			}
			else if (isoCode.Equals ("PF"))
			{
				return new List<string>() { "8[79]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("PG"))
			{
				// 20150 plus three is eight digits, 68 plus two and three more is seven, and 7
				// with two digits, two more and three is eight.
				return new List<string>() { "(?:20150|68\\d{2}|7(?:[0-689]\\d|75)\\d{2})\\d{3}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("PH"))
			{
				return new List<string>() { "(?:81[37]|9(?:0[5-9]|1[024-9]|2[0-35-9]|3[02-9]|4[236-9]|50|7[34-79]|89|9[4-9]))\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("PK"))
			{
				return new List<string>() { "3(?:0\\d|1[0-6]|2[0-5]|3[0-7]|4[0-8]|55|64)\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("PM"))
			{
				return new List<string>() { "55\\d{4}", "\\d{6}" };
			}
			else if (isoCode.Equals ("PR"))
			{
				// Area code 787 or 939, a digit from 2 to 9 and six more: "7872345678" is ten
				// digits.
				return new List<string>() { "(?:787|939)[2-9]\\d{6}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("PS"))
			{
				return new List<string>() { "5[69]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("PW"))
			{
				return new List<string>() { "(?:6[234689]0|77[45789])\\d{4}", "\\d{7}" };
			}
			else if (isoCode.Equals ("PY"))
			{
				return new List<string>() { "9(?:6[12]|[78][1-6]|9[1-5])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("QA"))
			{
				// 3, 5, 6 or 7 and seven more: eight-digit numbers such as "33123456".
				return new List<string>() { "[3567]\\d{7}", "\\d{7,8}" };
			}
			else if (isoCode.Equals ("RE"))
			{
				return new List<string>() { "6(?:9[23]|47)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("RO"))
			{
				return new List<string>() { "7(?:[0-8]\\d{2}|99\\d)\\d{5}", "\\d{9}" };
			}
			else if (isoCode.Equals ("RS"))
			{
				// 6 plus one digit and six or seven more gives eight or nine, and 67 plus one
				// digit and six or seven gives nine or ten, so the length pattern spans eight to
				// ten.
				return new List<string>() { "6(?:[0-689]|7\\d)\\d{6,7}", "\\d{8,10}" };
			}
			else if (isoCode.Equals ("RU"))
			{
				// Any ten-digit string starting with 9 fits, for example "9123456789"; the digits
				// after the 9 are not restricted.
				return new List<string>() { "9\\d{9}", "\\d{10}" };
			}
			else if (isoCode.Equals ("RW"))
			{
				return new List<string>() { "7[238]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SA"))
			{
				// 5, two digits and six more gives nine, and 811, one digit and six more gives
				// ten; "501234567" fits the nine-digit form.
				return new List<string>() { "(?:5(?:[013-689]\\d|7[0-26-8])|811\\d)\\d{6}", "\\d{9,10}" };
			}
			else if (isoCode.Equals ("SB"))
			{
				// 48 and three digits is the five-digit case, and each other branch gives seven
				// digits, so the length pattern starts at five.
				return new List<string>() { "48\\d{3}|7(?:30|[46-8]\\d|5[025-9]|9[0-5])\\d{4}|8[4-8]\\d{5}|9(?:1[2-9]|2[013-9]|3[0-2]|[46]\\d|5[0-46-9]|7[0-689]|8[0-79]|9[0-8])\\d{4}", "\\d{5,7}" };
			}
			else if (isoCode.Equals ("SC"))
			{
				return new List<string>() { "2[5-8]\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("SD"))
			{
				return new List<string>() { "9[0-3569]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SG"))
			{
				return new List<string>() { "(?:8[1-8]|9[0-8])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("SH"))
			{
				return new List<string>() { "[56]\\d{4}", "\\d{5}" };
			}
			else if (isoCode.Equals ("SI"))
			{
				return new List<string>() { "(?:[37][01]|4[0139]|51|6[48])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("SJ"))
			{
				// This list is the same as the one for "NO", and both codes share prefix "47" in
				// the prefix table.
				return new List<string>() { "(?:4[015-8]|5[89]|9\\d)\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("SK"))
			{
				return new List<string>() { "9(?:0[1-8]|1[0-24-9]|4[0489]|50)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SL"))
			{
				return new List<string>() { "(?:2[15]|3[03-5]|4[04]|5[05]|66|7[6-9]|88|99)\\d{6}", "\\d{6,8}" };
			}
			else if (isoCode.Equals ("SM"))
			{
				return new List<string>() { "6[16]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("SN"))
			{
				return new List<string>() { "7(?:[067]\\d|21|8[0-26]|90)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SO"))
			{
				return new List<string>() { "(?:15\\d|2(?:4\\d|8)|6[1-35-9]?\\d{2}|7(?:[1-8]\\d|99?\\d)|9(?:07|[2-9])\\d)\\d{5}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("SR"))
			{
				return new List<string>() { "(?:7[124-7]|8[1-9])\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("SS"))
			{
				return new List<string>() { "(?:12|9[1257])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("ST"))
			{
				return new List<string>() { "9(?:0(?:0[5-9]|[1-9]\\d)|[89]\\d{2})\\d{3}", "\\d{7}" };
			}
			else if (isoCode.Equals ("SV"))
			{
				return new List<string>() { "[67]\\d{7}", "\\d{8}" };
			}
			else if (isoCode.Equals ("SX"))
			{
				// Area code 721, a 5, a listed two-digit block and four more: "7215101234" is ten
				// digits.
				return new List<string>() { "7215(?:1[02]|2\\d|5[034679]|8[014-8])\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("SY"))
			{
				return new List<string>() { "9(?:22|[35][0-8]|4\\d|6[024-9]|88|9[0-489])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("SZ"))
			{
				return new List<string>() { "7[6-8]\\d{6}", "\\d{8}" };

			}
			else if (isoCode.Equals ("TC"))
			{
				return new List<string>() { "649(?:2(?:3[129]|4[1-7])|3(?:3[1-389]|4[1-7])|4[34][1-3])\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("TD"))
			{
				return new List<string>() { "(?:6[023568]\\d|77\\d|9\\d{2})\\d{5}", "\\d{8}" };
			}
			else if (isoCode.Equals ("TG"))
			{
				return new List<string>() { "9[0-389]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("TH"))
			{
				// 14, 61 to 63, or any 8x or 9x, then seven: nine digits, as in "812345678".
				return new List<string>() { "(?:14|6[1-3]|[89]\\d)\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("TJ"))
			{
				return new List<string>() { "(?:50[125]|9[0-35-9]\\d)\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("TK"))
			{
				// Four digits starting 5 to 9, for example "7123".
				return new List<string>() { "[5-9]\\d{3}", "\\d{4}" };
			}
			else if (isoCode.Equals ("TL"))
			{
				return new List<string>() { "7[3-8]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("TM"))
			{
				return new List<string>() { "6[1-9]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("TN"))
			{
				return new List<string>() { "(?:[259]\\d|4[0-6])\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("TO"))
			{
				return new List<string>() { "(?:7[578]|8[47-9])\\d{5}", "\\d{7}" };
			}
			else if (isoCode.Equals ("TR"))
			{
				// 5, a listed two-digit block, then seven: "5321234567" is ten digits through 5,
				// 32 and 1234567.
				return new List<string>() { "5(?:0[1-7]|22|[34]\\d|5[1-59]|9[246])\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("TT"))
			{
				return new List<string>() { "868(?:2(?:[789]\\d)|3(?:0[1-9]|1[02-9]|[2-9]\\d)|4[6-9]\\d|6(?:20|78|8\\d)|7(?:0[1-9]|1[02-9]|[2-9]\\d))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("TV"))
			{
				// 70 and a digit then four is seven long, and 90 then four is six long, so both
				// ends of the six-to-seven range occur.
				return new List<string>() { "(?:70\\d|90)\\d{4}", "\\d{6,7}" };
			}
			else if (isoCode.Equals ("TW"))
			{
				return new List<string>() { "9\\d{8}", "\\d{9}" };
			}
			else if (isoCode.Equals ("TZ"))
			{
				return new List<string>() { "(?:6[25-8]|7[13-9])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("UA"))
			{
				return new List<string>() { "(?:39|50|6[36-8]|73|9[1-9])\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("UG"))
			{
				return new List<string>() { "2030\\d{5}|7(?:0[0-7]|[15789]\\d|2[03]|30|[46][0-4])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("UY"))
			{
				return new List<string>() { "9[1-9]\\d{6}", "\\d{8}" };
			}
			else if (isoCode.Equals ("UZ"))
			{
				// The last alternative, 9, one digit other than 6, then seven more, gives nine
				// digits, as in "901234567"; the long blocks before it each list specific leading
				// digit groups.
				return new List<string>() { "6(?:1(?:2(?:98|2[01])|35[0-4]|50\\d|61[23]|7(?:[01][017]|4\\d|55|9[5-9]))|2(?:11\\d|2(?:[12]1|9[01379])|5(?:[126]\\d|3[0-4])|7\\d{2})|5(?:19[01]|2(?:27|9[26])|30\\d|59\\d|7\\d{2})|6(?:2(?:1[5-9]|2[0367]|38|41|52|60)|3[79]\\d|4(?:56|83)|7(?:[07]\\d|1[017]|3[07]|4[047]|5[057]|67|8[0178]|9[79])|9[0-3]\\d)|7(?:2(?:24|3[237]|4[5-9]|7[15-8])|5(?:7[12]|8[0589])|7(?:0\\d|[39][07])|9(?:0\\d|7[079]))|9(?:2(?:1[1267]|5\\d|3[01]|7[0-4])|5[67]\\d|6(?:2[0-26]|8\\d)|7\\d{2}))\\d{4}|7(?:0\\d{3}|1(?:13[01]|6(?:0[47]|1[67]|66)|71[3-69]|98\\d)|2(?:2(?:2[79]|95)|3(?:2[5-9]|6[0-6])|57\\d|7(?:0\\d|1[17]|2[27]|3[37]|44|5[057]|66|88))|3(?:2(?:1[0-6]|21|3[469]|7[159])|33\\d|5(?:0[0-4]|5[579]|9\\d)|7(?:[0-3579]\\d|4[0467]|6[67]|8[078])|9[4-6]\\d)|4(?:2(?:29|5[0257]|6[0-7]|7[1-57])|5(?:1[0-4]|8\\d|9[5-9])|7(?:0\\d|1[024589]|2[0127]|3[0137]|[46][07]|5[01]|7[5-9]|9[079])|9(?:7[015-9]|[89]\\d))|5(?:112|2(?:0\\d|2[29]|[49]4)|3[1568]\\d|52[6-9]|7(?:0[01578]|1[017]|[23]7|4[047]|[5-7]\\d|8[78]|9[079]))|6(?:2(?:2[1245]|4[2-4])|39\\d|41[179]|5(?:[349]\\d|5[0-2])|7(?:0[017]|[13]\\d|22|44|55|67|88))|9(?:22[128]|3(?:2[0-4]|7\\d)|57[05629]|7(?:2[05-9]|3[37]|4\\d|60|7[2579]|87|9[07])))\\d{4}|9[0-57-9]\\d{7}", "\\d{7,9}" };
			}
			else if (isoCode.Equals ("VA"))
			{
				// This list is the same as the one for "IT", and both codes share prefix "39" in
				// the prefix table.
				return new List<string>() { "3(?:[12457-9]\\d{8}|6\\d{7,8}|3\\d{7,9})", "\\d{9,11}" };
			}
			else if (isoCode.Equals ("VC"))
			{
				return new List<string>() { "784(?:4(?:3[0-4]|5[45]|89|9[0-58])|5(?:2[6-9]|3[0-4]))\\d{4}", "\\d{10}" };
			}
			else if (isoCode.Equals ("VE"))
			{
				// 4, then 12, 14 to 18, 24 or 26, then seven: "4121234567" is ten digits.
				return new List<string>() { "4(?:1[24-8]|2[46])\\d{7}", "\\d{10}" };
			}
			else if (isoCode.Equals ("VG"))
			{
				return new List<string>() { "284(?:(?:3(?:0[0-3]|4[0-367]|94)|4(?:4[0-6]|68|99)|54[0-57])\\d{4}|496[6-9]\\d{3})", "\\d{10}" };
			}
			else if (isoCode.Equals ("VI"))
			{
				return new List<string>() { "340(?:2(?:01|2[0678]|44|77)|3(?:32|44)|4(?:22|7[34])|5(?:1[34]|55)|6(?:26|4[23]|77|9[023])|7(?:1[2-589]|27|7\\d)|884|998)\\d{4}", "\\d{7}(?:\\d{3})?" };
			}
			else if (isoCode.Equals ("VN"))
			{
				// 9 and one digit then seven is nine long, and 1 with two digits then seven is ten
				// long, so "912345678" and "1212345678" both fit.
				return new List<string>() { "(?:9\\d|1(?:2\\d|6[2-9]|8[68]|99))\\d{7}", "\\d{9,10}" };
			}
			else if (isoCode.Equals ("VU"))
			{
				return new List<string>() { "(?:5(?:7[2-5]|[0-689]\\d)|7[013-7]\\d)\\d{4}", "\\d{7}" };
			}
			else if (isoCode.Equals ("WF"))
			{
				return new List<string>() { "(?:50|68|72|8[23])\\d{4}", "\\d{6}" };
			}
			else if (isoCode.Equals ("WS"))
			{
				// 60 then four is six long, and 72 or 75 to 77 with one digit then four is seven
				// long.
				return new List<string>() { "(?:60|7[25-7]\\d)\\d{4}", "\\d{6,7}" };
			}
			else if (isoCode.Equals ("YE"))
			{
				return new List<string>() { "7[0137]\\d{7}", "\\d{9}" };
			}
			else if (isoCode.Equals ("YT"))
			{
				return new List<string>() { "639\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("ZA"))
			{
				// The first alternative gives nine digits, and the second allows five to nine,
				// which is why the length pattern allows five to nine digits.
				return new List<string>() { "(?:6[0-5]|7[0-46-9])\\d{7}|8[1-4]\\d{3,7}", "\\d{5,9}" };
			}
			else if (isoCode.Equals ("ZM"))
			{
				return new List<string>() { "9(?:5[05]|6\\d|7[1-9])\\d{6}", "\\d{9}" };
			}
			else if (isoCode.Equals ("ZW"))
			{
				// 71, 73, 77 or 78 and seven more: nine digits, for example "771234567".
				return new List<string>() { "7[1378]\\d{7}", "\\d{9}" };
			}

			// A code with no entry gets an empty list, so a caller that iterates over the result
			// must treat an empty result as "no rules known" rather than "no valid numbers".
			return new List<string> ();
		}
	}
}
