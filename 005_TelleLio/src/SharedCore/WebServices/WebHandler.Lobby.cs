/*
 * Calls a group of remote service endpoints for classes, version checks, add-ons, the lobby,
 * appointment sub-status and customer forms, and returns each reply as a typed model. Each method
 * follows the same sequence: build a request model, fill in language and either ids or the
 * LocalAuth credentials, wrap it as a "req" object, serialize it with
 * mMicrosoftDateFormatSettings, await mWebService.MakeRequest with the endpoint name, then parse
 * the returned string. The methods use mWebService and mMicrosoftDateFormatSettings from the rest
 * of the partial class and set no fields, so no call order is required between them. Parse
 * failures are logged and produce a default return object, while exceptions from MakeRequest reach
 * the caller.
 */
using SharedCore.Helper;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Handlers;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.Handlers.Impl;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using BookItCore.Handlers.Impl;

namespace SharedCore.WebServices
{
    /// <summary>
    /// Any methods calling the webservices should be in this class
    /// </summary>
    public partial class WebHandler 
    {
        
        /// <summary>
        /// Fetches a company's classes without credentials: no auth is passed to MakeRequest, so
        /// only the company id and language identify the call.
        /// </summary>
        public async Task<BIClassReturn> GetClassesUA(long pCompanyId)
        {
            // ret is a fallback. A successful parse replaces it with whatever DeserializeObject
            // returns, so the pre-built instance reaches the caller only when parsing throws.
            var ret = new BIClassReturn();
            GetClassesRequest l_Req = new GetClassesRequest();
            l_Req.CompanyId = pCompanyId;
            // The device language is read again on every call, so each request carries the
            // language current at the moment it is built.
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            // Every request body is wrapped as a single "req" property and serialized with the
            // shared Microsoft date format settings.
            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // MakeRequest runs outside the try block, so its exceptions reach the caller. Only a
            // failure to parse the response is caught and logged.
            l_result = await mWebService.MakeRequest<BIClassReturn>("GetClassesUA", l_jsonReq, null, true);
            try
            {
                // Example: a reply string holding a valid BIClassReturn becomes ret. A reply that
                // isn't valid JSON for that type throws here and falls through to the catch below,
                // leaving ret as the empty object.
                ret = JsonConvert.DeserializeObject<BIClassReturn>(l_result);
            }
            catch (Exception ex)
            {
                // Only a fixed message naming the endpoint and the exception are logged. The raw
                // reply text isn't included, so the log alone won't show what the service sent.
                MasterLogger.LogMsg("GetClassesUA Failed", ex);
            }

            // If parsing throws, the caller gets the empty object created at the start instead of
            // an exception.
            return ret;

        }

        /// <summary>
        /// Same flow as GetClassesUA, keyed by a single class id instead of a company id.
        /// </summary>
        public async Task<BIClassReturn> GetClassUA(long pClassId)
        {
            // Fallback value, kept only if the parse below throws.
            var ret = new BIClassReturn();
            GetClassRequest l_Req = new GetClassRequest();
            // ClassId is the only call-specific field. GetClassesUA fills CompanyId on a different
            // request type instead.
            l_Req.ClassId = pClassId;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Like GetClassesUA, this passes null for auth, so no credentials reach the service by
            // either the body or the auth argument.
            l_result = await mWebService.MakeRequest<BIClassReturn>("GetClassUA", l_jsonReq, null, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClassUA Failed", ex);
            }

            return ret;

        }
        /// <summary>
        /// pDoCallReturnHandler is passed straight to MakeRequest. The other calls in this class
        /// always pass true.
        /// </summary>
        public async Task<BICheckVersionReturn> CheckVersion(long pCompanyId, LocalAuth pAuth, bool pDoCallReturnHandler = true)
        {
            var ret = new BICheckVersionReturn();
            CheckVersionRequest l_Req = new CheckVersionRequest();
            // Only CompanyId and Lang go into the body. Credentials reach the service solely
            // through pAuth on MakeRequest, unlike the later calls, which also copy them into the
            // request.
            l_Req.CompanyId = pCompanyId;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Whatever pDoCallReturnHandler is, the returned string is parsed here in the same
            // way.
            l_result = await mWebService.MakeRequest<BICheckVersionReturn>("CheckVersion", l_jsonReq, pAuth, pDoCallReturnHandler);
            try
            {
                ret = JsonConvert.DeserializeObject<BICheckVersionReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("CheckVersion Failed", ex);
            }

            return ret;

        }
        /// <summary>
        /// Credentials travel twice: copied into the request body and also passed to MakeRequest as
        /// pAuth.
        /// </summary>
        public async Task<BIAddOnReturn> GetAddOnsForCompany(LocalAuth pAuth)
        {
            var ret = new BIAddOnReturn();
            GetAddOnsRequest l_Req = new GetAddOnsRequest();
            // pAuth is dereferenced here, so it must not be null. A null pAuth throws before any
            // request is built. The same precondition holds for every method below that reads
            // pAuth fields.
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // pAuth is passed as well as being copied into the body. A change to the body fields
            // doesn't change what MakeRequest receives as auth.
            l_result = await mWebService.MakeRequest<BIAddOnReturn>("GetAddOnsForCompany", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAddOnReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetAddOnsForCompany Failed", ex);
            }

            return ret;

        }

        /// <summary>
        /// Append, Remove and Change all send the same AddAddOnsRequest shape and differ only in
        /// the endpoint name.
        /// </summary>
        public async Task<BIAppointmentReturn> AppendAddOnToAppointment(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            var ret = new BIAppointmentReturn();
            // AddAddOnsRequest is used for all three add-on endpoints, including removal and
            // change.
            var l_Req = new AddAddOnsRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            // Language is set before AddOns, but the order of these assignments doesn't matter,
            // since nothing is serialized until all fields are set.
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // This clears Photo on the caller's own BIAddOn objects, not on copies. ToList runs
            // the Select immediately, so the caller's list loses its photos before the request is
            // sent.
            l_Req.AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList();
            // pApptId is copied as given, so 0 or a negative id is sent unchanged.
            l_Req.AppointmentId = pApptId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Example: for appointment 42 and two add-ons, the body carries AppointmentId 42 and
            // an AddOns list with both Photo values null, the same two objects the caller passed
            // in.
            l_result = await mWebService.MakeRequest<BIAppointmentReturn>("AppendAddOnToAppointment", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("AppendAddOnToAppointment Failed", ex);
            }

            return ret;

        }

        /// <summary>
        /// pAddOns must not be null, because Select is called on it. An empty list still produces a
        /// request, with an empty AddOns list.
        /// </summary>
        public async Task<BIAppointmentReturn> RemoveAddOnFromAppointment(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            var ret = new BIAppointmentReturn();
            var l_Req = new AddAddOnsRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // Same in-place Photo clearing as in AppendAddOnToAppointment.
            l_Req.AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList();
            l_Req.AppointmentId = pApptId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // The reply is parsed as an appointment return, as in the append call.
            l_result = await mWebService.MakeRequest<BIAppointmentReturn>("RemoveAddOnFromAppointment", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("RemoveAddOnFromAppointment Failed", ex);
            }

            return ret;

        }

        /// <summary>
        /// After this returns, the objects in pAddOns have Photo null even if the call or the parse
        /// failed, because they were cleared before the request was sent.
        /// </summary>
        public async Task<BIAppointmentReturn> ChangeAppointmentAddOns(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            var ret = new BIAppointmentReturn();
            var l_Req = new AddAddOnsRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // Same in-place Photo clearing as in AppendAddOnToAppointment.
            l_Req.AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList();
            l_Req.AppointmentId = pApptId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Endpoint name is the only difference from the append and remove calls.
            l_result = await mWebService.MakeRequest<BIAppointmentReturn>("ChangeAppointmentAddOns", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(l_result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ChangeAppointmentAddOns Failed", ex);
            }

            return ret;

        }

        /// <summary>
        /// GetLobbyCount and GetLobby build identical requests and differ only in endpoint and
        /// intended use.
        /// </summary>
        public async Task<BILobbyReturn> GetLobbyCount(LocalAuth pAuth)
        {
            // Fallback lobby return, kept only when the parse below throws.
            var ret = new BILobbyReturn();
            GetLobbyRequest l_Req = new GetLobbyRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Each call builds and sends a fresh request. Nothing from an earlier lobby reply is
            // reused.
            l_result = await mWebService.MakeRequest<BILobbyReturn>("GetLobbyCount", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BILobbyReturn>(l_result);
            }
            catch (Exception ex)
            {
                // From here on, parse failures go to the console rather than MasterLogger.
                Console.WriteLine(ex);
            }

            // Callers can't tell from the returned object's type alone whether parsing failed or
            // the service replied with an empty lobby.
            return ret;

        }
        /// <summary>
        /// Any change to the request fields here should be mirrored in GetLobbyCount to keep the
        /// two calls in step.
        /// </summary>
        public async Task<BILobbyReturn> GetLobby(LocalAuth pAuth)
        {
            var ret = new BILobbyReturn();
            GetLobbyRequest l_Req = new GetLobbyRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Same credentials and body as GetLobbyCount, sent to the "GetLobby" endpoint.
            l_result = await mWebService.MakeRequest<BILobbyReturn>("GetLobby", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BILobbyReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;

        }
        /// <summary>
        /// Sends only the appointment id. Any sub-status fields on the request are left at their
        /// defaults.
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateCustomerCheckedIn(LocalAuth pAuth, long pAppointmentId)
        {
            // Fallback appointment return, kept only when parsing throws.
            var ret = new BIAppointmentReturn();
            // This uses the same request type as UpdateAppointmentSubStatus, but builds a fresh
            // instance, so no caller object is modified.
            var l_Req = new UpdateAppointmentSubStatusRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // Unlike UpdateAppointmentSubStatus, Source isn't set here, so it is sent at the
            // request type's default.
            l_Req.AppointmentId = pAppointmentId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // The endpoint "UpdateCustomerCheckedIn" is distinct from
            // "UpdateAppointmentSubStatus", even though the body types match.
            l_result = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateCustomerCheckedIn", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;

        }

        /// <summary>
        /// pRequest must not be null. Its fields are written before serialization, and callers that
        /// reuse the object afterwards will find pAuth's credentials, the device language and
        /// Source App in it.
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateAppointmentSubStatus(LocalAuth pAuth, UpdateAppointmentSubStatusRequest pRequest)
        {
            var ret = new BIAppointmentReturn();
            // l_Req is the caller's object, so the auth fields, language and Source below
            // overwrite the caller's values in place.
            var l_Req = pRequest;
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // Source is always forced to App, whatever the caller set.
            l_Req.Source = AppointmentSubStatusSource.App;

            // Serialization happens after all overwrites, so the caller's original credential or
            // Source values are never sent.
            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Fields the caller set on pRequest, other than the ones overwritten above, go out as
            // given.
            l_result = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateAppointmentSubStatus", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;
        }

        /// <summary>
        /// Example: GetCustomerForms(auth, 15) sends CustomerId 15 with AppointmentId 0, and
        /// GetCustomerForms(auth, 15, 99) sends AppointmentId 99.
        /// </summary>
        public async Task<BIFormExtListReturn> GetCustomerForms(LocalAuth pAuth, long pCustomerId, long pAppointmentId = 0)
        {
            var ret = new BIFormExtListReturn();
            GetFormsRequest l_Req = new GetFormsRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // pCustomerId is copied as given. No check for 0 or negative values is made here.
            l_Req.CustomerId = pCustomerId;
            // The default 0 is sent unchanged.
            l_Req.AppointmentId = pAppointmentId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // The result is a form list return, the same type used by the company-wide form call.
            l_result = await mWebService.MakeRequest<BIFormExtListReturn>("GetCustomerForms", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIFormExtListReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;

        }

        /// <summary>
        /// Uses the same GetFormsRequest type as GetCustomerForms but leaves CustomerId and
        /// AppointmentId unset, so they go out at the request type's defaults.
        /// </summary>
        public async Task<BIFormExtListReturn> GetCompanyForms(LocalAuth pAuth)
        {
            var ret = new BIFormExtListReturn();
            GetFormsRequest l_Req = new GetFormsRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Only the endpoint name and the unset customer fields separate this from
            // GetCustomerForms.
            l_result = await mWebService.MakeRequest<BIFormExtListReturn>("GetCompanyForms", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIFormExtListReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;

        }

        /// <summary>
        /// Returns a plain SvcReturn, so callers get only the service status and no form data.
        /// </summary>
        public async Task<SvcReturn> ResendFormReminder(LocalAuth pAuth, long pTrackingId)
        {
            // Fallback status object, returned only if parsing throws.
            var ret = new SvcReturn();
            var l_Req = new SendFormRemindersRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // TrackingId is the only call-specific field. It is sent as given, including 0.
            l_Req.TrackingId = pTrackingId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // The reply is parsed as SvcReturn.
            l_result = await mWebService.MakeRequest<SvcReturn>("ResendFormReminder", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;
        }

        /// <summary>
        /// pRequest must not be null, because its fields are written before it is sent. The reply
        /// is a form list rather than a single form.
        /// </summary>
        public async Task<BIFormExtListReturn> AddCustomerForm(LocalAuth pAuth, AddCustomerFormRequest pRequest)
        {
            var ret = new BIFormExtListReturn();
            // The caller's request object is modified in place with credentials and language
            // before sending.
            var l_Req = pRequest;
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            // Any credential or language values the caller already put on pRequest are replaced
            // here.
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // Form-specific fields on pRequest pass through unchanged. Only credentials and
            // language are touched.
            l_result = await mWebService.MakeRequest<BIFormExtListReturn>("AddCustomerForm", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIFormExtListReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return ret;

        }

        /// <summary>
        /// Looks up by answer id. The result comes back in the same list return type as the other
        /// form calls.
        /// </summary>
        public async Task<BIFormExtListReturn> GetFormPDFB64(LocalAuth pAuth, long pAnswerId)
        {
            var ret = new BIFormExtListReturn();
            // GetFormRequest is a separate single-form request type, distinct from GetFormsRequest
            // used by the list calls.
            GetFormRequest l_Req = new GetFormRequest();
            l_Req.CompanyId = pAuth.CompanyId;
            l_Req.AppId = pAuth.AppId;
            l_Req.UserName = pAuth.UserName;
            l_Req.Password = pAuth.Password;
            l_Req.Lang = LanguageHelper.GetDeviceLanguage();
            // pAnswerId is copied as given. No range check is made.
            l_Req.AnswerId = pAnswerId;

            var l_jsonReq = JsonConvert.SerializeObject(new { req = l_Req }, mMicrosoftDateFormatSettings);

            string l_result;
            // The endpoint name differs from the form list calls, but the reply is parsed the same
            // way.
            l_result = await mWebService.MakeRequest<BIFormExtListReturn>("GetFormPDFB64", l_jsonReq, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIFormExtListReturn>(l_result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // On a parse failure, callers get an empty form list return, not null and not an
            // exception.
            return ret;

        }
    }
}
