/*
 * Runs an Instagram OAuth2 sign-in and turns the outcome into a BIAuthUser that is handed to the
 * caller's callback. Authenticate only configures and returns the authenticator, and the login
 * runs when the caller presents it. On Completed, the handler reads the access token, uses it to
 * fetch the user's profile, and fills in the name, id and status, or a failure message instead.
 * The callback is called once per Completed event, whether or not the login succeeded.
 */
using Newtonsoft.Json;
using SharedCore.Domain;
using System;
using System.IO;
using System.Net;
using Xamarin.Auth;

namespace SharedCore.AuthServices
{
    public class InstagramAuth
    {
        #region Public Methods
        /// <summary>
        /// Authenticates against the Instagram OAuth2 service.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <param name="callback">The callback.</param>
        public OAuth2Authenticator Authenticate(string clientId, string clientSecret, Action<BIAuthUser> callback)
        {
            var auth = new OAuth2Authenticator
            (
                    clientId: clientId,
                    clientSecret: clientSecret,
                    scope: "basic",
                    authorizeUrl: new Uri("https://api.instagram.com/oauth/authorize"),
                    redirectUrl: new Uri("http://www.vendor.example/"),
                    accessTokenUrl: new Uri("https://api.instagram.com/oauth/access_token")
              );
            // Cancelling is allowed. ShowErrors is off, so failures reach the caller only through
            // the BIAuthUser passed to the callback.
            auth.AllowCancel = true;
            auth.ShowErrors = false;
            auth.Completed += async (sender, eventArgs) =>
            {
                BIAuthUser resultantUser = new BIAuthUser();
                resultantUser.AuthenticationProvider = AuthenticationProviderType.Instagram;
                if (eventArgs.IsAuthenticated)
                {
                    var username = eventArgs.Account.Username;
                    var properties = eventArgs.Account.Properties;
                    // The token is kept on the user and also sent in the query string of the
                    // profile request below.
                    var apiKey = properties["access_token"];
                    resultantUser.AuthenticationToken = apiKey;
                    try
                    {
                        WebRequest tRequestTags = WebRequest.Create(string.Format("https://api.instagram.com/v1/users/self/?access_token=" + apiKey + "", ""));
                        tRequestTags.ContentType = "application/json";
                        tRequestTags.Method = "GET";
                        using (HttpWebResponse tResponseTags = await tRequestTags.GetResponseAsync() as HttpWebResponse)
                        {

                            using (StreamReader sr = new StreamReader(tResponseTags.GetResponseStream()))
                            {

                                var content = sr.ReadToEnd();
                                // An empty or whitespace body leaves the name and id unset and
                                // does not set Status here, so Status keeps BIAuthUser's starting
                                // value.
                                if (!string.IsNullOrWhiteSpace(content))
                                {
                                    dynamic data = JsonConvert.DeserializeObject(content);
                                    resultantUser.FirstName = data.data.full_name;
                                    resultantUser.UniqueIdentifier = data.data.id;
                                    resultantUser.Status = true;

                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {

                        // Any failure in the request, the read or the dynamic JSON access ends
                        // here, for example a reply with no data object. The token set above stays
                        // on the user.
                        resultantUser.Status = false;
                        resultantUser.Message = "Exception";

                    }
                }
                else
                {
                    resultantUser.Message = "Unauthorized";
                    resultantUser.Status = false;
                }

                // This runs only after the awaited request, so the callback may arrive after the
                // Completed event has already returned.
                callback(resultantUser);
            };

            return auth;
        }
        #endregion
    }
}
