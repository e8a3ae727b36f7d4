using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Json;
using Plugin.Connectivity;



using TelleLio.Models.Models;
using TelleLio.Models.RequestModels;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.Helper;
using SharedCore.NotificationSvc;
using SharedCore.AuthServices;
using SharedCore.Constants;
using SharedCore.SharedExtensions;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        // Singleton Stuff
        #region Singleton/ctor/Destructors
        // This is used to keep track of our Singleton (Instance) of the Handler.
        private static readonly WebHandler _instance;

        private static WebServiceBase mWebService;

        // ctor
        static WebHandler()
        {
            _instance = new WebHandler();
            mWebService = new WebServiceBase();
        }

        // JSON Serialization settings
        private JsonSerializerSettings mMicrosoftDateFormatSettings;

        public WebHandler()
        {
            JsonSerializerSettings mDateFormatSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter>
                {
                    new SharedCore.JsonSerializers.IsoTimeSpanConverter()
                },
                DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
            };

            mMicrosoftDateFormatSettings = mDateFormatSettings;
        }

        // Property to get the Instance of the Handler.
        public static WebHandler Instance
        {
            get { return _instance; }
        }


        #endregion


        #region Account

        public async Task<SvcReturn> Login(long pCompanyId, string pUserName, string pPassword, string pDeviceId, string pDeviceType, long pAuthType)
        {

            SvcReturn ret = null;

            var inner = new JsonObject
            {
                { "CompanyId", pCompanyId },
                { "AppId", SharedConfig.AppType == AppType.Branded ? pCompanyId : 0},
                { "UserName", pUserName },
                { "Password", LocalAuth.HashPassword(pPassword) },
                { "DeviceId", pDeviceId },
                { "DeviceType", pDeviceType },
                { "AuthType", pAuthType },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "LoginRequest", inner }
            };

            string svcMethod = "Login";

            WebServiceBase.AuthToken = "";
            WebServiceBase.Device = pDeviceId;
            string str = "";

            try
            {
                HttpClient client = new HttpClient();

#if (__ANDROID__)
                client = new HttpClient(new Xamarin.Android.Net.AndroidClientHandler());
#endif

                client.BaseAddress = new Uri(SharedConfig.ServiceEndpoint);
                // Set TimeOut
                client.Timeout = TimeSpan.FromSeconds(30);

                HttpMethod method = HttpMethod.Post;

                HttpRequestMessage requestMessage = new HttpRequestMessage(method, svcMethod + "/");

                // Set the timeout
                requestMessage.SetTimeout(TimeSpan.FromSeconds(30));

                requestMessage.Content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                var resp = await client.SendAsync(requestMessage);

                str = await resp.Content.ReadAsStringAsync();

                ret = JsonConvert.DeserializeObject<SvcReturn>(str);

                if (!string.IsNullOrEmpty(str))
                {
                    IEnumerable<string> headerValues;

                    // set return object
                    HttpHeaders responseHeaders = resp.Headers;

                    string token = "";
                    if (responseHeaders.TryGetValues("Token", out headerValues))
                    {
                        token = headerValues.First();
                        ret.Token = token;

                        WebServiceBase.AuthToken = token;
                    }
                }


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("Exception(Make Request)", ex);
            }

            return ret;
        }

        internal async Task UpdateDeviceId(LocalAuth auth)
        {
        }

        public async Task<SvcReturn> Logout(LocalAuth pAuth, string pDeviceId)
        {
            SvcReturn ret = new SvcReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pAuth.CompanyId },
                { "AppId", SharedConfig.AppType == AppType.Branded ? pAuth.CompanyId : 0},
                { "UserName", pAuth.UserName },
                { "Password", pAuth.Password },
                { "DeviceId", pDeviceId},
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "LogoutRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("Logout", json.ToString(), pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
                if (ret != null)
                {
                    pAuth.UpdateToken(pAuth.CompanyId, pAuth.UserName, "");
                }
                WebServiceBase.AuthToken = "";
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("Logout Failed", ex);
            }

            return ret;
        }

        public async Task<SvcReturn> ForgotPassword(long pCompanyId, ForgotPwdRequest pRequest)
        {
            SvcReturn ret = new SvcReturn();

            ForgotPwdRequest svrrequest = pRequest;

            svrrequest.CompanyId = pCompanyId;
            svrrequest.AppId = SharedConfig.AppType == AppType.Branded ? pCompanyId : 0;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();


            string json = JsonConvert.SerializeObject(new RequestWrapper<ForgotPwdRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("ForgotPwd", json, null);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ForgotPassword Failed", ex);
            }

            return ret;
        }

        public async Task<SvcReturn> ChangePassword(LocalAuth pAuth, string pToken, string pOldPw, string pNewPw)
        {
            SvcReturn ret = new SvcReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pAuth.CompanyId },
                { "AppId", pAuth.AppId },
                { "UserName", pAuth.UserName },
                { "OldPassword", LocalAuth.HashPassword(pOldPw) },
                { "NewPassword", LocalAuth.HashPassword(pNewPw) },
                { "Token", pToken },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "ChangePwdRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("ChangePwd", json.ToString(), pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ChangePassword Failed", ex);
            }

            return ret;
        }

        // userNmsme = OR(username, mobilePhone, email)
        public async Task<SvcReturn> Register(long accountType, string userName,
                                                     string countryCode, string phoneNumber, string password,
                                                     string fname, string lname, DateTime? pBirthdate, string email,
                                                     string addr1, string addr2, string addr3,
                                                     string city, string state, string country, string zip, string timezone,
                                                     string referralCode, long companyId, string authToken)
        {
            SvcReturn ret = new SvcReturn();

            var inner = new JsonObject
            {
                { "AccountType", accountType },
                { "UserName", userName },
                { "Password", LocalAuth.HashPassword(password) },
                { "FirstName", fname },
                { "LastName", lname },
                { "Email", email },
                { "CountryCode", countryCode },
                { "Phone", phoneNumber },
                { "Address1", addr1 },
                { "Address2", addr2 },
                { "Address3", addr3 },
                { "City", city },
                { "State", state },
                { "Country", country },
                { "Zip", zip },
                { "TimeZone", timezone },
                { "ReferralCode", referralCode },
                { "CompanyId", companyId },
                { "AppId", SharedConfig.AppType == AppType.Branded ? companyId : 0},
                { "PreferredLanguage", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() },
                { "Token", authToken}
            };

            if (pBirthdate != null) 
            {
                inner.Add("Birthday",SharedCore.Helpers.StringFormatHelper.GetJsonFormatString((DateTime)pBirthdate));
            }

            var json = new JsonObject
            {
                { "RegisterRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("Register", json.ToString(), null);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("Register Failed", ex);
            }

            return ret;
        }

        public async Task<SvcReturn> Activate(long pCompanyId, string pUserName, string pPassword, long pToken)
        {
            SvcReturn ret = new SvcReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pCompanyId },
                { "AppId",  SharedConfig.AppType == AppType.Branded ? pCompanyId : 0},
                { "UserName", pUserName },
                { "Password", LocalAuth.HashPassword(pPassword) },
                { "Token", pToken },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "ActivateRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("Activate", json.ToString(), null);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("Activate Failed", ex);
            }

            return ret;
        }

        public async Task<SvcReturn> ResendActivation(long pCompanyId, string pUserName, string pPassword)
        {
            SvcReturn ret = new SvcReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pCompanyId },
                { "AppId",  SharedConfig.AppType == AppType.Branded ? pCompanyId : 0},
                { "UserName", pUserName },
                { "Password", LocalAuth.HashPassword(pPassword) },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "ResendActivationRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("ResendActivation", json.ToString(), null);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ResendActivation Failed", ex);
            }

            return ret;
        }

        public async Task<SvcReturn> UpdateDeviceId(LocalAuth pAuth, string oldToken, string newToken)
        {
            SvcReturn ret = new SvcReturn();

            UpdateDeviceRequest pRequest = new UpdateDeviceRequest();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

            WebServiceBase.Device = newToken;
            WebServiceBase.PreviousDeviceID = oldToken;

            string json = JsonConvert.SerializeObject(new RequestWrapper<UpdateDeviceRequest>(pRequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<SvcReturn>("UpdateDeviceId", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateDeviceId Failed", ex);
            }

            return ret;
        }

        public async Task<BICompanyReturn> GetCompanyProfile(LocalAuth pAuth)
        {
            BICompanyReturn ret = new BICompanyReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pAuth.CompanyId },
                { "AppId", pAuth.AppId },
                { "UserName", pAuth.UserName },
                { "Password", pAuth.Password },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "CompanyProfileRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyProfile", json.ToString(), pAuth);


            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
            }

            return ret;
        }

        public async Task<BICompanyReturn> UpdateCompanyProfile(LocalAuth pAuth, UpdateCompanyProfileRequest pRequest)
        {
            BICompanyReturn ret = new BICompanyReturn();
            UpdateCompanyProfileRequest svrrequest = pRequest;
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

            string json = JsonConvert.SerializeObject(new RequestWrapper<UpdateCompanyProfileRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BICompanyReturn>("UpdateCompanyProfile", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateCompanyProfile Failed", ex);
            }

            return ret;
        }

        public async Task<BICompanyGenericReturn> ValidateForGenericApp(long pCompanyId)
        {
            BICompanyGenericReturn ret = new BICompanyGenericReturn();

            string json = JsonConvert.SerializeObject(new RequestWrapper<long>(pCompanyId), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BICompanyGenericReturn>("ValidateForGenericApp", json, null);

            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyGenericReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ValidateForGenericApp Failed", ex);
            }

            return ret;
        }


        #endregion // Account

        #region Users

        // JSON Stuff...
        public async Task<BIUserReturn> GetMyProfile(LocalAuth pAuth)
        {
            BIUserReturn ret = new BIUserReturn();

            var inner = new JsonObject
            {
                { "CompanyId", pAuth.CompanyId },
                { "AppId", pAuth.AppId },
                { "UserName", pAuth.UserName },
                { "Password", pAuth.Password },
                { "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
            };

            var json = new JsonObject
            {
                { "GetMyProfileRequest", inner }
            };

            string retJson;

            retJson = await mWebService.MakeRequest<BIUserReturn>("GetMyProfile", json, pAuth);


            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetMyProfile Failed", ex);
            }

            return ret;
        }

        public async Task<BIUserReturn> UpdateMyProfile(LocalAuth pAuth, UpdateProfileRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();

            UpdateProfileRequest svrrequest = pRequest;
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

            string json = JsonConvert.SerializeObject(new RequestWrapper<UpdateProfileRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BIUserReturn>("UpdateMyProfile", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateMyProfile Failed", ex);
            }

            return ret;
        }

        public async Task<BIUserReturn> UpdateProfileFor(LocalAuth pAuth, UpdateProfileRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();

            UpdateProfileRequest svrrequest = pRequest;
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

            string json = JsonConvert.SerializeObject(new RequestWrapper<UpdateProfileRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BIUserReturn>("UpdateProfileFor", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateProfileFor Failed", ex);
            }

            return ret;
        }

        public async Task<BIUserReturn> GetProfilePhotoFor(LocalAuth pAuth, long pUserId)
        {
            BIUserReturn ret = new BIUserReturn();

            GetProfileRequest svrrequest = new GetProfileRequest();
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();
            svrrequest.TargetUserId = pUserId;

            if (svrrequest.Password == null)
            {
                Console.WriteLine("Error -- password is null");
            }

            string json = JsonConvert.SerializeObject(new RequestWrapper<GetProfileRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BIUserReturn>("GetProfilePhotoFor", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetProfilePhotoFor Failed", ex);
            }

            return ret;
        }

        public async Task<BIUserReturn> GetProfilePhotosFor(LocalAuth pAuth, List<long> pUserIds)
        {
            BIUserReturn ret = new BIUserReturn();

            GetProfilesRequest svrrequest = new GetProfilesRequest();
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();
            svrrequest.TargetUserIds = pUserIds;

            string json = JsonConvert.SerializeObject(new RequestWrapper<GetProfilesRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BIUserReturn>("GetProfilePhotosFor", json, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetProfilePhotosFor Failed", ex);
            }

            return ret;
        }

        public async Task<BICompanyReturn> GetCompanyStaff(LocalAuth pAuth)
        {
            BICompanyReturn ret = new BICompanyReturn();

            CompanyProfileRequest svrrequest = new CompanyProfileRequest();
            svrrequest.CompanyId = pAuth.CompanyId;
            svrrequest.AppId = pAuth.AppId;
            svrrequest.UserName = pAuth.UserName;
            svrrequest.Password = pAuth.Password;
            svrrequest.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

            string json = JsonConvert.SerializeObject(new RequestWrapper<CompanyProfileRequest>(svrrequest), mMicrosoftDateFormatSettings);

            string retJson;

            retJson = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyStaff", json, pAuth);



            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(retJson);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCompanyStaff Failed", ex);
            }

            return ret;
        }

        #endregion

    }
}
