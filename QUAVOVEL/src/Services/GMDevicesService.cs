/*
 * Registers a device's push token with a devices endpoint, and unregisters it. SendPushToken posts
 * the token, an OS code, the push profile from the static PushEnvironment, the app version and
 * extended-format support. It optionally adds the previous token and an existing id, then returns
 * the Id from the response. UnregisterDevice issues a delete and reports whether the returned Id
 * matches the one requested.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.Services
{
	public class GMDevicesService : GMBaseService
	{
		const string DeviceTokenParameter = "DeviceToken";
		const string PreviousDeviceTokenParameter = "OldDeviceToken";
		const string OSParameter = "OS";
		const string PushProfileParameter = "PushProfile";
		const string AppVersionParameter = "AppVersion";
		const string SupportsExtendedPushFormatParameter = "SupportsExtendedFormat";

		const string IdParameter = "Id";

		public GMDevicesService (Func<string> authTokenProvider = null) : base ("Devices", authTokenProvider)
		{
		}

		/// <summary>
		/// Static and shared by all instances. It is read on every SendPushToken call, so set it
		/// beforehand or the enum's default value is sent.
		/// </summary>
		public static GMPushEnvironment PushEnvironment {
			get;
			set;
		}

		public async Task<string> SendPushToken(string token, string previousToken = null, string existingID = null)
		{
			string deviceID = string.Empty;
			// iOS maps to 1, Android to 2, WinPhone to 3, and any other platform to 4.
			var os = Device.OS == TargetPlatform.iOS ? 1 : Device.OS == TargetPlatform.Android ? 2 : Device.OS == TargetPlatform.WinPhone ? 3 : 4;
			var parameters = new Dictionary<string, object>
			{
				{DeviceTokenParameter, token},
				{OSParameter, os},
				{PushProfileParameter, (int)PushEnvironment },
				{AppVersionParameter, PlatformHelper.GetAppVersion()},
				{SupportsExtendedPushFormatParameter, PlatformHelper.SupportsExtendedPushFormat()}
			};

			if (previousToken != null)
				parameters.Add(PreviousDeviceTokenParameter, previousToken);

			Dictionary<string, object> registerResult;
			if (existingID == null)
			{
				registerResult = await Post<Dictionary<string, object>>(parameters);
			}
			else
			{
				// The existing id is sent both under "Id" and under the inherited IDParameter key.
				parameters.Add(IdParameter, existingID);
				parameters.Add(IDParameter, existingID);
				registerResult = await Post<Dictionary<string, object>>(parameters);
			}
			// If the response has no Id, an empty string is returned.
			ParseUtils.ExtractValueFromServiceResult(registerResult, IdParameter, (id) => { deviceID = id.ToString(); });

			return deviceID;
		}

		public async Task<bool> UnregisterDevice(string deviceID)
		{
			var parameters = new Dictionary<string, object>
			{
				{IDParameter, deviceID}
			};

			var unregisterResult = await Delete<Dictionary<string, object>>(parameters);
			var deletedID = string.Empty;
			ParseUtils.ExtractValueFromServiceResult(unregisterResult, IdParameter, (id) => { deletedID = id.ToString(); });

			// Compared case-insensitively via ToLower. A response without Id yields false unless
			// deviceID is empty, and a null deviceID throws here.
			return deletedID.ToLower().Equals(deviceID.ToLower());
		}
	}
}
