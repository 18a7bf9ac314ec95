/*
 * Base for social sign-in managers. It provides the success and failure events, helpers that raise
 * them, and argument types that carry a user ID with either a token or error text. BeginAuthorize
 * does nothing unless a subclass overrides it.
 */
using QUAVOVEL.Models;
using QUAVOVEL.Utils;
using System;

namespace QUAVOVEL.Social
{
    public class SocialAuthorizedEventArgs : EventArgs
    {
        public string UserID { get; private set; }
        public string AccessToken { get; private set; }

        public SocialAuthorizedEventArgs(string userID, string token)
        {
            UserID = userID;
            AccessToken = token;
        }
    }

    public class SocialAuthorizationErrorEventArgs : EventArgs
    {
        public string UserID { get; private set; }
        public string ErrorTitle { get; private set; }
        public string ErrorMessage { get; private set; }

        public SocialAuthorizationErrorEventArgs(string userID, string errorTitle, string errorMessage)
        {
            UserID = userID;
            ErrorTitle = errorTitle;
            ErrorMessage = errorMessage;
        }
    }

    public abstract class SocialManager
    {
        public event EventHandler<SocialAuthorizedEventArgs> Authorized;
        public event EventHandler<SocialAuthorizationErrorEventArgs> AuthorizationError;

        public virtual void BeginAuthorize()
        {
            
        }

        /// <summary>
        /// Raises Authorized synchronously on the calling thread. Without subscribers nothing
        /// happens.
        /// </summary>
        public void OnAuthorizationSuccess(string userID, string token)
        {
            if (this.Authorized != null)
            {
                this.Authorized(this, new SocialAuthorizedEventArgs(userID, token));
            }
        }

        /// <summary>
        /// Raises AuthorizationError synchronously. The arguments are passed through unchanged, so
        /// any of them may be null.
        /// </summary>
        public void OnAuthorizationFailure(string userID, string errorTitle, string errorMessage)
        {
            if (this.AuthorizationError != null)
            {
                this.AuthorizationError(this, new SocialAuthorizationErrorEventArgs(userID, errorTitle, errorMessage));
            }
        }
    }
}
