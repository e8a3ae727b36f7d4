/*
 * Runs an Instagram OAuth2 sign-in through Xamarin.Auth in a web view, since native UI is off.
 * After authorization it reads the user's own profile to fill a BIAuthUser for the callback.
 * Authenticate only configures and returns the authenticator; the caller must present it, and the
 * Completed handler does the rest. Only the full name and id come from the profile, so LastName
 * and EmailAddress stay unset.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using SharedCore.Domain;
using Xamarin.Auth;

namespace SharedCore.AuthServices
{
    public class InstagramAuth
    {
        public InstagramAuth()
        {

        }

        public OAuth2Authenticator Authenticate(string clientId, string clientSecret, Action<BIAuthUser> callback)
        {
            OAuth2Authenticator auth = new OAuth2Authenticator(
                  clientId: clientId,
                  clientSecret: clientSecret,
                  scope: "basic",
                  authorizeUrl: new Uri("https://api.instagram.com/oauth/authorize"),
                  redirectUrl: new Uri("http://www.redirect.example/"),
                  accessTokenUrl: new Uri("https://api.instagram.com/oauth/access_token"),
                  getUsernameAsync: null, isUsingNativeUI: false);


            auth.AllowCancel = true;
            // With ShowErrors off the authenticator shows no error messages of its own, and no
            // Error handler is attached here, so failures surface only through the callback's
            // Status and Message.
            auth.ShowErrors = false;


            auth.Completed += async (sender, eventArgs) =>
            {
                BIAuthUser user = new BIAuthUser();
                user.AuthenticationProvider = (int)BIAuthProvider.Instagram;

                if (eventArgs.IsAuthenticated)
                {
                    var accessToken = eventArgs.Account.Properties["access_token"];

                    user.AuthenticationToken = accessToken;

                    try
                    {
                        // The token travels in the query string, and "self" asks for the profile
                        // of the account that owns the token.
                        var jsonWebRequest = WebRequest.Create(
                          string.Format("https://api.instagram.com/v1/users/self/?access_token=" + accessToken, ""));
                        jsonWebRequest.ContentType = "application/json";
                        jsonWebRequest.Method = "GET";

                        using (HttpWebResponse response = await jsonWebRequest.GetResponseAsync() as HttpWebResponse)
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            var content = await reader.ReadToEndAsync();

                            dynamic json = JsonConvert.DeserializeObject<dynamic>(content);
                            // Profile fields sit under a top-level data object, and FirstName
                            // receives the whole full_name string, not just a first name.
                            user.FirstName = json["data"]["full_name"];
                            user.UniqueIdentifier = json["data"]["id"];
                            user.Status = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed request, a non-HTTP response or unexpected JSON all end here.
                        user.Status = false;
                        user.Message = "Exception";
                    }

                }
                else
                {
                    user.Message = "Unauthorized";
                    user.Status = false;
                }

                // Called once per Completed event, whichever branch ran.
                callback(user);

            };

            return auth;
        }
    }
}
