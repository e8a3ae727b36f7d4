/*
 * Builds JSON request bodies for sign-in, account and profile operations, sends them to the
 * configured service and turns each reply string into a return model. Most methods either fill a
 * JsonObject by hand or fill a request model and serialize it with the Microsoft date settings,
 * wrap it under one request-named key, pass it to the shared WebServiceBase's MakeRequest, and
 * deserialize the reply. If parsing throws, they log it and return the empty object they started
 * with. Login alone opens its own HttpClient and reads a Token response header into the static
 * WebServiceBase.AuthToken, which Logout later clears; UpdateDeviceId writes the static Device and
 * PreviousDeviceID.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Net.Http;
using System.Text;
using TelleLio.Models.Models;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using SharedCore.Helper;
using SharedCore.JsonSerializers;
using SharedCore.SharedExtensions.ObjectExtensions;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.SharedExtensions.HttpRequestExtensions;

using TelleLio.Models.Helpers;
namespace SharedCore.WebServices
{
	public partial class WebHandler
	{
		/// <summary>
		/// Single shared instance, created by the static constructor and exposed through Instance.
		/// </summary>
		private static readonly WebHandler _instance;
		/// <summary>
		/// Static, so every WebHandler shares one WebServiceBase; every call except Login goes
		/// through its MakeRequest.
		/// </summary>
		private static WebServiceBase mWebService;
		public WebHandler ()
		{
		}
		/// <summary>
		/// The runtime runs a static constructor once, before the type is first used, so both
		/// statics are set before Instance or any method can read them.
		/// </summary>
		static WebHandler() 
		{
			_instance = new WebHandler();
			mWebService = new WebServiceBase ();
		}
		public static WebHandler Instance
		{
			get 
			{ 
				return _instance; 
			}
		}

		/// <summary>
		/// Used only by the methods that serialize request models. DateTime values are written in
		/// the Microsoft "\/Date(...)\/" form and TimeSpan values go through IsoTimeSpanConverter;
		/// the hand-built JsonObject bodies do not pass through these settings.
		/// </summary>
		private JsonSerializerSettings mMicrosoftDateFormatSettings = new JsonSerializerSettings
		{
			Converters = new List<JsonConverter> { new IsoTimeSpanConverter() },
			DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
		};

		/// <summary>
		/// Returns the parsed SvcReturn with Token filled from the response header, or null when
		/// the call fails before deserialization.
		/// </summary>
		public async Task<SvcReturn> Login(long pCompanyId, string pUserName, string pPassword, 
			string pDeviceId, string pDeviceType, long pAuthType)
		{
			SvcReturn ret = null;
			// AppId depends on the build type: for company 42, a branded app sends AppId 42 and
			// any other app type sends 0. The password is hashed with LocalAuth.HashPassword
			// before it is placed in the body.
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pCompanyId },
				{ "AppId", (SharedConfig.AppType == AppType.Branded) ? pCompanyId : 0 },
				{ "UserName", pUserName },
				{ "Password", LocalAuth.HashPassword(pPassword)},
                { "DeviceId", pDeviceId},
                { "DeviceType", pDeviceType},
                { "AuthType", pAuthType},
				{"Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};
			// The server expects the fields nested under the request name, e.g.
			// {"LoginRequest":{"CompanyId":42,...}}; the other methods follow the same wrapping.
			JsonObject wrap = new JsonObject
			{
				{ "LoginRequest", json }
			};

			string methodName = "Login";
			// Cleared before sending, so a failed login or a reply without a Token header leaves
			// no token from an earlier session in the shared state.
			WebServiceBase.AuthToken = ""; //clear for when we login again

			// The device id is stored in shared static state before the request, so it stays set
			// even if the login fails.
			WebServiceBase.Device = pDeviceId;
			string rawResponse = "";
			try
			{
				// The client is built with the Android handler, which ties this path to Android;
				// the base address comes from SharedConfig.
				System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(new Xamarin.Android.Net.AndroidClientHandler() );
				client.BaseAddress = new Uri(SharedConfig.ServiceEndpoint);
				client.Timeout = TimeSpan.FromSeconds(30);
				// A relative path such as "Login/" is resolved against BaseAddress, so the
				// endpoint value decides the full URL.
				var method = methodName + "/";
				var request = new HttpRequestMessage(HttpMethod.Post, method);
                // The 30-second limit is applied both to the client and to this request through
                // the SetTimeout extension.
                request.SetTimeout(TimeSpan.FromSeconds(30));
				request.Content = new StringContent(wrap.ToString(), 
					Encoding.UTF8, 
					"application/json"); //CONTENT-TYPE header

				var t = client.SendAsync(request);
				var result = t.Result;
				rawResponse = await result.Content.ReadAsStringAsync();
				ret = JsonConvert.DeserializeObject<SvcReturn>(rawResponse);
				// The header is read only when the body is non-empty. If the reply has a body but
				// no Token header, both ret.Token and the shared AuthToken stay as they were.
				if (!string.IsNullOrEmpty(rawResponse))
				{
					var headers = result.Headers;
					IEnumerable<string> values;
					var tokenValue = "";
					if (headers.TryGetValues("Token", out values))
					{
						// Only the first value of the Token header is used.
						tokenValue = values.First();
						ret.Token = tokenValue;
						WebServiceBase.AuthToken = tokenValue;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception from sending, reading or parsing ends up here. What is returned is
				// whatever ret held at that point: null if the failure came before
				// deserialization.
				MasterLogger.LogMsg("Exception(Make Request)", ex);
			}

			return ret;
		}

		internal async Task UpdateDeviceId(LocalAuth auth)
		{
		}


		/// <summary>
		/// Unlike Login, the password is taken as stored in LocalAuth and is not passed through
		/// HashPassword here.
		/// </summary>
		public async Task<SvcReturn> Logout(LocalAuth pAuth, string pDeviceId)
		{
			SvcReturn ret = new SvcReturn ();
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", (SharedConfig.AppType == AppType.Branded) ? pAuth.CompanyId : 0 },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password},
				{ "DeviceId", pDeviceId},
				{"Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};
			JsonObject wrap = new JsonObject {
				{ "LogoutRequest", json }
			};

				// This call is outside the try block, so an exception thrown by MakeRequest
				// reaches the caller and is not logged here.
				string response = await mWebService.MakeRequest<SvcReturn> ("Logout", wrap.ToString (), pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
					// A non-null reply clears the locally stored token for this company and user.
					if (ret != null)
					{
						//clear the token
						pAuth.UpdateToken(pAuth.CompanyId, pAuth.UserName, "");
					}
				// The shared token is cleared whenever deserialization does not throw, even when
				// the reply parsed to null.
				WebServiceBase.AuthToken =""; //clear for next time

			} 
			catch (Exception ex)
			{
				MasterLogger.LogMsg("Logout Failed", ex);
			}

			return ret;
		}

		/// <summary>
		/// Overwrites CompanyId, AppId and Lang on the caller's own request object before sending.
		/// No LocalAuth is passed to MakeRequest.
		/// </summary>
		public async Task<SvcReturn> ForgotPassword (long pCompanyId, ForgotPwdRequest pRequest)
		{
			SvcReturn ret = new SvcReturn();

			ForgotPwdRequest req = pRequest;
			req.CompanyId = pCompanyId;
			req.AppId = (SharedConfig.AppType == AppType.Branded)? pCompanyId : 0;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			// Serialized as an anonymous wrapper, so the property name becomes the outer key:
			// {"ForgotPwdRequest":{...}}.
			string json = JsonConvert.SerializeObject(new { ForgotPwdRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<SvcReturn> ("ForgotPwd", json);
			try
			{
				// If parsing throws, ret keeps the empty SvcReturn created at the start, so the
				// caller gets an empty object instead of null. The other methods below use the
				// same pattern.
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("ForgotPassword Failed", ex);
			}

			return ret;
		}

		/// <summary>
		/// AppId is copied from pAuth rather than worked out from the app type. The old and new
		/// passwords are both hashed, and the token is passed in separately rather than read from
		/// pAuth.
		/// </summary>
		public async Task<SvcReturn> ChangePassword (LocalAuth pAuth, string pToken, string pOldPw, string pNewPw)
		{
			SvcReturn ret = new SvcReturn();

			JsonObject json = new JsonObject
			{
				{ "CompanyId", pAuth.CompanyId},
				{ "AppId", pAuth.AppId},
				{ "UserName", pAuth.UserName},
				{ "OldPassword", LocalAuth.HashPassword(pOldPw)},
				{ "NewPassword", LocalAuth.HashPassword(pNewPw)},
				{"Token", pToken},
				{"Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};
			JsonObject wrap = new JsonObject {
				{ "ChangePwdRequest", json }
			};

			string response = await mWebService.MakeRequest<SvcReturn> ("ChangePwd", wrap.ToString (), pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("ChangePassword Failed", ex);
			}

			return ret;
		}

		/// <summary>
		/// Sends a full registration record; the password is hashed, and the device language goes
		/// under PreferredLanguage instead of Lang.
		/// </summary>
		public async Task<SvcReturn> Register(long accountType, string userName, string countryCode, string phoneNumber, 
			string password, string fname, string lname, DateTime? pBirthdate, string email, string addr1, 
			string addr2, string addr3, string city, string state, string country, string zip, 
			string timezone, string referralCode, long companyId, string authToken)
		{
			SvcReturn ret = new SvcReturn();
			JsonObject json = new JsonObject
			{
				{ "AccountType", accountType},
				{ "UserName", userName},
				{ "Password", LocalAuth.HashPassword(password)},
				{ "FirstName", fname},
				{ "LastName", lname},
				{ "Email", email},
				{ "CountryCode", countryCode},
				{ "Phone", phoneNumber},
				{ "Address1", addr1},
				{ "Address2", addr2},
				{ "Address3", addr3},
				{ "City", city},
				{ "State", state},
				{ "Country", country},
				{ "Zip", zip},
				{ "TimeZone", timezone},
				{ "ReferralCode", referralCode},
				{ "CompanyId", companyId},
				{ "AppId", (SharedConfig.AppType == AppType.Branded) ? companyId : 0},
				{ "PreferredLanguage", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()},
				{ "Token", authToken}
			};
			// Birthday is added only when a value was given, formatted by StringFormatHelper;
			// otherwise the key is left out of the body entirely.
			if (pBirthdate.HasValue)
			{
				json.Add("Birthday", StringFormatHelper.GetJsonFormatString(pBirthdate.Value));
			}
			
			JsonObject wrap = new JsonObject {
				{ "RegisterRequest", json }
			};

			// Sent without a LocalAuth, with the caller-supplied authToken carried inside the
			// body.
			string response = await mWebService.MakeRequest<SvcReturn> ("Register", wrap.ToString ());
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("Register Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// The activation token is a long here and is sent as a number, not a string.
		/// </summary>
		public async Task<SvcReturn> Activate (
			long pCompanyId, 
			string pUserName, 
			string pPassword,
			long pToken)
		{
			SvcReturn ret = new SvcReturn();
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pCompanyId},
				{ "AppId", (SharedConfig.AppType == AppType.Branded) ? pCompanyId : 0},
				{ "UserName", pUserName},
				{ "Password", LocalAuth.HashPassword(pPassword)},
				{ "Token", pToken},
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()},
			};
			
			JsonObject wrap = new JsonObject {
				{ "ActivateRequest", json }
			};

			string response = await mWebService.MakeRequest<SvcReturn> ("Activate", wrap.ToString ());
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("Activate Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Same shape as Activate but without a token; the password is hashed before sending.
		/// </summary>
		public async Task<SvcReturn> ResendActivation (
			long pCompanyId, 
			string pUserName, 
			string pPassword
		)
		{
			SvcReturn ret = new SvcReturn();
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pCompanyId},
				{ "AppId", (SharedConfig.AppType == AppType.Branded) ? pCompanyId : 0},
				{ "UserName", pUserName},
				{ "Password", LocalAuth.HashPassword(pPassword)},
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};
			
			JsonObject wrap = new JsonObject {
				{ "ResendActivationRequest", json }
			};

			string response = await mWebService.MakeRequest<SvcReturn> ("ResendActivation", wrap.ToString ());
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("ResendActivation Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// The old and new device values are stored in shared static state before the request is
		/// made, so they remain set even if the request or parsing fails.
		/// </summary>
		public async Task<SvcReturn> UpdateDeviceId(LocalAuth pAuth, string oldToken, string newToken)
		{
			SvcReturn ret = new SvcReturn();
			UpdateDeviceRequest request = new UpdateDeviceRequest ();
			request.CompanyId = pAuth.CompanyId;
			request.AppId = pAuth.AppId;
			request.UserName = pAuth.UserName;
			request.Password = pAuth.Password;
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			WebServiceBase.Device = newToken;
			WebServiceBase.PreviousDeviceID = oldToken;

			// The request model carries only account fields and language; the device values are
			// not in this body, only in the shared state set above.
			string json = JsonConvert.SerializeObject(new { UpdateDeviceRequest = request },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<SvcReturn> ("UpdateDeviceId", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<SvcReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("UpdateDeviceId Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Credentials come straight from pAuth, with the stored password sent unchanged.
		/// </summary>
		public async Task<BICompanyReturn> GetCompanyProfile (LocalAuth pAuth)
		{
			BICompanyReturn ret = new BICompanyReturn ();
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", pAuth.AppId },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password},
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};
			JsonObject wrap = new JsonObject {
				{ "CompanyProfileRequest", json }
			};

			string response = await mWebService.MakeRequest<BICompanyReturn> ("GetCompanyProfile", wrap.ToString (), pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BICompanyReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Overwrites the account fields on the caller's request object, so the same object passed
		/// in is what gets serialized.
		/// </summary>
		public async Task<BICompanyReturn> UpdateCompanyProfile (LocalAuth pAuth, TelleLio.Models.RequestModels.Impl.UpdateCompanyProfileRequest pRequest)
		{
			BICompanyReturn ret = new BICompanyReturn ();
			UpdateCompanyProfileRequest req = pRequest;
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			string json = JsonConvert.SerializeObject(new { UpdateCompanyProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BICompanyReturn> ("UpdateCompanyProfile", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BICompanyReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("UpdateCompanyProfile Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Unlike the other calls, the body is not wrapped under a request name: company 42 is sent
		/// as {"CompanyId":42}.
		/// </summary>
		public async Task<BICompanyGenericReturn> ValidateForGenericApp (long pCompanyId)
		{
			BICompanyGenericReturn ret = new BICompanyGenericReturn ();

			string json = JsonConvert.SerializeObject(new { CompanyId = pCompanyId},mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BICompanyGenericReturn> ("ValidateForGenericApp", json);
			try
			{
				ret = JsonConvert.DeserializeObject<BICompanyGenericReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("ValidateForGenericApp Failed", ex);
			}
			return ret;
		}

		public async Task<BIUserReturn> GetMyProfile (LocalAuth pAuth)
		{
			BIUserReturn ret = new BIUserReturn ();
			JsonObject json = new JsonObject
			{
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", pAuth.AppId },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password},
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()}
			};

			JsonObject wrap = new JsonObject {
				{ "GetMyProfileRequest", json }
			};


				// The JsonObject itself is passed rather than its string form as in the other
				// calls, so a different MakeRequest overload or conversion handles it.
				string response = await mWebService.MakeRequest<BIUserReturn> ("GetMyProfile", wrap, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BIUserReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetMyProfile Failed", ex);
			}
			return ret;
		}
		/// <summary>
		/// Fills the account fields on the caller's request and sends it under the
		/// UpdateProfileRequest key.
		/// </summary>
		public async Task<BIUserReturn> UpdateMyProfile (LocalAuth pAuth, UpdateProfileRequest pRequest)
		{
			BIUserReturn ret = new BIUserReturn ();

			UpdateProfileRequest req = pRequest;
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			string json = JsonConvert.SerializeObject(new { UpdateProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BIUserReturn> ("UpdateMyProfile", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BIUserReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("UpdateMyProfile Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Builds the same body as UpdateMyProfile; only the endpoint name differs.
		/// </summary>
		public async Task<BIUserReturn> UpdateProfileFor (LocalAuth pAuth, UpdateProfileRequest pRequest)
		{
			BIUserReturn ret = new BIUserReturn ();
			UpdateProfileRequest req = pRequest;
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			string json = JsonConvert.SerializeObject(new { UpdateProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BIUserReturn> ("UpdateProfileFor", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BIUserReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("UpdateProfileFor Failed", ex);
			}
			return ret;
		}

		public async Task<BIUserReturn> GetProfilePhotoFor (LocalAuth pAuth, long pUserId)
		{
			BIUserReturn ret = new BIUserReturn ();
			GetProfileRequest req = new GetProfileRequest ();
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();
			// The profile being asked for is the one with pUserId, while the credentials stay
			// those of the signed-in pAuth user.
			req.TargetUserId = pUserId;

			// A null password is only written to the console; the request is still built and sent.
			if (req.Password == null)
			{
				System.Console.WriteLine("Error -- password is null");
			}

			string json = JsonConvert.SerializeObject(new { GetProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BIUserReturn> ("GetProfilePhotoFor", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BIUserReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetProfilePhotoFor Failed", ex);
			}
			return ret;
		}

		public async Task<BIUserReturn> GetProfilePhotosFor (LocalAuth pAuth, List<long> pUserIds)
		{
			BIUserReturn ret = new BIUserReturn ();
			GetProfilesRequest req = new GetProfilesRequest ();
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();
			// The caller's list is assigned by reference, so changes made to it before
			// serialization show up in the body.
			req.TargetUserIds = pUserIds;

			string json = JsonConvert.SerializeObject(new { GetProfilesRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BIUserReturn> ("GetProfilePhotosFor", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BIUserReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetProfilePhotosFor Failed", ex);
			}
			return ret;
		}

		public async Task<BICompanyReturn> GetCompanyStaff(LocalAuth pAuth)
		{
			BICompanyReturn ret = new BICompanyReturn ();
			// Reuses the company profile request model; only the endpoint name tells the server to
			// return staff.
			TelleLio.Models.RequestModels.Impl.CompanyProfileRequest req = new CompanyProfileRequest ();
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			string json = JsonConvert.SerializeObject(new { CompanyProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BICompanyReturn> ("GetCompanyStaff", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BICompanyReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetCompanyStaff Failed", ex);
			}
			return ret;
		}

		/// <summary>
		/// Same body as GetCompanyStaff; only the endpoint name differs.
		/// </summary>
		public async Task<BICompanyReturn> GetCompanyStaffNoServices(LocalAuth pAuth)
		{
			BICompanyReturn ret = new BICompanyReturn ();
			TelleLio.Models.RequestModels.Impl.CompanyProfileRequest req = new CompanyProfileRequest ();
			req.CompanyId = pAuth.CompanyId;
			req.AppId = pAuth.AppId;
			req.UserName = pAuth.UserName;
			req.Password = pAuth.Password;
			req.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			string json = JsonConvert.SerializeObject(new { CompanyProfileRequest = req },mMicrosoftDateFormatSettings);

			string response = await mWebService.MakeRequest<BICompanyReturn> ("GetCompanyStaffNoServices", json, pAuth);
			try
			{
				ret = JsonConvert.DeserializeObject<BICompanyReturn>(response);
			}
			catch (Exception ex)
			{
				MasterLogger.LogMsg("GetCompanyStaffNoServices Failed", ex);
			}
			return ret;
		}

	}
}
