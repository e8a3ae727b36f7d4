/*
 * Signs a user in with a Microsoft account and turns the result into a BIAuthUser. Authenticate
 * only builds and wires an OAuth2Authenticator, which the caller must then present. When that
 * authenticator completes, the handler reads the access token, fetches the profile from Microsoft
 * Graph /me with it, maps the fields and passes the user to the callback. The callback runs once
 * per Completed event and gets Status false plus a Message when any step fails.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Auth;
using SharedCore.Domain;


using System.Net.Http;
using System.Net.Http.Headers;

namespace SharedCore.AuthServices
{
    public class MicrosoftAuth
    {
        public OAuth2Authenticator Authenticate(string applicationId, Action<BIAuthUser> callback)
        {
            //Device Code
            OAuth2Authenticator auth = new OAuth2Authenticator(
                applicationId,
                "https://graph.microsoft.com/User.Read",
                new Uri("https://login.microsoftonline.com/common/oauth2/V2.0/authorize"),
                new Uri("https://login.microsoftonline.com/common/oauth2/nativeclient"));

            // The login page offers no cancel.
            auth.AllowCancel = false;

            // Every error, including the ones raised through OnError in the Completed handler
            // below, ends the flow as a cancel; ShowErrors off keeps the library from showing its
            // own error UI.
            auth.Error += (sender, e) =>
            {
                auth.OnCancelled();
            };

            auth.ShowErrors = false;

            auth.Completed += async (sender, eventArgs) =>
            {
                BIAuthUser microsoftUser = new BIAuthUser();
                microsoftUser.AuthenticationProvider = AuthenticationProvider.Microsoft;

                if (eventArgs.IsAuthenticated)
                {
                    var token = eventArgs.Account.Properties["access_token"];

                    microsoftUser.AuthenticationToken = token;

                    try
                    {
                        var client = new HttpClient();
                        var request = new HttpRequestMessage()
                        {
                            RequestUri = new Uri("https://graph.microsoft.com/v1.0/me"),
                            Method = HttpMethod.Get,
                        };
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        // ConfigureAwait(false) means the code after these awaits, including the
                        // callback, may run on a thread-pool thread.
                        using (var response = await client.SendAsync(request).ConfigureAwait(false))
                        {
                            
                            // A non-success status throws here and lands in the catch, which gives
                            // Status false and Message "Exception".
                            response.EnsureSuccessStatusCode();
                            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                            var microsoftUserData = Newtonsoft.Json.JsonConvert.DeserializeObject<MicrosoftUserData>(responseString);

                            microsoftUser.FirstName = microsoftUserData.givenName;
                            microsoftUser.LastName = microsoftUserData.surname;
                            microsoftUser.EmailAddress = microsoftUserData.userPrincipalName;
                            // userPrincipalName serves as both the email and the unique
                            // identifier; the mail field is not read.
                            microsoftUser.UniqueIdentifier = microsoftUserData.userPrincipalName;
                            microsoftUser.PhoneNumber = microsoftUserData.mobilePhone;
                            microsoftUser.ProviderId = microsoftUserData.id;
                            microsoftUser.Status = true;
                        }

                    }
                    catch (Exception)
                    {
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
                callback(microsoftUser);

            };

            return auth;
        }
    }

    /// <summary>
    /// Matches the JSON of the Graph /me response; Json.NET fills these properties by name and
    /// leaves absent ones null.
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
