/*
 * Sends JSON POST requests to the configured service endpoint through one shared HttpClient and
 * interprets the replies. MakeRequest calls SendRequest, which attaches auth and device headers.
 * It then takes a possibly rotated token from the response headers through UpdateTokenFromHeader
 * and passes the parsed GenericSvcReturn to CallReturnHandler, which updates cached user and
 * company data or routes failure statuses to AccountHandler. The static AuthToken, Device,
 * PreviousDeviceID and AuthIssuance are shared by every instance and request, so a token accepted
 * from one response is sent on later ones. MakeRequestV2 deserializes a body straight into T,
 * MakeThirdPartyRequest fetches any URL, and MakeUploadRequest posts multipart form data.
 */
using Android.App;
using Android.Content.PM;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using SharedCore;
using Newtonsoft.Json;
using SharedCore.SharedExtensions;
using System.Net.Http;
using SharedCore.AuthServices;
using System.IO;
using event_app.Resources.Models;
using SharedCore.Helper;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using TelleLio.Models.Models;
using Xamarin.Android.Net;
using SharedCore.DataServices.Implementation;
using SharedCore.Helpers;

namespace SharedCore.WebServices
{
    public class WebServiceBase
    {
        /// <summary>
        /// Seconds, used both as the shared client's overall timeout and as each request's timeout
        /// in SendRequest.
        /// </summary>
        private static int mConnectionTimeOut = 60;
        JsonSerializerSettings mMicrosoftDateFormatSettings;
        /// <summary>
        /// Process-wide token sent as the Token header; SendRequest and MakeUploadRequest fill it
        /// from LocalAuth.Token only while it is blank, and UpdateTokenFromHeader replaces it when
        /// a response carries a newer one.
        /// </summary>
        public static string AuthToken = "";
        public static string Device = "";
        public static string PreviousDeviceID = "";

        int uploadTimeout;
        int downloadTimeout;

        /// <summary>
        /// Issuance time of the last token accepted from a header; it starts at DateTime.MinValue,
        /// so the first issuance-stamped header always passes the comparison in
        /// UpdateTokenFromHeader.
        /// </summary>
        public static DateTime AuthIssuance;

        public WebServiceBase()
        {
            // Serializer settings with an ISO TimeSpan converter and Microsoft-style dates, built
            // per instance.
            mMicrosoftDateFormatSettings = new JsonSerializerSettings
            { 
                Converters = new List<JsonConverter> { new SharedCore.JsonSerializers.IsoTimeSpanConverter() }, 
                DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
            };

            uploadTimeout = 900000;
            downloadTimeout = 900000;
        }

        #region CallReturnHandler
        /// <summary>
        /// A null return is ignored. On success it refreshes cached user data, company data and the
        /// last-update file, and stores the token only when updateToken is true and a token string
        /// exists. On failure, Status is checked before SubStatus, so an Unauthorized or
        /// TokenExpired status takes precedence over OutOfDate.
        /// </summary>
        public async Task CallReturnHandler<T>(LocalAuth pAuth, GenericSvcReturn<T> pRet, string pAuthToken, bool updateToken)
        {
            if (pRet != null)
            {
                if (pRet.Success)
                {
                    // Update local data
                    await DataHelper.UpdateUserMetaData(pRet);

                    var service = await APPCompanyService.NewService();
                    await service.UpdateCompanyMetaData(pAuth, pRet);

                    if (pRet.LastUpdate != null && pAuth != null)
                    {
                        // The cache is keyed by user id, so this is skipped when no LocalAuth was
                        // given.
                        DataHelper.SaveCachedData(pRet.LastUpdate, "last_updates.txt", pAuth.UserId);
                    }

                    if (updateToken)
                    {
                        if (!string.IsNullOrEmpty(pAuthToken))
                        {
                            pAuth.UpdateToken(pAuth.CompanyId, pAuth.UserName, pAuthToken);
                        }
                    }
                }
                else
                {
                    if (pRet.Status == "Unauthorized")
                    {
                        AccountHandler.HandleUnauthorized(pAuth);
                    }
                    else if (pRet.Status == "TokenExpired")
                    {
                        //Only logout if you were the one who logged out
                        if (pRet.UserId == AccountHandler.GetCurrentUserId())
                            AccountHandler.HandleTokenExpired(pAuth);
                    }
                    else if (pRet.SubStatus == "OutOfDate")
                    {
                        AccountHandler.HandleOutOfDate();
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Serializes the JsonObject to text and defers to the string overload, so both share one
        /// retry and handler path.
        /// </summary>
        public async Task<string> MakeRequest<T>(string methodUrl, System.Json.JsonObject requestParams, LocalAuth pAuth, bool pDoCallReturnHandler = true)
        {
            return await this.MakeRequest<T>(methodUrl, requestParams.ToString(), pAuth, pDoCallReturnHandler);
        }

        static HttpClient _client = null;
        /// <summary>
        /// Lazily creates a single client on first use and reuses it for all calls, so its base
        /// address and timeout are fixed by SharedConfig at that moment.
        /// </summary>
        private static HttpClient mClient
        {
            get
            {
                if (_client == null)
                {
                    HttpClient httpClient = new HttpClient();
                    AndroidClientHandler androidHandler = new AndroidClientHandler();
                    HttpClient webservice = new HttpClient(androidHandler)
                    {
                        BaseAddress = new Uri(SharedConfig.ServiceEndpoint),
                        Timeout = TimeSpan.FromSeconds(mConnectionTimeOut)
                    };

                    _client = webservice;
                }

                return _client;
            }
        }

        /// <summary>
        /// Returns the raw response text, or an empty string when sending or reading fails. The
        /// loop runs at most twice: a TokenExpired reply decrements timesToRetry from 1 to 0 and
        /// continues, resending with whatever token the first reply's headers supplied. A second
        /// TokenExpired drops the count to -1, so the handler runs and the loop breaks. Any other
        /// outcome reaches the reset to -1 and ends the loop after one pass.
        /// </summary>
        public async Task<string> MakeRequest<T>(string methodUrl, string requestParams, LocalAuth pAuth, bool pDoCallReturnHandler = true)
        {
            string jsonContent = "";
            //Retry a request once so if the token expires we get a new token
            int timesToRetry = 1;
            while (timesToRetry >= 0)
            {
                try
                {
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    // SendRequest returns null when the LocalAuth user is not the current user or
                    // sending failed; reading Headers from that null then throws into the outer
                    // catch, so the method returns the empty string.
                    using (HttpResponseMessage result = await SendRequest<T>(methodUrl, requestParams, pAuth))
                    {
                        sw.Stop();

                        Console.WriteLine(" Elapsed {1} = {0} {2}", sw.Elapsed, methodUrl, requestParams);

                        // Runs before the body is read so a rotated token is captured even if the
                        // body cannot be parsed.
                        var updatedToken = UpdateTokenFromHeader(pAuth, result.Headers);

                        jsonContent = await result.Content.ReadAsStringAsync();

                        try
                        {
                            if (pDoCallReturnHandler)
                            {
                                // Parsing happens only when the handler is wanted; otherwise the
                                // raw text is returned without interpretation.
                                var packageReturn = JsonConvert.DeserializeObject<GenericSvcReturn<T>>(jsonContent);

                                if (packageReturn.Status == "TokenExpired")
                                {
                                    //we only want to handle a token expired once...
                                    if ((--timesToRetry) >= 0)
                                        continue;

                                    // Reached only on the second TokenExpired reply, so the
                                    // handler sees the expiry exactly once per call.
                                    await this.CallReturnHandler<T>(pAuth, packageReturn, updatedToken, !string.IsNullOrEmpty(updatedToken));
                                    break;
                                }
                                else
                                {
                                    // The last argument is true only when UpdateTokenFromHeader
                                    // returned a non-empty token; it returns the current static
                                    // token even when the response had none.
                                    await this.CallReturnHandler<T>(pAuth, packageReturn, updatedToken, !string.IsNullOrEmpty(updatedToken));
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (System.Net.WebException wex)
                {
                    MasterLogger.LogMsg("Web Request Exception", wex);
                    Console.WriteLine(wex.StackTrace);
                }
                catch (Exception e)
                {
                    Console.WriteLine("MakeRequest Exception==============" + e);
                }
                // Ends the loop after any pass that did not continue, including passes that threw.
                timesToRetry = -1;
            }

            return jsonContent;
        }

        /// <summary>
        /// Returns the token to use next: the current static token unless this response supplies an
        /// accepted replacement. When both tok_Issuance and tok_User are present, a Token header is
        /// taken only if its issuance is not older than AuthIssuance and the user matches the
        /// current user. Without them, any Token header is taken. The candidate then becomes the
        /// static token only if a tok_user header exists and the current user is 0 or equals that
        /// header value.
        /// </summary>
        private string UpdateTokenFromHeader(LocalAuth pAuth, HttpHeaders headers)
        {
            string authToken = WebServiceBase.AuthToken; //the current AuthToken regardless if it's apart of the response or not...

            if (pAuth != null)
            {
                IEnumerable<string> headerValues;
                string newAuthToken = string.Empty;

                if (headers.TryGetValues("tok_Issuance", out IEnumerable<string> values) && headers.TryGetValues("tok_User", out IEnumerable<string> hUser))
                {
                    //we need to track it this way incase we get a newer token by having 
                    //multiple requests in process we simply discard the older tokens
                    DateTime hIsssuance = DateTime.Now;
                    // When parsing fails, TryParseExact writes DateTime.MinValue, so the header
                    // then passes only while AuthIssuance is still at its starting value.
                    DateTime.TryParseExact(values.First(), "yyyy-MM-dd H:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out hIsssuance);

                    long userId = 0;
                    // A non-numeric user header parses to 0, which matches only when no user is
                    // current.
                    long.TryParse(hUser.First(), out userId);
                    if (hIsssuance >= AuthIssuance && userId == AccountHandler.GetCurrentUserId())
                    {
                        //if we have a NEWER Auth Token.
                        if (headers.TryGetValues("Token", out headerValues))
                            newAuthToken = headerValues.First();

                        //track the last issuance
                        AuthIssuance = hIsssuance;
                    }
                }
                else
                {
                    if (headers.TryGetValues("Token", out headerValues))
                        newAuthToken = headerValues.First();
                }

                // If we have a token, and it's our user.
                if (headers.TryGetValues("tok_user", out IEnumerable<string> headerValues2))
                {
                    string tok_user = headerValues2.First();
                    //this just makes sure we don't accidentaly log into another user.

                    if (!string.IsNullOrEmpty(newAuthToken) && (AccountHandler.GetCurrentUserId() == 0 || AccountHandler.GetCurrentUserId().ToString() == tok_user))
                    {
                        // This assignment only happens when a tok_user header is present and a
                        // new token was taken from this response.
                        authToken = newAuthToken;
                        WebServiceBase.AuthToken = newAuthToken;
                    }
                }
            }

            return authToken;
        }

        /// <summary>
        /// Returns default(T) on a non-success status, on an unreadable stream, or on any
        /// exception. Unlike MakeRequest it does not retry and does not run CallReturnHandler, and
        /// it deserializes with a default JsonSerializer rather than the instance date settings.
        /// </summary>
        public async Task<T> MakeRequestV2<T>(string methodUrl, string requestParams, LocalAuth pAuth)
        {
            T jsonContent = default(T);
            try
            {
                using (HttpResponseMessage result = await SendRequest<T>(methodUrl, requestParams, pAuth))
                {
                    if (result.IsSuccessStatusCode)
                    {
                        var updatedToken = UpdateTokenFromHeader(pAuth, result.Headers);

                        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                        sw.Start();

                        // The body is streamed because SendRequest completes once headers arrive,
                        // so the content has not been buffered yet.
                        var mStream = await result.Content.ReadAsStreamAsync();

                        sw.Stop();

                        Console.WriteLine(" Elapsed {1} = {0}", sw.Elapsed, methodUrl);

                        if (mStream == null || !mStream.CanRead)
                            return default(T);

                        using (StreamReader mSR = new StreamReader(mStream))
                        {
                            using (Newtonsoft.Json.JsonTextReader mJsonReader = new Newtonsoft.Json.JsonTextReader(mSR))
                            {
                                var serializer = new Newtonsoft.Json.JsonSerializer();
                                jsonContent = serializer.Deserialize<T>(mJsonReader);
                            }
                        }
                    }

                }
            }
            catch (System.Net.WebException wex)
            {
                MasterLogger.LogMsg("Web Request Exception", wex);
                Console.WriteLine(wex.StackTrace);
            }
            catch (Exception e)
            {
                Console.WriteLine("MakeRequest Exception==============" + e);
            }
            return jsonContent;
        }

        /// <summary>
        /// Posts requestParams as UTF-8 JSON to methodUrl plus a trailing slash, relative to the
        /// client's base address. It returns null on exceptions or when the LocalAuth belongs to a
        /// user other than the current one. The caller owns and must dispose the returned response;
        /// only the request is disposed here.
        /// </summary>
        public async Task<HttpResponseMessage> SendRequest<T>(string methodUrl, string requestParams, LocalAuth pAuth)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, methodUrl + "/"))
                {

                    request.SetTimeout(TimeSpan.FromSeconds(mConnectionTimeOut));
                    request.Content = new StringContent(requestParams, Encoding.UTF8, "application/json");

                    if (pAuth != null)
                    {
                        // Blocks requests made for a user who is no longer the signed-in one.
                        if (pAuth.UserId != AccountHandler.GetCurrentUserId())
                            return null;

                        #region SET HEADERS
                        // The static token is seeded from LocalAuth only while blank, so a token
                        // already rotated through response headers wins over the stored one.
                        if (string.IsNullOrWhiteSpace(WebServiceBase.AuthToken))
                        {
                            WebServiceBase.AuthToken = pAuth.Token;
                        }

                        if (string.IsNullOrWhiteSpace(WebServiceBase.Device))
                        {
                            WebServiceBase.Device = AccountHandler.GetFirebaseToken();
                        }

                        string deviceWidth = pAuth.DeviceWidth;
                        string deviceType = pAuth.DeviceType;

                        string appVersionName = "";
                        // The app's version name from the Android package manager, sent as
                        // AppVersion.
                        appVersionName = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionName;

                        var userAgentId = "";
                        // Booking builds always use their fixed identifier; other builds use the
                        // custom identifier, or an empty string when none is set.
                        switch (SharedConfig.AppType)
                        {
                            case Enums.APPTypes.Booking:
                                userAgentId = "Booking";
                                break;
                            default:
                                if (!string.IsNullOrEmpty(AccountHandler.CustomUserAgentIdentifer))
                                {
                                    userAgentId = AccountHandler.CustomUserAgentIdentifer;
                                }
                                break;
                        }
                        // User-agent values go on the shared client's default headers, so this
                        // check stops them piling up across calls; an empty identifier matches
                        // Contains and is never added.
                        if (!mClient.DefaultRequestHeaders.UserAgent.ToString().Contains(userAgentId))
                        {
                            mClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentId);
                        }

                        request.Headers.Add("Token", AuthToken);
                        request.Headers.Add("Device", Device);
                        request.Headers.Add("DeviceWidth", deviceWidth);
                        request.Headers.Add("PrevDevice", PreviousDeviceID);
                        request.Headers.Add("DeviceType", deviceType);
                        request.Headers.Add("AppVersion", appVersionName);
                        #endregion

                    }

                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    // ResponseHeadersRead lets the call return before the body is downloaded,
                    // which is why callers read Content themselves.
                    var response = await mClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead); 

                    return response;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("SendRequest Exception==============" + e);
            }
            return null;

        }

        /// <summary>
        /// WebRequest.Create defaults to GET, and no auth headers are added. The trimmed body is
        /// returned, or an empty string after a logged failure.
        /// </summary>
        public async Task<string> MakeThirdPartyRequest(string url)
        {
            string result = "";

            try
            {
                System.Net.HttpWebRequest fbRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));

                using (System.Net.WebResponse response = await fbRequest.GetResponseAsync())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        StreamReader mStreamReader = new StreamReader(stream);
                        result = mStreamReader.ReadToEnd().Trim();

                        mStreamReader.Close();
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                MasterLogger.LogMsg("Web Request Exception", wex);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("Exception(Make Request)", e);
            }
            return result;
        }
        /// <summary>
        /// Sends one multipart POST built from postData plus an optional file part named pData. The
        /// request stream and response are handled synchronously despite the async signature, and
        /// exceptions are not caught here, so they reach the caller.
        /// </summary>
        public async Task<string> MakeUploadRequest(LocalAuth pAuth, WebServiceUploadCallbacks progressCallback, string methodUrl, string filename, string mimeType, byte[] bytes, Dictionary<string, string> postData)
        {
            string result = "";
            // The full endpoint is built here because this request does not go through the shared
            // HttpClient and its base address.
            System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(SharedConfig.ServiceEndpoint + methodUrl + "/");
            webRequest.Method = "POST";
            if (pAuth != null)
            {
                #region SET HEADERS
                if (string.IsNullOrWhiteSpace(WebServiceBase.AuthToken))
                {
                    WebServiceBase.AuthToken = pAuth.Token;
                }

                string lToken = WebServiceBase.AuthToken;
                // Falls back to the Firebase token without storing it, unlike SendRequest, which
                // caches it in Device.
                string lDevice = !string.IsNullOrWhiteSpace(WebServiceBase.Device) ? WebServiceBase.Device : AccountHandler.GetFirebaseToken();
                string lDeviceWidth = pAuth.DeviceWidth;

                string lPreviousDeviceID = WebServiceBase.Device;
                string lDeviceType = pAuth.DeviceType;
                webRequest.Headers.Add("Token", lToken);
                webRequest.Headers.Add("Device", lDevice);
                webRequest.Headers.Add("DeviceWidth", lDeviceWidth);
                webRequest.Headers.Add("PrevDevice", lPreviousDeviceID);
                webRequest.Headers.Add("DeviceType", lDeviceType);
                #endregion
            }

            webRequest.KeepAlive = true;

            // The boundary must appear both in the Content-Type header and between every part, so
            // it is created once and passed to each writer.
            var boundary = MultipartFormBuilder.CreateFormDataBoundary();
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;

            var requestStream = webRequest.GetRequestStream();
            postData.WriteMultipartFormData(requestStream, boundary);
            if (bytes != null)
            {
                bytes.WriteMultipartFormData(requestStream, filename, progressCallback, boundary, mimeType, "pData");
            }
            // The closing delimiter is the boundary with two leading and two trailing dashes;
            // without it the server cannot find where the form ends.
            var boundarybytes = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "--");
            requestStream.Write(boundarybytes, 0, boundarybytes.Length);
            requestStream.Close();

            // Reading the response sends the body written above; the returned string is the raw
            // reply with no token handling or CallReturnHandler step.
            using (System.Net.WebResponse response = webRequest.GetResponse())
            {
                using (StreamReader stream2 = new StreamReader(response.GetResponseStream()))
                {
                    result = stream2.ReadToEnd();
                }
            }
            return result;
        }
    }
}
