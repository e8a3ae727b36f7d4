// Stand-in for Xamarin.Auth (package Xamarin.Auth): the OAuth 2 sign-in. There is no sign-in service here,
// so it never completes a sign-in by itself; Completed and Error are raised only through its On* methods.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public class OAuth2Authenticator
    {
        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
            : this(clientId, null, scope, authorizeUrl, redirectUrl, null)
        {
        }

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
        {
        }

        public bool AllowCancel { get; set; } = true;
        public bool ShowErrors { get; set; } = true;

        bool hasCompleted;

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>
        /// A page of the sign-in flow was reached; with no sign-in service no page carries a token.
        /// </summary>
        public void OnPageLoading(Uri url)
        {
        }

        /// <summary>
        /// Ends the sign-in unauthenticated; a sign-in completes once, so later calls do nothing.
        /// </summary>
        public void OnCancelled()
        {
            if (hasCompleted)
            {
                return;
            }
            hasCompleted = true;
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
        }

        public void OnError(string message)
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));
        }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public bool IsAuthenticated => Account != null;

        public Account Account { get; }
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
