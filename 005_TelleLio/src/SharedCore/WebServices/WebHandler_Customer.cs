/*
 * Wraps customer-app server calls as typed async methods that all funnel into PostRequest.
 * PostRequest wraps the body under a "request" key, posts it by method name through mWebService
 * and parses the reply into the return type. Calls that need a signed-in user build their body
 * with AuthRequest, which puts the LocalAuth credentials and the device language ahead of the
 * call's own fields, and they pass the same LocalAuth on to the transport. Account recovery sends
 * no credentials (null).
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Helper;
using SharedCore.Helpers;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace SharedCore.WebServices
{
    /// <summary>
    /// Calls of the customer app that no version of the WebHandler declared.
    /// </summary>
    public partial class WebHandler
    {
        /// <summary>
        /// No LocalAuth exists before recovery, so the request goes out exactly as given, with null
        /// auth.
        /// </summary>
        public Task<SvcReturn> RecoverAccountCodeByEmail(RecoverAccountCodeRequest pRequest) =>
            PostRequest<SvcReturn>("RecoverAccountCodeByEmail", pRequest, null);

        public Task<SvcReturn> RecoverAccountCodeBySMS(RecoverAccountCodeRequest pRequest) =>
            PostRequest<SvcReturn>("RecoverAccountCodeBySMS", pRequest, null);

        /// <summary>On success the reply holds the recovered user(s).</summary>
        public Task<BIUserReturn> VerifyRecoverAccountCode(VerifyRecoverAccountCodeRequest pRequest) =>
            PostRequest<BIUserReturn>("VerifyRecoverAccountCode", pRequest, null);

        /// <summary>The repair status of every vehicle of the client.</summary>
        public Task<BIVehicleStatusReturn> SimplicityCheckVehicleStatus(LocalAuth pAuth, long pUserId) =>
            PostRequest<BIVehicleStatusReturn>("SimplicityCheckVehicleStatus", AuthRequest(pAuth, new { UserId = pUserId }), pAuth);

        /// <summary>The status of one repair order (pRo) of the shop's location pExternalLocationId.</summary>
        public Task<BIVehicleStatusReturn> GetVehicleStatusByRO(LocalAuth pAuth, long pUserId, long pExternalLocationId, decimal pRo) =>
            PostRequest<BIVehicleStatusReturn>("GetVehicleStatusByRO", AuthRequest(pAuth, new { UserId = pUserId, ExternalLocationId = pExternalLocationId, Ro = pRo }), pAuth);

        /// <summary>Which of the client's bought packages (pPackageId) can pay for the service.</summary>
        public Task<BIPackageRedemptionReturn> CheckAvailablePackageForRedemption(LocalAuth pAuth, long pPackageId, long pServiceId) =>
            PostRequest<BIPackageRedemptionReturn>("CheckAvailablePackageForRedemption", AuthRequest(pAuth, new { PackageId = pPackageId, ServiceId = pServiceId }), pAuth);

        /// <summary>
        /// Builds one flat JSON object: the credential and language fields come first, then every
        /// public property of pValues is merged in, so the server sees e.g. CompanyId, AppId,
        /// UserName, Password, Lang and UserId side by side rather than nested.
        /// </summary>
        static object AuthRequest(LocalAuth pAuth, object pValues)
        {
            var request = Newtonsoft.Json.Linq.JObject.FromObject(new
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage()
            });
            request.Merge(Newtonsoft.Json.Linq.JObject.FromObject(pValues));
            return request;
        }

        /// <summary>
        /// Only parsing is guarded: if the reply does not parse, the error is logged with the
        /// method name and a new T (hence the new() constraint) is returned instead; exceptions
        /// from MakeRequest itself are not caught here and reach the caller.
        /// </summary>
        async Task<T> PostRequest<T>(string pMethod, object pRequest, LocalAuth pAuth) where T : new()
        {
            var ret = new T();
            var json = JsonConvert.SerializeObject(new { request = pRequest }, mMicrosoftDateFormatSettings);
            var str = await mWebService.MakeRequest<T>(pMethod, json, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<T>(str);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg(pMethod + " Failed", ex);
            }
            return ret;
        }
    }
}
