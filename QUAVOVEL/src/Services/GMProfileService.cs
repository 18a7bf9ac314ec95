/*
 * Reads and changes the user profile held by the "Me" service passed to the base class, and reads
 * related address lists. Each method builds a dictionary of request parameters and awaits one Get,
 * Post, Put or Delete call of the base class. Where the call returns data, the method maps the
 * loosely typed dictionary result onto a model. No state is kept between calls. SetFavorite is the
 * only method that changes a passed-in object, and GetRecentAddresses and GetPOI hand their
 * results to GMGeoService for conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Utils;

namespace QUAVOVEL.Services
{
	public class GMProfileService : GMBaseService
	{
		private const string ToParameter = "to";
		private const string LimitParameter = "limit";
		private const string LatitudeParameter = "lat";
		private const string LongitudeParameter = "lng";
		private const string CampaignCodeParameter = "CampaignCode";

		private const string LevelKey = "Level";
		private const string TotalTripsKey = "TripsTotal";
		private const string UpcomingTripsKey = "UpcomingTrips";
		private const string TotalReceiptsKey = "ReceiptsCount";
		private const string InvitedFriendsKey = "InvitedFriends";
		private const string InvitedFriendsAcceptedKey = "InvitedFriendsAccepted";
		private const string PictureKey = "Picture";
		private const string PictureURLKey = "ProfilePictureUrl";
		private const string NameKey = "Name";
		private const string EmailKey = "Email";
		private const string PhoneKey = "Phone";
		private const string PasswordKey = "Password";

		private const string PointsKey = "Points";
		private const string PointsDetailsKey = "pointDetails";
		private const string PointsCompanyNameKey = "companyName";
		private const string PointsValueKey = "point";

		private const string CompanyIDKey = "CompanyID";
		private const string IsFavoriteKey = "IsFavorite";

		public GMProfileService()
			: base("Me")
		{
		}

		public async Task<GMUserProfile> GetProfileData()
		{
			var results = await Get<Dictionary<string, object>>();
			var result = new GMUserProfile();
			// Level is unboxed directly when it already arrives as an int. Any other numeric or
			// string form, such as the long that Json.NET produces for whole numbers in an object
			// dictionary, goes through Convert.ToInt32, so 5L becomes 5.
			results.ExtractValueFromServiceResult(LevelKey, level =>
			{
				if (level is int)
				{
					result.Level = (int)level;
				}
				else
				{
					result.Level = Convert.ToInt32(level);
				}
			});

			results.ExtractValueFromServiceResult(TotalTripsKey, total => result.TotalTrips = Convert.ToInt32(total));
			results.ExtractValueFromServiceResult(TotalReceiptsKey, count => result.TotalReceipts = Convert.ToInt32(count));
			results.ExtractValueFromServiceResult(UpcomingTripsKey, upcoming => result.UpcomingTrips = Convert.ToInt32(upcoming));
			results.ExtractValueFromServiceResult(InvitedFriendsKey, invited => result.InvitedFriends = Convert.ToInt32(invited));
			results.ExtractValueFromServiceResult(InvitedFriendsAcceptedKey, accepted => result.InvitedFriendsAccepted = Convert.ToInt32(accepted));
			results.ExtractValueFromServiceResult(NameKey, name => result.Name = name.ToString());
			results.ExtractValueFromServiceResult(EmailKey, email => result.Email = email.ToString());
			results.ExtractValueFromServiceResult(PhoneKey, phone => result.Phone = phone.ToString());

			// The picture link is taken only when the key exists and its value is not null, so a
			// missing picture leaves PictureURL at its default.
			if (results.ContainsKey(PictureKey) && results[PictureKey] != null)
			{
				result.PictureURL = results[PictureKey].ToString();
			}

			return result;
		}

		public async Task UploadAvatar(byte[] avatarData)
		{
			// A null array sends nothing; otherwise one JPEG attachment is posted with no
			// parameters.
			if (avatarData != null)
			{
				var attachments = new List<GMAttachment>();
				attachments.Add(new GMAttachment
				{
					Name = "Avatar",
					FileName = "avatar.jpg",
					MimeType = "image/jpeg",
					Data = avatarData
				});

				await Post<byte[]>(null, PictureKey, attachments);
			}
		}

		public async Task RedeemCampaignCode(string code)
		{
			var parameters = new Dictionary<string, object> { { CampaignCodeParameter, code } };
			await Post<byte[]>(parameters, "RedeemCode");
		}

		public async Task SetFavorite(GMCompany company, bool newValue)
		{
			var parameters = new Dictionary<string, object> { { IDParameter, company.ID } };
			if (newValue)
			{
				await Post<byte[]>(parameters, "favourite/");
			}
			else
			{
				await Delete<byte[]>(parameters, "favourite/");
			}

			// The local flag changes only after the request completes; if the request throws,
			// IsFavorite keeps its old value.
			company.IsFavorite = newValue;
		}

		public async Task<List<GMAddress>> GetRecentAddresses(bool destinations, ushort limit = 0)
		{
			var parameters = new Dictionary<string, object> { { ToParameter, destinations } };
			// Zero, the default, leaves the limit out of the request altogether, and ushort rules
			// out negative values.
			if (limit > 0)
			{
				parameters.Add(LimitParameter, limit);
			}
			var results = await Get<List<Dictionary<string, object>>>(parameters, "latestAddresses");
			return GMGeoService.GetAddressesFromServiceResult(results);
		}

		public async Task<List<GMAddress>> GetPOI(GMPosition currentPosition)
		{
			var parameters = new Dictionary<string, object>();

			// Invariant formatting keeps a dot as the decimal mark whatever the device culture, so
			// 59.91 is sent as "59.91" rather than "59,91".
			parameters.Add(LatitudeParameter, currentPosition.Latitude.ToString(CultureInfo.InvariantCulture.NumberFormat));
			parameters.Add(LongitudeParameter, currentPosition.Longitude.ToString(CultureInfo.InvariantCulture.NumberFormat));

			var json = await Get<List<Dictionary<string, object>>>(parameters, "poi");

			return GMGeoService.GetAddressesFromServiceResult(json);
		}

		public async Task UpdateProfile(GMUser user)
		{
			// Phone is always sent, even when null. Name, Email and Password are added only when
			// set, so a null field is left out of the update.
			var parameters = new Dictionary<string, object> { { PhoneKey, user.Phone } };

			if (user.Name != null)
				parameters.Add(NameKey, user.Name);

			if (user.Email != null)
				parameters.Add(EmailKey, user.Email);

			if (user.Password != null)
				parameters.Add(PasswordKey, user.Password);

			var result = await Put<object>(parameters);
		}
	}
}
