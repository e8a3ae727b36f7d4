/*
 * Runs a LinkedIn OAuth2 sign-in with basic-profile and email scopes and maps the profile into a
 * BIAuthUser that is passed to the callback. Authenticate configures and returns the
 * authenticator, and the flow runs when the caller presents it. On Completed, the handler takes
 * the access token, requests id, email, names and location as JSON, and deserializes the reply
 * into LinkedInUserData, LinkedInLocation and LinkedInCountry. A failed login or a failed profile
 * request raises the authenticator's Error event, which the handler turns into a cancellation, and
 * then still calls the callback with Status false.
 */
using Newtonsoft.Json;
using SharedCore.Domain;
using System;
using System.IO;
using System.Net;
using Xamarin.Auth;

namespace SharedCore.AuthServices
{
    public class LinkedInAuth
    {
        #region Public Methods
        /// <summary>
        /// Authenticates against the LinkedIn OAuth2 service.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <param name="callback">The callback.</param>
        public OAuth2Authenticator Authenticate(string clientId, string clientSecret, Action<BIAuthUser> callback)
        {
            var auth = new OAuth2Authenticator(
              clientId: clientId,
              clientSecret: clientSecret,
              scope: "r_basicprofile r_emailaddress",
              authorizeUrl: new Uri("https://www.linkedin.com/uas/oauth2/authorization"),
              redirectUrl: new Uri("http://www.vendor.example/"),
              accessTokenUrl: new Uri("https://www.linkedin.com/uas/oauth2/accessToken"));
            // The user is not offered a cancel option. Instead, the Error handler below turns
            // every reported error into OnCancelled, including the OnError calls made further
            // down.
            auth.AllowCancel = false;
            auth.Error += (object sender, AuthenticatorErrorEventArgs e) =>
            {
                auth.OnCancelled();
            };
            auth.ShowErrors = false;
            auth.Completed += async (sender, eventArgs) =>
            {
                BIAuthUser linkedInUser = new BIAuthUser();
                linkedInUser.AuthenticationProvider = AuthenticationProviderType.Linkedin;
                if (eventArgs.IsAuthenticated)
                {
                    var username = eventArgs.Account.Username;
                    var properties = eventArgs.Account.Properties;
                    var apiKey = properties["access_token"];
                    linkedInUser.AuthenticationToken = apiKey;
                    try
                    {
                        WebRequest tRequestTags = WebRequest.Create( String.Format("https://api.linkedin.com/v1/people/~:(id,email-address,first-name,last-name,location)?oauth2_access_token=" + apiKey + "&format=json", ""));
                        tRequestTags.ContentType = "application/json";
                        tRequestTags.Method = "GET";
                        using (HttpWebResponse tResponseTags = await tRequestTags.GetResponseAsync() as HttpWebResponse)
                        {

                            using (StreamReader sr = new StreamReader(tResponseTags.GetResponseStream()))
                            {

                                var content = sr.ReadToEnd();
                                if (!string.IsNullOrWhiteSpace(content))
                                {
                                    LinkedInUserData data = JsonConvert.DeserializeObject<LinkedInUserData>(content);
                                    linkedInUser.FirstName = data.firstName;
                                    linkedInUser.LastName = data.lastName;
                                    linkedInUser.EmailAddress = data.emailAddress;
                                    linkedInUser.UniqueIdentifier = data.id;
                                    // Both lines need location and country to be present. If
                                    // either is missing, the exception is thrown inside the try,
                                    // so the catch reports failure after the names, email and id
                                    // have already been set. For example, country code "de"
                                    // becomes "DE", and location name "Berlin, Germany" gives City
                                    // "Berlin"; a name with no comma is kept whole.
                                    linkedInUser.Country = data.location.country.code.ToUpper();
                                    linkedInUser.City = data.location.name.Split(',')[0];
                                    linkedInUser.ProviderId = data.id;
                                    linkedInUser.Status = true;

                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Raising the error fires the Error handler, which cancels the
                        // authenticator. The callback below still runs with the failed user.
                        auth.OnError("");
                        linkedInUser.Status = false;
                        linkedInUser.Message = "Exception";
                    }
                }
                else
                {
                    auth.OnError("");
                    linkedInUser.Message = "Unauthorized";
                    linkedInUser.Status = false;
                }
                callback(linkedInUser);
            };

            return auth;
        }
        #endregion
    }

    /// <summary>
    /// Mirrors the JSON profile reply. Json.NET fills these members by name, so renaming them
    /// beyond a change of letter case stops them from being set.
    /// </summary>
    public class LinkedInUserData
    {
        public string emailAddress { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public string id { get; set; }

        public LinkedInLocation location { get; set; }
    }

    /// <summary>
    /// Only the country code and the part of name before the first comma are read.
    /// </summary>
    public class LinkedInLocation
    {
        public LinkedInCountry country { get; set; }

        public string name { get; set; }

    }
    public class LinkedInCountry
    {
        public string code { get; set; }
    }
}
