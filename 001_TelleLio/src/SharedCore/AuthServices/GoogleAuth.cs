/*
 * Builds a Google OAuth2 sign-in through Xamarin.Auth and, once the user grants access, fetches
 * their profile from the Google userinfo endpoint to fill a BIAuthUser for the caller.
 * Authenticate creates the authenticator, keeps it in mAuth and wires its events. The caller
 * presents the returned authenticator, and OnPageLoading forwards loaded URIs back into it. Each
 * Completed event ends in one callback call: Status is true after a successful profile read, and
 * false when the request fails or access was refused.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using SharedCore.Domain;
using Xamarin.Auth;

namespace SharedCore.AuthServices
{
    public class GoogleAuth
    {
        /// <summary>
        /// Assigned only in Authenticate, and each later Authenticate call replaces it and its
        /// event wiring.
        /// </summary>
        OAuth2Authenticator mAuth;

        // Indicate if the native UI must be used
        const bool IsUsingNativeUI = true;
        // URL to request authorization
        const string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        // URL to request an access token 
        const string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";

        public GoogleAuth()
        {
        }


        public void OnPageLoading(Uri uri)
        {
            // Works only after Authenticate has run, since mAuth is null until then.
            mAuth.OnPageLoading(uri);
        }


        void OnAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
        {
            // Errors are only written to the console and never reach the callback.
            Console.WriteLine(e.Message);
        }

        // Scopes are space separated according to the OAuth 2.0 standard
        public OAuth2Authenticator Authenticate(Action<BIAuthUser> callback, string clientId, string redirectUrl)
        {
            new Uri(AuthorizeUrl);
            new Uri(redirectUrl);
            new Uri(AccessTokenUrl);

            // The client secret is empty, and the two space-separated scopes cover the profile and
            // email fields read from userinfo below.
            mAuth = new OAuth2Authenticator(
                clientId,
                string.Empty,
                "https://www.googleapis.com/auth/userinfo.profile https://www.googleapis.com/auth/userinfo.email",
                new Uri(AuthorizeUrl),
                new Uri(redirectUrl),
                new Uri(AccessTokenUrl),
                null,
                IsUsingNativeUI);

            mAuth.Error += OnAuthenticationFailed;

            mAuth.AllowCancel = true;

            // The handler is async, so the callback runs after the userinfo request and parsing
            // finish, not at the moment Completed is raised.
            mAuth.Completed += async (sender, eventArgs) =>
            {
                
                BIAuthUser user = new BIAuthUser();
                user.AuthenticationProvider = (int)BIAuthProvider.Google;

                if (eventArgs.IsAuthenticated)
                {
                    IDictionary<string, string> account = eventArgs.Account.Properties;
                    string accessTokenType = account["token_type"];
                    string accessToken = account["access_token"];


                    user.AuthenticationToken = accessToken;

                    try
                    {
                        // Get userinfo from the Google API
                        HttpClient client = new HttpClient();
                        // The returned token type becomes the Authorization scheme, so a "Bearer"
                        // token with value abc123 gives the header "Bearer abc123".
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(accessTokenType, accessToken);
                        var json = await client.GetStringAsync("https://www.googleapis.com/oauth2/v1/userinfo?alt=json");
                        // Parsed as dynamic, so the fields below are read by their JSON names:
                        // given_name, family_name, email and id.
                        var googUser = JsonConvert.DeserializeObject<dynamic>(json);

                        user.FirstName = googUser.given_name;
                        user.LastName = googUser.family_name;
                        user.EmailAddress = googUser.email;
                        user.UniqueIdentifier = googUser.id;
                        user.Status = true;
                    }
                    catch (Exception ex)
                    {
                        // Any failure of the request or parsing ends here, leaving whatever fields
                        // were already copied before the failure.
                        user.Status = false;
                        user.Message = "Exception";
                    }

                }
                else
                {
                    user.Message = "Unauthorized";
                    user.Status = false;
                }

                callback(user);

            };

            return mAuth;

        }
    }
}
