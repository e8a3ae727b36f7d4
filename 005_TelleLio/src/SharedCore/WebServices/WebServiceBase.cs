/*
 * Sends JSON or multipart POST requests to the configured service endpoint and processes the
 * replies. JSON calls go through SendRequest, which adds auth and device headers from static
 * fields and sends on one lazily built, shared HttpClient. MakeRequest returns the reply text,
 * takes up any refreshed token from the response headers, retries once on TokenExpired and passes
 * the parsed result to CallReturnHandler; MakeRequestV2 deserializes the body straight into T.
 * AuthToken, Device and AuthIssuance are static, so a token refreshed by one call is sent by every
 * later call. Uploads and third-party fetches use HttpWebRequest instead of the shared client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Xamarin.Android.Net;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Helpers;
using SharedCore.Helper;
using SharedCore.JsonSerializers;
using SharedCore.Models;

using System.Threading.Tasks;
using Console = System.Console;
using Application = Android.App.Application;
using Exception = System.Exception;
using static System.String;
using SharedCore.SharedExtensions;

namespace SharedCore.WebServices
{

	public class WebServiceBase
	{

		/// <summary>
		/// Sixty seconds, used both as the shared client's overall timeout and as the per-request
		/// timeout in SendRequest.
		/// </summary>
		private static int mConnectionTimeOut = 60000;
		/// <summary>
		/// Filled from pAuth.Token only while blank, and afterwards replaced only by a token that
		/// UpdateTokenFromHeader accepts.
		/// </summary>
		public static string AuthToken = "";
		public static string Device = "";
		public static string PreviousDeviceID = "";
		private JsonSerializerSettings mMicrosoftDateFormatSettings;
		private int uploadTimeout;
		private int downloadTimeout;
		//this static variable prevents each call to return "Unauthorized" at the same time. 

		/// Keeps track of the latest authentication issuing time. Any token attached to an http request with a lower issuing date will have it's updating shortcircuited.
		public static DateTime AuthIssuance;
		private static HttpClient _client;


		public WebServiceBase()
		{
			mMicrosoftDateFormatSettings = new JsonSerializerSettings
			{
				Converters = new List<JsonConverter> { new IsoTimeSpanConverter() },
				DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
			};
			uploadTimeout = 900000;
			downloadTimeout = 900000; //15 mins
		}

		/// <summary>
		/// A null pRet does nothing. Status is checked before SubStatus, so OutOfDate is handled
		/// only when Status is neither Unauthorized nor TokenExpired.
		/// </summary>
		public async Task CallReturnHandler<T>(LocalAuth pAuth, GenericSvcReturn<T> pRet, string pAuthToken, bool updateToken)
		{
			if (pRet != null)
			{
				if (pRet.Success)
				{
					await DataHelper.UpdateUserMetaData(pRet);
					var appCompService = await APPCompanyService.NewService();
					await appCompService.UpdateCompanyMetaData(pAuth, pRet);
					if (pRet.LastUpdate != null && pAuth != null)
					{
						DataHelper.SaveCachedData(pRet.LastUpdate, "last_updates.txt", pAuth.UserId);
					}

					// update the token if we got a new one back from the server
					if (updateToken && !IsNullOrEmpty(pAuthToken))
					{
						// Runs only when the caller passes updateToken and a non-empty token,
						// which MakeRequest derives from the same header value.
						pAuth.UpdateToken(pAuth.CompanyId, pAuth.UserName, pAuthToken);
					}
				}
				else if (pRet.Status == "Unauthorized")
				{
					AccountHandler.HandleUnauthorized(pAuth);
				}
				else if (pRet.Status == "TokenExpired")
				{
					// An expiry reply for a user other than the one now signed in is ignored.
					if (pRet.UserId == AccountHandler.GetCurrentUserId())
					{
						AccountHandler.HandleTokenExpired(pAuth);
					}
				}
				else if (pRet.SubStatus == "OutOfDate")
				{
					AccountHandler.HandleOutOfDate();
				}
			}
		}


		/// <summary>
		/// Make a request to the API
		/// </summary>
		/// <param name="methodUrl">special url postfix indicating a particular API </param>
		/// <param name="requestParams">query object attached as JSON</param>
		/// <returns></returns>
		public async Task<string> MakeRequest<T>(string methodUrl, JsonObject requestParams, LocalAuth pAuth, bool pDoCallReturnHandler = true)
		{
			// The JsonObject is serialized to text; a null requestParams throws here before any
			// request is made.
			var jsonContent = await MakeRequest<T>(methodUrl, requestParams.ToString(), pAuth, pDoCallReturnHandler);
			return jsonContent;
		}


		private static HttpClient mClient
		{
			get
			{
				if (_client == null)
				{

					HttpClient httpClient = new HttpClient();
					httpClient = new HttpClient(new AndroidClientHandler());
					// all paths should now be relative to this address
					httpClient.BaseAddress = new Uri(SharedConfig.ServiceEndpoint);
					// The base address and timeout are fixed the first time the client is built.
					// Later changes to the endpoint or the timeout field do not reach it.
					httpClient.Timeout = TimeSpan.FromMilliseconds(mConnectionTimeOut);
					_client = httpClient;
					return httpClient;
				}
				return _client;
			}
		}

		public async Task<string> MakeRequest<T>(string methodUrl, string requestParams, LocalAuth pAuth, bool pDoCallReturnHandler = true)
		{
			var jsonContent = "";

			// Allows two attempts. On the first TokenExpired reply, 1 > 0 passes, the counter
			// drops to 0 and the loop repeats. On a second one, 0 > 0 fails, the counter drops to
			// -1, and the handler runs once before returning.
			var timesToRetry = 1; // +one initial attempt
			while (timesToRetry >= 0)
			{
				try
				{
					var sw = new Stopwatch();
					sw.Start();
					// SendRequest can return null (user mismatch or an exception). Reading Headers
					// then throws, the outer catch takes it, and the method returns an empty
					// string.
					using (var result = await SendRequest<T>(methodUrl, requestParams, pAuth))
					{
						sw.Stop();
						Console.WriteLine(" Elapsed {1} = {0}", sw.Elapsed, methodUrl);
						// The token is taken from the headers before the body is read, whatever
						// the status code.
						var updatedToken = UpdateTokenFromHeader(pAuth, result.Headers);

						jsonContent = await result.Content.ReadAsStringAsync();
						try
						{
							if (pDoCallReturnHandler)
							{
								// If the text is not valid JSON or parses to null, the inner catch
								// returns the raw text without calling the handler.
								var jsonDeserialized = JsonConvert.DeserializeObject<GenericSvcReturn<T>>(jsonContent);
								if (jsonDeserialized.Status == "TokenExpired")
								{
									if (timesToRetry-- > 0)
										continue;

									await CallReturnHandler(pAuth, jsonDeserialized, updatedToken, !IsNullOrEmpty(updatedToken));
									return jsonContent;
								}
								await CallReturnHandler(pAuth, jsonDeserialized, updatedToken, !IsNullOrEmpty(updatedToken));

							}
							return jsonContent;

						}
						catch (Exception)
						{
							// The raw reply is returned even when the handler itself throws.
							return jsonContent;
						}
					}
				}
				catch (WebException e)
				{
					MasterLogger.LogMsg("Web Request Exception", e);
					Console.WriteLine(e.StackTrace);
				}
				catch (Exception e)
				{
					Console.WriteLine("MakeRequest Exception==============" + e);
				}
				// ALWAYS exit the while loop at the end of each loop
				timesToRetry = -1;
			}

			return jsonContent;
		}

		/// <summary>
		/// Returns the static AuthToken unless a new token is accepted. With issuance and user
		/// headers present, the Token header is taken only if its issuance is not older than
		/// AuthIssuance and the user is the current user. Without those headers, the Token header
		/// is taken as is. Either way, the token is stored only if a user header is present and
		/// matches the current user, or the current user id is 0.
		/// </summary>
		private string UpdateTokenFromHeader(LocalAuth pAuth, HttpHeaders headers)
		{
			var authToken = AuthToken;
			if (pAuth != null)
			{
				IEnumerable<string> t; // New token
				IEnumerable<string> d; // Security timestamp
				IEnumerable<string> u; // User Id

				var newToken = string.Empty;
				if (headers.TryGetValues("tok_Issuance", out d) && headers.TryGetValues("tok_User", out u))
				{
					var newUpdate = DateTime.Now;
					// A failed parse sets newUpdate to DateTime.MinValue. That passes the check
					// below only while AuthIssuance still holds its default MinValue.
					DateTime.TryParseExact(d.First(), "yyyy-MM-dd H:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out newUpdate);
					long authUser = 0;
					// A missing or non-numeric user id leaves 0, which matches only when no user
					// is current.
					long.TryParse(u.First(), out authUser);

					if (newUpdate >= AuthIssuance && authUser == AccountHandler.GetCurrentUserId())
					{
						if (headers.TryGetValues("Token", out t))
						{
							newToken = t.First();
						}
						AuthIssuance = newUpdate;
					}
				}
				else if (headers.TryGetValues("Token", out t))
				{
					newToken = t.First();
				}
				// Header lookups ignore case, so this finds the same header as tok_User above.
				if (headers.TryGetValues("tok_user", out var x))
				{
					var user = x.First();
					if (!IsNullOrEmpty(newToken) && (AccountHandler.GetCurrentUserId() == 0 || AccountHandler.GetCurrentUserId().ToString() == user))
					{
						authToken = newToken;
						WebServiceBase.AuthToken = newToken;
					}
				}
			}

			return authToken;
		}

		/// <summary>
		/// Returns default(T) on a non-success status, a null or unreadable body, or any exception,
		/// including a null reply from SendRequest. The body is deserialized with default
		/// serializer settings.
		/// </summary>
		public async Task<T> MakeRequestV2<T>(string methodUrl, string requestParams, LocalAuth pAuth)
		{
			T jsonContent = default(T);
			try
			{
				using (var result = await SendRequest<T>(methodUrl, requestParams, pAuth))
				{
					if (result.IsSuccessStatusCode)
					{
						// Unlike MakeRequest, a token is taken up only from successful replies.
						var updatedToken = UpdateTokenFromHeader(pAuth, result.Headers);
						var sw = new Stopwatch();
						sw.Start();
						using (var resultContent =await result.Content.ReadAsStreamAsync()) {
							sw.Stop();
							Console.WriteLine (" Elapsed {1} = {0}", sw.Elapsed, methodUrl);
							if (resultContent != null && resultContent.CanRead) {
								using (var streamReader = new StreamReader (resultContent)) {
									using (JsonTextReader jtr = new JsonTextReader (streamReader)) {
										Newtonsoft.Json.JsonSerializer js = new Newtonsoft.Json.JsonSerializer ();
										jsonContent = js.Deserialize<T> (jtr);
									}
								}
							} else {
								return default(T);
							}
						}
					}
				}
			}
			catch (WebException e)
			{
				MasterLogger.LogMsg("Web Request Exception", e);
				Console.WriteLine(e.StackTrace);
			}
			catch (Exception e)
			{
				Console.WriteLine("MakeRequest Exception==============" + e);
			}
			return jsonContent;
		}

		/// <summary>
		/// Posts to methodUrl plus a trailing slash, relative to the client's base address. Returns
		/// null on a user mismatch or any exception. When pAuth is null, only the body is sent,
		/// with no auth or device headers.
		/// </summary>
		public async Task<HttpResponseMessage> SendRequest<T>(string methodUrl, string requestParams, LocalAuth pAuth)
		{
			try
			{
				using (var request = new HttpRequestMessage(HttpMethod.Post, methodUrl + "/"))
				{
					request.SetTimeout(TimeSpan.FromMilliseconds(mConnectionTimeOut));
					request.Content = new StringContent(requestParams, Encoding.UTF8, "application/json");

					if (pAuth != null)
					{
						//because token holders are static, we don't want a user who just logged out still using the previous users token.
						if (pAuth.UserId != AccountHandler.GetCurrentUserId())
						{
							return null;
						}

						// Once set, the static token wins over pAuth.Token for every later call.
						if (IsNullOrWhiteSpace(WebServiceBase.AuthToken))
						{
							WebServiceBase.AuthToken = pAuth.Token;
						}

						if (IsNullOrWhiteSpace(WebServiceBase.Device))
						{
							WebServiceBase.Device = AccountHandler.GetFirebaseToken();
						}

						var deviceWidth = pAuth.DeviceWidth;
						var deviceType = pAuth.DeviceType;

						String appVersion = "";
						appVersion = Application.Context.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName;

						// update the user agent string
						var userAgent = "";
						// Booking takes precedence over a custom identifier; with neither,
						// userAgent stays empty.
						if (SharedConfig.AppType == AppType.Booking)
						{
							userAgent = "Booking";
						}
						else if (!IsNullOrEmpty(AccountHandler.CustomUserAgentIdentifer))
						{
							userAgent = AccountHandler.CustomUserAgentIdentifer;
						}
						// Default headers persist on the shared client, so this check stops the
						// same agent from being appended on every call. An empty userAgent is
						// always contained, so it is never added.
						if (!mClient.DefaultRequestHeaders.UserAgent.ToString().Contains(userAgent))
						{
							mClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
						}

						request.Headers.Add("Token", WebServiceBase.AuthToken);
						request.Headers.Add("Device", WebServiceBase.Device);
						request.Headers.Add("DeviceWidth", deviceWidth);
						request.Headers.Add("PrevDevice", WebServiceBase.PreviousDeviceID);
						request.Headers.Add("DeviceType", deviceType);
						request.Headers.Add("AppVersion", appVersion);
					}

					var sw = new Stopwatch();
					sw.Start();
					// ResponseHeadersRead returns once the headers arrive, with the body still on
					// the connection. Callers must dispose the response, as both callers do with
					// using.
					var result = await mClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

					return result;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("SendRequest Exception==============" + e);
			}
			return null;
		}

		/// <summary>
		/// Fetches an absolute URL with no auth headers. Returns the trimmed body, or an empty
		/// string after logging any failure.
		/// </summary>
		public async Task<String> MakeThirdPartyRequest(string url)
		{
			string result = "";
			try
			{
				var webrequest = (HttpWebRequest)WebRequest.Create(url);
				using (var webResponse = await webrequest.GetResponseAsync())
				{
					using (var stream = webResponse.GetResponseStream())
					{
						var streamReader = new StreamReader(stream);
						result = streamReader.ReadToEnd().Trim();
						streamReader.Close();
					}
				}
			}
			catch (WebException e)
			{
				MasterLogger.LogMsg("Web Request Exception", e);
			}
			catch (Exception e)
			{
				MasterLogger.LogMsg("Exception(Make Request)", e);
			}
			return result;
		}

		/// <summary>
		/// Writes the postData fields first, then the file as part pData when bytes is non-null,
		/// then the closing boundary. There is no catch here, so stream errors and non-success
		/// responses surface to the caller as exceptions.
		/// </summary>
		public async Task<string> MakeUploadRequest(LocalAuth pAuth, WebServiceUploadCallbacks progressCallback, string methodUrl, string filename, string mimeType, byte[] bytes, Dictionary<string, string> postData)
		{
			var strResponseValue = "";
			var request = (HttpWebRequest)WebRequest.Create(SharedConfig.ServiceEndpoint + methodUrl + "/");
			request.Method = "POST";

			if (pAuth != null)
			{
				if (IsNullOrWhiteSpace(WebServiceBase.AuthToken))
				{
					WebServiceBase.AuthToken = pAuth.Token;
				}

				var tokenart = WebServiceBase.AuthToken;
				// Falls back to the push token for this request without storing it in the static
				// Device field.
				var mytempdevice = (!IsNullOrWhiteSpace(WebServiceBase.Device)) ? WebServiceBase.Device : AccountHandler.GetFirebaseToken();
				var dwidth = pAuth.DeviceWidth;
				var prevdevice = WebServiceBase.Device;
				var devicetype = pAuth.DeviceType;

				request.Headers.Add("Token", tokenart);
				request.Headers.Add("Device", mytempdevice);
				request.Headers.Add("DeviceWidth", dwidth);
				request.Headers.Add("PrevDevice", prevdevice);
				request.Headers.Add("DeviceType", devicetype);
			}
			request.KeepAlive = true;

			var mpfdBoundary = MultipartFormBuilder.CreateFormDataBoundary();
			request.ContentType = "multipart/form-data; boundary=" + mpfdBoundary;

			var requestStream = request.GetRequestStream();

			postData.WriteMultipartFormData(requestStream, mpfdBoundary);

			if (bytes != null)
			{
				bytes.WriteMultipartFormData(requestStream, filename, progressCallback, mpfdBoundary, mimeType, "pData");
			}

			// The closing boundary marks the end of the multipart body; without it, the form
			// cannot be parsed to its end.
			var trailer = Encoding.UTF8.GetBytes("--" + mpfdBoundary + "--");
			requestStream.Write(trailer, 0, trailer.Length);
			requestStream.Close();

			// The response is fetched synchronously; only the body read is awaited.
			using (var response = request.GetResponse())
			{
				using (var stream2 = new StreamReader(response.GetResponseStream()))
				{
					strResponseValue = await stream2.ReadToEndAsync();
				}
			}
			return strResponseValue;
		}


	}
}
