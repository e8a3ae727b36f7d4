/*
 * Builds an OAuth2 authenticator for Microsoft sign-in and, when the authenticator completes,
 * reads the signed-in user's profile from Microsoft Graph and passes a BIAuthUser to the caller's
 * callback. The caller gets the authenticator back and must present it; the profile work runs only
 * when it raises Completed. On success the access token is sent as a bearer token for the profile
 * request, and the returned JSON fields are copied onto the user with Status set to true. On a
 * failed sign-in or an exception during the profile request, Status is false and Message holds a
 * short reason before the callback runs.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using SharedCore.Domain;
using Xamarin.Auth;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace SharedCore.AuthServices
{
    public class MicrosoftAuth
    {
        /// <summary>
        /// Authenticates using Microsoft
        /// </summary>
        public OAuth2Authenticator Authenticate(string applicationId, Action<BIAuthUser> callback)
        {
            // Requests the Graph User.Read scope from the common authorize endpoint; the
            // nativeclient URI is the redirect the authenticator watches for to finish the flow.
            var auth = new OAuth2Authenticator(applicationId, "https://graph.microsoft.com/User.Read",
                   new Uri("https://login.microsoftonline.com/common/oauth2/V2.0/authorize"),
                   new Uri("https://login.microsoftonline.com/common/oauth2/nativeclient"))
            {
                AllowCancel = false,
            };

            // Every authenticator error is turned into a cancellation instead of being shown.
            auth.Error += (sender, e) =>
            {
                auth.OnCancelled();
            };

            auth.ShowErrors = false; /* so it doesn't show the access_denied redirect as an error */

            auth.Completed += async (sender, eventArgs) =>
            {
                var microsoftUser = new BIAuthUser();
                microsoftUser.AuthenticationProvider = AuthenticationProvider.Microsoft;
                if (eventArgs.IsAuthenticated)
                {
                    var username = eventArgs.Account.Username;
                    var properties = eventArgs.Account.Properties;
                    string token = properties["access_token"];
                    microsoftUser.AuthenticationToken = token;
                    try
                    {
                        HttpClient client = new HttpClient();
                        HttpRequestMessage message = new HttpRequestMessage();
                        message.RequestUri = new Uri("https://graph.microsoft.com/v1.0/me");
                        message.Method = HttpMethod.Get;

                        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        // ConfigureAwait(false) lets the rest of this handler, including the
                        // callback, continue off the UI thread, so a callback that touches views
                        // must marshal back itself.
                        using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                        {
                            response.EnsureSuccessStatusCode();
                            string r = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                            string content = r;
                            // The status is checked before the body is deserialized; an error
                            // status throws and is reported through the catch below.
                            MicrosoftUserData microsoftData = JsonConvert.DeserializeObject<MicrosoftUserData>(content);

                            microsoftUser.FirstName = microsoftData.givenName;
                            microsoftUser.LastName = microsoftData.surname;
                            // Both the email address and the unique identifier come from
                            // userPrincipalName; the mail field is deserialized but not read.
                            microsoftUser.EmailAddress = microsoftData.userPrincipalName;
                            microsoftUser.UniqueIdentifier = microsoftData.userPrincipalName;
                            microsoftUser.PhoneNumber = microsoftData.mobilePhone;
                            // Graph's own id for the user becomes the provider id.
                            microsoftUser.ProviderId = microsoftData.id;
                            microsoftUser.Status = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Raising Error here reaches the handler above, which cancels the
                        // authenticator, while the returned user carries the failure.
                        auth.OnError("");
                        microsoftUser.Status = false;
                        microsoftUser.Message = "Exception";
                    }
                }
                else
                {
                    auth.OnError("");
                    microsoftUser.Status = false;
                    microsoftUser.Message = "Unauthorized";
                }
                // Reached after either branch, so the caller learns both success and failure
                // through the same callback.
                callback.Invoke(microsoftUser);
            };

            return auth;
        }

    }

    /// <summary>
    /// Receives the Graph profile JSON; Json.NET matches property names case-insensitively by
    /// default, so camelCase fields and even preferredlanguage bind without attributes.
    /// </summary>
    public class MicrosoftUserData
    {
        public string id { get; set; }
        public string[] businessPhones { get; set; }
        public string displayName { get; set; }
        public string givenName { get; set; }
        public string jobTitle { get; set; }
        public string mail { get; set; }
        public string mobilePhone { get; set; }
        public string officeLocation { get; set; }
        public string preferredlanguage { get; set; }
        public string surname { get; set; }
        public string userPrincipalName { get; set; }
    }
}
