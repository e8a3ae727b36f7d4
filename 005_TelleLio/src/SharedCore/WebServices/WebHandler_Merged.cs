/*
 * Adds two credentialed calls that each run the same steps inline. Each builds a request from the
 * LocalAuth credentials, the device language and one call-specific field, wraps it under
 * "request", posts it through mWebService with the same LocalAuth, and parses the reply.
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
    /// Calls that DataHelper makes and that no version of the WebHandler declared.
    /// </summary>
    public partial class WebHandler
    {
        /// <summary>
        /// The reply starts as an empty BIPaymentMethodReturn, so a reply that does not parse is
        /// logged and that empty object is returned instead of an exception.
        /// </summary>
        public async Task<BIPaymentMethodReturn> GetCustomerPaymentMethods(LocalAuth pAuth, long pCustomerId)
        {
            var ret = new BIPaymentMethodReturn();
            var request = new GetCustomerPaymentMRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pCustomerId
            };

            var json = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);
            var str = await mWebService.MakeRequest<BIPaymentMethodReturn>("GetCustomerPaymentMethods", json, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIPaymentMethodReturn>(str);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCustomerPaymentMethods Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// The choices of one client filter (pFilterType, a FilterOptions value).
        /// </summary>
        public async Task<BIClientFilteringReturn> GetClientFilterList(LocalAuth pAuth, long pFilterType)
        {
            // Same fallback: an unparsable reply leaves this empty BIClientFilteringReturn in
            // place.
            var ret = new BIClientFilteringReturn();
            // The body is an anonymous object; its property names become the JSON keys, and
            // FilterType carries the raw long passed in.
            var request = new
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                FilterType = pFilterType
            };

            var json = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);
            var str = await mWebService.MakeRequest<BIClientFilteringReturn>("GetClientFilterList", json, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClientFilteringReturn>(str);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClientFilterList Failed", ex);
            }
            return ret;
        }
    }
}
