/*
 * Facebook client for the app ID and display name, token refresh and injection, profile fetch,
 * sharing, the login URI, logout and cleanup; asynchronous steps report back through callbacks.
 */
using System;

namespace QUAVOVEL.Social
{
    using Models;

    public interface IFacebookClient
    {
		string GetAppID();

		string GetDisplayName();

        void BeginRefreshToken(Action<bool> callback);
        void LogOut ();
        void SetAccessToken (string accessToken);
        bool HasNativeAccessToken();

        void BeginGetFBProfile(Action<FacebookManager.FacebookResult<GMUserProfile>> callback);
        void Clean ();
        void BeginShare(string contentDescription, Uri link);
        Uri GetLoginUri ();
    }
}
