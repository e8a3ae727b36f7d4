/*
 * Runs a LinkedIn OAuth2 sign-in through Xamarin.Auth and turns the granted token into a
 * BIAuthUser with name, email, id and location, delivered through the callback. Authenticate
 * configures and returns the authenticator. Its Completed handler requests the profile as JSON and
 * maps it through LinkedInUserData, LinkedInLocation and LinkedInCountry. Failures and refusals
 * are signalled twice: through the authenticator's OnError and through the callback with Status
 * false. Cancelling is turned off, and the Error handler turns errors into a cancellation.
 */
using System;
using System.Net;
using SharedCore.Domain;
using Xamarin.Auth;
using Newtonsoft.Json;
using System.IO;

namespace SharedCore.AuthServices
{
    public class LinkedInAuth
    {
        public OAuth2Authenticator Authenticate (string clientId, string clientSecret, Action<BIAuthUser> callback)
        {
            OAuth2Authenticator auth = new OAuth2Authenticator(
                  clientId: clientId,
                  clientSecret: clientSecret,
                  scope: "r_basicprofile r_emailaddress",
                  authorizeUrl: new Uri("https://www.linkedin.com/uas/oauth2/authorization"),
                  redirectUrl: new Uri("http://www.redirect.example/"),
                  accessTokenUrl: new Uri("https://www.linkedin.com/uas/oauth2/accessToken"),
                  getUsernameAsync: null, isUsingNativeUI: false);


            // The user is not offered a cancel option; the Error handler below ends the flow by
            // cancelling instead.
            auth.AllowCancel = false;
            auth.Error += (sender, e) => 
            {
                auth.OnCancelled();
            };

            auth.ShowErrors = false;


            auth.Completed += async (sender, eventArgs) =>
            {
                
                BIAuthUser linkedInUser = new BIAuthUser();
                linkedInUser.AuthenticationProvider = (int)BIAuthProvider.LinkdIn;

                if (eventArgs.IsAuthenticated)
                {
                    var accessToken = eventArgs.Account.Properties["access_token"];

                    linkedInUser.AuthenticationToken = accessToken;

                    try
                    {
                        var jsonWebRequest = WebRequest.Create(
                          string.Format("https://api.linkedin.com/v1/people/~:(id,email-address,first-name,last-name,location)?oauth2_access_token=" + accessToken + "&format=json", ""));
                        jsonWebRequest.ContentType = "application/json";
                        jsonWebRequest.Method = "GET";

                        using (HttpWebResponse response = await jsonWebRequest.GetResponseAsync() as HttpWebResponse)
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            var content = await reader.ReadToEndAsync();

                            LinkedInUserData linkedInUserData = JsonConvert.DeserializeObject<LinkedInUserData>(content);

                            linkedInUser.FirstName = linkedInUserData.firstName;
                            linkedInUser.LastName = linkedInUserData.lastName;
                            linkedInUser.EmailAddress = linkedInUserData.emailAddress;

                            linkedInUser.UniqueIdentifier = linkedInUserData.id;

                            // Upper-cases the code, so "us" becomes "US"; a response with no
                            // location or country throws here and is reported through the catch.
                            linkedInUser.Country = linkedInUserData.location.country.code.ToUpper();
                            // Keeps only the text before the first comma, so "Greater Boston, US"
                            // gives "Greater Boston"; a name without a comma is kept whole.
                            linkedInUser.City = linkedInUserData.location.name.Split(',')[0];
                            // ProviderId and UniqueIdentifier both hold the LinkedIn id.
                            linkedInUser.ProviderId = linkedInUserData.id;

                            linkedInUser.Status = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Raises the authenticator's Error event before the callback runs with
                        // Status false.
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

       
    }

    /// <summary>
    /// Property names match the JSON keys of the profile response, so deserialization needs no
    /// attributes; fields absent from the response stay null.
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
    /// name is a display string that Authenticate splits on commas to get the city, and country
    /// carries only the code.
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
