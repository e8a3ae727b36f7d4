/*
 * Wraps a set of remote service operations as async methods on the partial WebHandler class:
 * reviews, activity and chat history, photo and form-image uploads, account registration and
 * linking, counts, customer forms, and company, service and package lookups that need no login.
 * Each JSON-posting method follows the same path. It builds a request object, copies credentials,
 * company and device language into it, wraps it in WS_BaseRequest, serializes it with the shared
 * mMicrosoftDateFormatSettings, sends it through mWebService.MakeRequest under an operation name
 * equal to its own name, and deserializes the returned string into a typed result. The two upload
 * methods instead pass credentials and ids as string parameters to mWebService.MakeUploadRequest
 * together with the raw bytes. Parsing errors are logged through MasterLogger and swallowed, while
 * errors raised by the network call itself are outside the try blocks and reach the caller.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TelleLio.Models.RequestModels.Impl;
using Models.ApiRequests.Wrappers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels;
using TelleLio.Models.RequestModels.Wrappers;
using SharedCore.Helpers;
using SharedCore.Helper;
using SharedCore.AuthServices;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        /// <summary>
        /// Sends a rating and comment for one appointment under the SubmitReview operation. The
        /// result starts as an empty BIAppointmentReviewReturn, so a reply that cannot be parsed
        /// still gives the caller an object. The rating and comment are passed through with no
        /// range or null check here.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIAppointmentReviewReturn> SubmitReview(LocalAuth pAuth, long pAppointmentId, int pRating, string pComment)
        {
            var ret = new BIAppointmentReviewReturn();
            SubmitReviewRequest lReq = new SubmitReviewRequest();
            // pAuth must not be null, because its properties are read before any request is built
            // or sent.
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            // The language is read from the device on every call rather than stored in pAuth, so a
            // change of device language shows up in the next request.
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.Rating = pRating;
            lReq.Comments = pComment;
            lReq.AppointmentId = pAppointmentId;

            // The request is wrapped in WS_BaseRequest before serializing, so the posted body is
            // the serialized wrapper rather than the bare request fields.
            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<SubmitReviewRequest>(lReq), mMicrosoftDateFormatSettings);
            // MakeRequest sits outside the try block, so an exception raised while sending
            // propagates to the caller instead of being logged here; only the parsing below is
            // guarded.
            String result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("SubmitReview", postContent, pAuth, true);

            try
            {
                // If parsing throws, ret keeps the empty instance created above. If the body is
                // the JSON literal null, Newtonsoft returns null and ret becomes null.
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SubmitReview Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Reuses SubmitReviewRequest with only the appointment set, so Rating and Comments keep
        /// the request type's defaults. The SkipReview operation name is the only thing that tells
        /// this call apart from SubmitReview.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIAppointmentReviewReturn> SkipReview(LocalAuth pAuth, long pAppointmentId)
        {
            var ret = new BIAppointmentReviewReturn();
            SubmitReviewRequest lReq = new SubmitReviewRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.AppointmentId = pAppointmentId;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<SubmitReviewRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("SkipReview", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SkipReview Failed", ex);
            }

            return ret;

        }
        /// <summary>
        /// Pages through reviews for the signed-in account. With the defaults the request carries
        /// Page 0 and Records 20. A call with pPage 2 and pRecords 10 sends exactly those two
        /// numbers, with no arithmetic done on this side.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIAppointmentReviewReturn> GetReviews(LocalAuth pAuth, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIAppointmentReviewReturn();

            GetReviewsRequest lReq = new GetReviewsRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.Page = pPage;
            lReq.Records = pRecords;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetReviewsRequest>(lReq), mMicrosoftDateFormatSettings);
            // Like every authenticated call here, pAuth goes to MakeRequest as well as being
            // copied into the body.
            String result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("GetReviews", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetReviews Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Uses the same paging as GetReviews but adds CustomerId from pClientId and posts under
        /// GetReviewsBy. The one GetReviewsRequest type therefore serves both the unfiltered and
        /// the per-customer query.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIAppointmentReviewReturn> GetReviewsBy(LocalAuth pAuth, long pClientId, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIAppointmentReviewReturn();

            GetReviewsRequest lReq = new GetReviewsRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.CustomerId = pClientId;
            lReq.Page = pPage;
            lReq.Records = pRecords;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetReviewsRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("GetReviewsBy", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetReviewsBy Failed", ex);
            }
            return ret;

        }

        /// <summary>
        /// Pages through activity history, with Page and Records copied from the arguments and
        /// defaulting to 0 and 20. The reply is parsed into BIActivityHistoryReturn.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIActivityHistoryReturn> GetActivityHistory(LocalAuth pAuth, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIActivityHistoryReturn();
            GetActivityHistoryRequest lReq = new GetActivityHistoryRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.Page = pPage;
            lReq.Records = pRecords;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetActivityHistoryRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetActivityHistory", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIActivityHistoryReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetActivityHistory Failed", ex);
            }
            return ret;
        }
        /// <summary>
        /// Per-customer variant of GetActivityHistory: the request is the same except for
        /// CustomerId, and it goes to the GetCustomerActivityFor operation.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIActivityHistoryReturn> GetCustomerActivityFor(LocalAuth pAuth, long pClientId, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIActivityHistoryReturn();
            GetActivityHistoryRequest lReq = new GetActivityHistoryRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.CustomerId = pClientId;
            lReq.Page = pPage;
            lReq.Records = pRecords;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetActivityHistoryRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetCustomerActivityFor", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIActivityHistoryReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCustomerActivityFor Failed", ex);
            }
            return ret;

        }
        /// <summary>
        /// Asks for the activity history of one appointment under GetAppointmentActivityHistory,
        /// with AppointmentId taken from pAppointmentId on the shared GetActivityHistoryRequest
        /// type.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIActivityHistoryReturn> GetAppointmentActivityHistory(LocalAuth pAuth, long pAppointmentId, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIActivityHistoryReturn();
            GetActivityHistoryRequest lReq = new GetActivityHistoryRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.AppointmentId = pAppointmentId;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetActivityHistoryRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetAppointmentActivityHistory", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIActivityHistoryReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetAppointmentActivityHistory Failed", ex);
            }

            return ret;

        }

        /// <summary>
        /// Fetches one page of chat messages scoped by appointment, consult or both. Both ids are
        /// nullable and are copied exactly as given. Unlike the paging methods above, pPage has no
        /// default and no record count is sent.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIChatReturn> GetChatHistory(LocalAuth pAuth, long? pAppointmentId, long? pConsultId, int pPage)
        {
            var ret = new BIChatReturn();
            GetChatHistoryRequest lReq = new GetChatHistoryRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.Page = pPage;
            lReq.AppointmentId = pAppointmentId;
            lReq.ConsultId = pConsultId;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetChatHistoryRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIChatReturn>("GetChatHistory", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIChatReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetChatHistory Failed", ex);
            }

            return ret;
        }
        /// <summary>
        /// Uploads image bytes through MakeUploadRequest. Credentials and the target travel as
        /// string URL parameters rather than as a JSON body. The callback is handed straight to the
        /// upload call, and the reply is parsed as a plain SvcReturn.
        /// </summary>
        public async Task<TelleLio.Models.Models.SvcReturn> UploadPhotoFor(LocalAuth auth,
          WebServiceUploadCallbacks callback,
          String filename, String mimeType, Byte[] bytes,
          long? pApointmentId, long? pConsultId)
        {

            var ret = new SvcReturn();

            Dictionary<String, String> lUrlParams = new Dictionary<String, String>();

            lUrlParams.Add("pUserName", auth.UserName);
            lUrlParams.Add("pPassword", auth.Password);
            lUrlParams.Add("pCompanyId", auth.CompanyId.ToString());

            // An appointment id takes priority when both ids are given. A consult id is sent under
            // the same pApptId key and told apart only by pUploadType. For example, pApointmentId
            // null and pConsultId 42 yields pApptId "42" with pUploadType "INAPP". When both are
            // null, neither key is added.
            if (pApointmentId != null)
            {
                lUrlParams.Add("pApptId", pApointmentId.Value.ToString());
                lUrlParams.Add("pUploadType", "APPT");
            }
            else if (pConsultId != null)
            {
                lUrlParams.Add("pApptId", pConsultId.Value.ToString());
                lUrlParams.Add("pUploadType", "INAPP");
            }

            // As with MakeRequest, the operation name passed here equals the method name, and this
            // call is outside the try block.
            String result = await mWebService.MakeUploadRequest(auth, callback,
              "UploadPhotoFor", filename, mimeType, bytes, lUrlParams);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
            }

            return ret;
        }




        /// <summary>
        /// Registers the current user against the company given by pNewCompanyId, while CompanyId
        /// still carries the company from pAuth. This request does not set AppId.
        /// </summary>
        public async Task<TelleLio.Models.Models.SvcReturn> RegisterGeneric(LocalAuth pAuth, long pNewCompanyId)
        {

            var ret = new SvcReturn();

            RegisterRequest lReq = new RegisterRequest();

            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.CompanyId = pAuth.CompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.NewCompanyId = pNewCompanyId;


            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<RegisterRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<SvcReturn>("RegisterGeneric", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("RegisterGeneric Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Links a second account to the current one. The second password arrives as plain text and
        /// goes through LocalAuth.HashPassword before it enters the request, while pAuth.Password
        /// is copied unchanged. Callers must therefore pass the plain text in pLinkClearPassword.
        /// </summary>
        public async Task<TelleLio.Models.Models.SvcReturn> LinkAccounts(LocalAuth pAuth, String pLinkUsername, String pLinkClearPassword, long pLinkCompanyId)
        {

            var ret = new SvcReturn();

            LinkAccountRequest lReq = new LinkAccountRequest();

            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.CompanyId = pAuth.CompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.LinkUserName = pLinkUsername;
            lReq.LinkPassword = LocalAuth.HashPassword(pLinkClearPassword);
            lReq.LinkCompanyId = pLinkCompanyId;


            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<LinkAccountRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<SvcReturn>("LinkAccounts", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LinkAccounts Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Posts a list of user ids and returns counts in BIGenericCountReturn. The list is placed
        /// on the request as given, so an empty list posts an empty JSON array.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIGenericCountReturn> GetGenericCounts(LocalAuth pAuth, List<long> pUserIds)
        {

            var ret = new TelleLio.Models.Models.BIGenericCountReturn();

            GenericCountRequest lReq = new GenericCountRequest();

            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.CompanyId = pAuth.CompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.UserIds = pUserIds;


            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GenericCountRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<TelleLio.Models.Models.BIGenericCountReturn>("GetGenericCounts", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<TelleLio.Models.Models.BIGenericCountReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetGenericCounts Failed", ex);
            }

            return ret;
        }


        /** FORMS BEGIN **/


        public async Task<TelleLio.Models.Models.BIFormReturn> GetFormWithData(LocalAuth pAuth, long pFormDataId, long pCustomerId)
        {
            // Loads one filled-in form, identified by pFormDataId, for the customer pCustomerId.
            // If parsing fails, the caller sees this empty BIFormReturn.
            var ret = new BIFormReturn();

            GetCustomerFormRequest lReq = new GetCustomerFormRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.FormDataId = pFormDataId;
            lReq.CustomerId = pCustomerId;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetCustomerFormRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIFormReturn>("GetFormWithData", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIFormReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetFormWithData Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Posts form answers that the caller has already put on a SubmitCustomerFormRequest; this
        /// method only stamps credentials, company, app and language onto it before sending.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIFormReturn> PostFormAnswers(LocalAuth pAuth, SubmitCustomerFormRequest pRequest)
        {
            var ret = new BIFormReturn();

            // lReq is the caller's object, not a copy. The assignments below overwrite the fields
            // it held, and it still carries them after the call returns.
            SubmitCustomerFormRequest lReq = pRequest;
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<SubmitCustomerFormRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIFormReturn>("PostFormAnswers", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIFormReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("PostFormAnswers Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends a SubmitCustomerFormRequest that carries only FormDataId and the Submit flag, and
        /// no answers of its own.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIFormReturn> SubmitForm(LocalAuth pAuth, long pFormDataId)
        {
            var ret = new BIFormReturn();

            SubmitCustomerFormRequest lReq = new SubmitCustomerFormRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            // Submit is set to true here, whereas PostFormAnswers leaves it at whatever the
            // caller's request holds.
            lReq.Submit = true;
            lReq.FormDataId = pFormDataId;



            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<SubmitCustomerFormRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIFormReturn>("SubmitForm", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIFormReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SubmitForm Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Uploads an image for one form answer. pPhotoId travels under the key pImageId and
        /// pAnswerId under pAnswerId, and the reply is parsed as BIFormReturn rather than
        /// SvcReturn.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIFormReturn> UploadFormImage(LocalAuth auth,
          WebServiceUploadCallbacks callback,
          String filename, String mimeType, Byte[] bytes,
          long pAnswerId, long pPhotoId)
        {

            var ret = new BIFormReturn();

            Dictionary<String, String> lUrlParams = new Dictionary<String, String>();

            // Credentials are sent as plain key-value URL parameters, the same keys that
            // UploadPhotoFor uses.
            lUrlParams.Add("pUserName", auth.UserName);
            lUrlParams.Add("pPassword", auth.Password);
            lUrlParams.Add("pCompanyId", auth.CompanyId.ToString());
            lUrlParams.Add("pAnswerId", pAnswerId.ToString());
            lUrlParams.Add("pImageId", pPhotoId.ToString());


            String result = await mWebService.MakeUploadRequest(auth, callback,
              "UploadFormImage", filename, mimeType, bytes, lUrlParams);

            try
            {
                ret = JsonConvert.DeserializeObject<BIFormReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UploadFormImage Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests the images attached to one answer, narrowed by form data, customer, question
        /// and answer ids; all four are copied straight onto GetCustomerFormImagesRequest.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIFormReturn> GetImagesForAnswer(LocalAuth pAuth, long pFormDataId, long pCustomerId, long pQuestionId, long pAnswerId)
        {
            var ret = new BIFormReturn();

            GetCustomerFormImagesRequest lReq = new GetCustomerFormImagesRequest();
            lReq.CompanyId = pAuth.CompanyId;
            lReq.AppId = pAuth.AppId;
            lReq.UserName = pAuth.UserName;
            lReq.Password = pAuth.Password;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();
            lReq.FormDataId = pFormDataId;
            lReq.CustomerId = pCustomerId;
            lReq.AnswerId = pAnswerId;
            lReq.QuestionId = pQuestionId;

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetCustomerFormImagesRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIFormReturn>("GetImagesForAnswer", postContent, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIFormReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetImagesForAnswer Failed", ex);
            }
            return ret;
        }


        /** FORMS END **/

        //////////////////////////// UNAUTH

        public async Task<TelleLio.Models.Models.BICompanyReturn> GetCompanyProfileUA(long pCompanyId)
        {
            // Needs no login: only CompanyId and language are set, and MakeRequest receives null
            // in place of a LocalAuth. The lookup methods below follow this same pattern.
            var ret = new BICompanyReturn();

            CompanyProfileRequest lReq = new CompanyProfileRequest();
            lReq.CompanyId = pCompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<CompanyProfileRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyProfileUA", postContent, null, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCompanyProfileUA Failed", ex);
            }
            return ret;
        }


        /// <summary>
        /// Lists a company's services without credentials, using the same null-auth call as
        /// GetCompanyProfileUA.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIServiceReturn> GetServicesUA(long pCompanyId)
        {
            var ret = new BIServiceReturn();

            GetServicesRequest lReq = new GetServicesRequest();
            lReq.CompanyId = pCompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetServicesRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIServiceReturn>("GetServicesUA", postContent, null, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetServicesUA Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Looks up a single service by pServiceId rather than by company, so this request sets no
        /// CompanyId.
        /// </summary>
        public async Task<BIServiceReturn> GetServiceUA(long pServiceId)
        {
            var ret = new BIServiceReturn();

            GetServiceRequest lReq = new GetServiceRequest();
            lReq.ServiceId = pServiceId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetServiceRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIServiceReturn>("GetServiceUA", postContent, null, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetServiceUA Failed", ex);
            }
            return ret;
        }


        /// <summary>
        /// Lists a company's packages without a login and parses the reply into BIPackageReturn.
        /// </summary>
        public async Task<TelleLio.Models.Models.BIPackageReturn> GetPackagesUA(long pCompanyId)
        {
            var ret = new BIPackageReturn();

            GetPackagesRequest lReq = new GetPackagesRequest();
            lReq.CompanyId = pCompanyId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetPackagesRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIPackageReturn>("GetPackagesUA", postContent, null, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPackagesUA Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Single-package counterpart of GetPackagesUA, keyed by pPackageId. As with GetServiceUA,
        /// no company is set on the request.
        /// </summary>
        public async Task<BIPackageReturn> GetPackageUA(long pPackageId)
        {
            var ret = new BIPackageReturn();

            GetPackageRequest lReq = new GetPackageRequest();
            lReq.PackageId = pPackageId;
            lReq.Lang = LanguageHelper.GetDeviceLanguage();

            var postContent = JsonConvert.SerializeObject(new WS_BaseRequest<GetPackageRequest>(lReq), mMicrosoftDateFormatSettings);
            String result = await mWebService.MakeRequest<BIPackageReturn>("GetPackageUA", postContent, null, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(result);


            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPackageUA Failed", ex);
            }
            return ret;
        }



    }
}
