/*
 * Wraps remote service operations for customers, customer notes, lookups, countries, time zones,
 * genders and file resources as async methods on the partial WebHandler class. Most methods follow
 * one path: they copy the company, app, user name and password from a LocalAuth, add the device
 * language, and wrap that body under a named key. They then send it with an operation name through
 * the shared mWebService and parse the returned text with Newtonsoft.Json into a result type.
 * Bodies come either from typed request models, serialized with the shared
 * mMicrosoftDateFormatSettings, or from hand-built System.Json objects. Only the parsing is
 * guarded, so a parse failure is logged and the default result returned, while anything thrown by
 * the service call reaches the caller.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Android.Content;
using SharedCore.Helper;
using Android.Provider;
using TelleLio.Models.RequestModels.Impl;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.Helpers;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        #region customer
        //Clients
        public async System.Threading.Tasks.Task<BIUserReturn> CreateCustomer(LocalAuth pAuth, CreateCustomerRequest pRequest)
        {
            // Starts with an empty result, so a reply that fails to parse still gives the caller
            // an object with default fields instead of an exception.
            BIUserReturn ret = new BIUserReturn();
            // Overwrites the identity and language fields on the caller's own request object. Any
            // values the caller set there are replaced, and the object stays changed after the
            // call returns.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();
            // The anonymous wrapper makes the body a single-property object named
            // CreateCustomerRequest that holds the request. The shared date settings decide how
            // any DateTime members are written.
            var jsonstr = JsonConvert.SerializeObject(new { CreateCustomerRequest = pRequest }, mMicrosoftDateFormatSettings);
            // The service call sits outside the try, so a failure raised by MakeRequest propagates
            // to the caller instead of being logged here.
            var result = await mWebService.MakeRequest<BIUserReturn>("CreateCustomer", jsonstr, pAuth, true);
            try
            {
                // The reply text is parsed into the result type here. If the text is the JSON
                // literal null, ret becomes null despite its initial value.
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                // A parse error is only logged, and ret keeps the empty object created at the top
                // of the method.
                MasterLogger.LogMsg("CreateCustomer Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> GetCustomers(LocalAuth pAuth)
        {
            BIUserReturn ret = new BIUserReturn();
            // Builds a fresh request from the auth values, so unlike the methods that take a
            // request parameter, nothing the caller owns is modified.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomersRequest = new GetCustomersRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage() } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCustomers", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCustomers Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> GetCachedCustomers(LocalAuth pAuth, DateTime? pLastChange = null)
        {
            BIUserReturn ret = new BIUserReturn();
            // Same body as GetCustomers plus LastChange, which carries pLastChange and is null
            // when the caller passes nothing.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomersRequest = new GetCustomersRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), LastChange = pLastChange } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCachedCustomers", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCachedCustomers Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<long?> GetCachedCustomersCount(LocalAuth pAuth)
        {
            long? rvalue = null;
            // Sends the same GetCustomersRequest shape as GetCustomers and differs only in the
            // operation name.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomersRequest = new GetCustomersRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage() } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCachedCustomersCount", jsonstr, pAuth, true);
            try
            {
                BIUserReturn ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
                // Only a parsed, successful reply yields a number. For example, Success true with
                // UsersCount 42 returns 42, while Success false, a null reply or a parse error all
                // return null. Callers must therefore treat null as unknown rather than zero.
                if (ret != null && ret.Success)
                {
                    rvalue = ret.UsersCount;
                }
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCachedCustomersCount Failed", ex);
            }
            return rvalue;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> GetFilteredCustomers(LocalAuth pAuth, GetCustomersRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();
            // Like CreateCustomer, this fills the caller's request in place. Filter fields the
            // caller set are kept; only the identity and language fields are overwritten.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomersRequest = pRequest }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetFilteredCustomers", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetFilteredCustomers Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> GetCustomer(LocalAuth pAuth, long pClientId)
        {
            BIUserReturn ret = new BIUserReturn();
            // pClientId goes into CustomerId. The same GetCustomerRequest shape is reused by
            // GetNotesFor below.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomerRequest = new GetCustomerRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerId = pClientId } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCustomer", jsonstr, pAuth, true);
            try
            {

                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCustomer Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> GetCustomerPaymentMFor(LocalAuth pAuth, long pClientId)
        {
            BIUserReturn ret = new BIUserReturn();
            // Uses its own GetCustomerPaymentMRequest model, wrapped under a key of the same name,
            // with pClientId sent as CustomerId.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomerPaymentMRequest = new GetCustomerPaymentMRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerId = pClientId } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCustomerPaymentMFor", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCustomerPaymentMFor Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BICustomerNoteReturn> GetNotesFor(LocalAuth pAuth, long pClientId)
        {
            BICustomerNoteReturn ret = new BICustomerNoteReturn();
            // Notes are requested with the customer request shape rather than a note-specific one,
            // and the reply is parsed into the note result type.
            var jsonstr = JsonConvert.SerializeObject(new { GetCustomerRequest = new GetCustomerRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerId = pClientId } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BICustomerNoteReturn>("GetNotesFor", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BICustomerNoteReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetNotesFor Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BICustomerNoteReturn> CreateNote(LocalAuth pAuth, BICustomerNote pNote)
        {
            BICustomerNoteReturn ret = new BICustomerNoteReturn();
            // CreateNote, DeleteNote and UpdateNote send an identical CustomerNoteRequest body
            // carrying the whole pNote. Only the operation name passed to MakeRequest tells the
            // server which action to take.
            var jsonstr = JsonConvert.SerializeObject(new { CustomerNoteRequest = new CustomerNoteRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerNote = pNote } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BICustomerNoteReturn>("CreateNote", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BICustomerNoteReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("CreateNote Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BICustomerNoteReturn> DeleteNote(LocalAuth pAuth, BICustomerNote pNote)
        {
            BICustomerNoteReturn ret = new BICustomerNoteReturn();
            // Same body as CreateNote; only the operation name DeleteNote differs.
            var jsonstr = JsonConvert.SerializeObject(new { CustomerNoteRequest = new CustomerNoteRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerNote = pNote } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BICustomerNoteReturn>("DeleteNote", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BICustomerNoteReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DeleteNote Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BICustomerNoteReturn> UpdateNote(LocalAuth pAuth, BICustomerNote pNote)
        {
            BICustomerNoteReturn ret = new BICustomerNoteReturn();
            // Same body as CreateNote; only the operation name UpdateNote differs.
            var jsonstr = JsonConvert.SerializeObject(new { CustomerNoteRequest = new CustomerNoteRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage(), CustomerNote = pNote } }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BICustomerNoteReturn>("UpdateNote", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BICustomerNoteReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateNote Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> UpdateAllergiesFor(LocalAuth pAuth, UpdateProfileRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();
            // The caller's UpdateProfileRequest is filled in place and then wrapped under the
            // UpdateProfileRequest key.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();
            var jsonstr = JsonConvert.SerializeObject(new { UpdateProfileRequest = pRequest }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("UpdateAllergiesFor", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateAllergiesFor Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIUserReturn> UpdateNotifications(LocalAuth pAuth, UpdateNotificationsRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();
            // Fills the caller's UpdateNotificationsRequest in place, so the notification settings
            // it carries are sent unchanged alongside the overwritten identity fields.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();
            var jsonstr = JsonConvert.SerializeObject(new { UpdateNotificationsRequest = pRequest }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("UpdateNotifications", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateNotifications Failed", ex);
            }
            return ret;
        }
        #endregion
        public async System.Threading.Tasks.Task<BILookupReturn> GetLookups(LocalAuth pAuth, string pLookupType)
        {
            BILookupReturn ret = new BILookupReturn();
            // Builds the inner request by hand with System.Json instead of a request model, so the
            // key names written here are exactly what goes over the wire. Type carries pLookupType
            // unchanged.
            System.Json.JsonObject oc = new System.Json.JsonObject();
            oc.Add("CompanyId", pAuth.CompanyId);
            oc.Add("AppId", pAuth.AppId);
            oc.Add("UserName", pAuth.UserName);
            oc.Add("Password", pAuth.Password);
            oc.Add("Type", pLookupType);
            oc.Add("Lang", LanguageHelper.GetDeviceLanguage());
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            jsonstr.Add("GetLookupsRequest", oc);
            // The JSON object is turned into text with ToString before the call, whereas the
            // resource methods below pass the JsonObject itself.
            var result = await mWebService.MakeRequest<BILookupReturn>("GetLookups", jsonstr.ToString(), pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BILookupReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetLookups Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BICountryReturn> GetCountries()
        {
            BICountryReturn ret = new BICountryReturn();
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            // Sends no credentials and no wrapper key: the body is a single pLang property, and
            // null is passed where other methods pass a LocalAuth.
            jsonstr.Add("pLang", LanguageHelper.GetDeviceLanguage());
            var result = await mWebService.MakeRequest<BICountryReturn>("GetCountries", jsonstr.ToString(), null, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BICountryReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetCountries Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BILookupReturn> GetTimeZones()
        {
            BILookupReturn ret = new BILookupReturn();
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            // Same credential-free body as GetCountries, with only the operation name changed.
            jsonstr.Add("pLang", LanguageHelper.GetDeviceLanguage());
            var result = await mWebService.MakeRequest<BILookupReturn>("GetTimeZones", jsonstr.ToString(), null, true);
            try
            {
                // Time zones are parsed into the general lookup result type rather than a
                // dedicated one.
                ret = JsonConvert.DeserializeObject<BILookupReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetTimeZones Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIGenderReturn> GetGenders(LocalAuth pAuth)
        {
            BIGenderReturn ret = new BIGenderReturn();
            GetGendersRequest req = new GetGendersRequest();

            // Fills a new GetGendersRequest field by field from the auth values and the device
            // language.
            req.UserName = pAuth.UserName;
            req.Password = pAuth.Password;
            req.CompanyId = pAuth.CompanyId;
            req.Lang = LanguageHelper.GetDeviceLanguage();
            req.Lang = LanguageHelper.GetDeviceLanguage();
            var jsonstr = JsonConvert.SerializeObject(new { GetGendersRequest = req}, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIGenderReturn>("GetGenders", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIGenderReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetGenders Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIGenderReturn> GetAllGenders(LocalAuth pAuth)
        {
            BIGenderReturn ret = new BIGenderReturn();
            // Builds the same request as GetGenders; the two differ only in the operation name
            // GetAllGenders.
            GetGendersRequest req = new GetGendersRequest();

            req.UserName = pAuth.UserName;
            req.Password = pAuth.Password;
            req.CompanyId = pAuth.CompanyId;
            req.Lang = LanguageHelper.GetDeviceLanguage();
            req.Lang = LanguageHelper.GetDeviceLanguage();
            var jsonstr = JsonConvert.SerializeObject(new { GetGendersRequest = req }, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIGenderReturn>("GetAllGenders", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIGenderReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetGenders Failed", ex);
            }
            return ret;
        }
        #region resource
        public async System.Threading.Tasks.Task<BIResourceReturn> DownloadFile(LocalAuth pAuth, long pResourceType, long pResourceId, int pStartIndex)
        {
            BIResourceReturn ret = new BIResourceReturn();
            System.Json.JsonObject oc = new System.Json.JsonObject();
            // The inner body holds the identity and language fields plus Type from pResourceType,
            // Id from pResourceId and StartIndex from pStartIndex, each forwarded unchanged.
            oc.Add("CompanyId", pAuth.CompanyId);
            oc.Add("AppId", pAuth.AppId);
            oc.Add("UserName", pAuth.UserName);
            oc.Add("Password", pAuth.Password);
            oc.Add("Lang", LanguageHelper.GetDeviceLanguage());
            oc.Add("Type", pResourceType);
            oc.Add("Id", pResourceId);
            oc.Add("StartIndex", pStartIndex);
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            jsonstr.Add("DownloadFileRequest", oc);

            // The operation name sent is DownloadFileV2, not the method's name, and the JsonObject
            // is handed over without calling ToString.
            var result = await mWebService.MakeRequest<BIResourceReturn>("DownloadFileV2", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIResourceReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DownloadFile Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<BIResourceReturn> DownloadThumbnail(LocalAuth pAuth, long pResourceType, long pResourceId, int pStartIndex)
        {
            BIResourceReturn ret = new BIResourceReturn();
            System.Json.JsonObject oc = new System.Json.JsonObject();
            oc.Add("CompanyId", pAuth.CompanyId);
            oc.Add("AppId", pAuth.AppId);
            oc.Add("UserName", pAuth.UserName);
            oc.Add("Password", pAuth.Password);
            oc.Add("Lang", LanguageHelper.GetDeviceLanguage());
            oc.Add("Type", pResourceType);
            oc.Add("Id", pResourceId);
            oc.Add("StartIndex", pStartIndex);
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            // The thumbnail request also uses the DownloadFileRequest wrapper key. Only the
            // operation name DownloadThumbnailV2 separates it from DownloadFile.
            jsonstr.Add("DownloadFileRequest", oc);

            var result = await mWebService.MakeRequest<BIResourceReturn>("DownloadThumbnailV2", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIResourceReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DownloadThumbnail Failed", ex);
            }
            return ret;
        }

        public async System.Threading.Tasks.Task<SvcReturn> UploadFile3(LocalAuth auth, WebServiceUploadCallbacks callback, string filename, string mimeType, byte[] bytes, long resourceType, string galleryname, long galleryId, long? postId)
        {
            SvcReturn ret = new SvcReturn();
            // Upload parameters travel as string form values rather than a JSON body, so every
            // number is converted with ToString. The keys here carry a p prefix, unlike the JSON
            // request fields.
            System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
            values.Add("pUserName", auth.UserName);
            values.Add("pPassword", auth.Password);
            values.Add("pCompanyId", auth.CompanyId.ToString());
            values.Add("pResourceTypeId", resourceType.ToString());
            values.Add("pGalleryName", galleryname);
            values.Add("pGalleryId", galleryId.ToString());
            // A missing post id is sent as an empty value: postId 17 gives "17", and null gives an
            // empty string.
            values.Add("pPostId", postId.HasValue ? postId.Value.ToString() : "");

            // MakeUploadRequest receives the callback object together with the file name, MIME
            // type, raw bytes and the form values. Its text reply is then parsed like the other
            // replies, and any exception it throws is not caught here.
            var result =  await mWebService.MakeUploadRequest(auth, callback, "UploadFile", filename, mimeType, bytes, values);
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


        public async System.Threading.Tasks.Task<BIResourceReturn> GetPostResources(LocalAuth pAuth, long pPostId, int pResWidth)
        {
            BIResourceReturn ret = new BIResourceReturn();
            System.Json.JsonObject oc = new System.Json.JsonObject();
            // The body carries PostId from pPostId and ResourceWidth from pResWidth under the
            // GetPostsRequest key, while the operation called is GetPostResourcesV2.
            oc.Add("CompanyId", pAuth.CompanyId);
            oc.Add("AppId", pAuth.AppId);
            oc.Add("UserName", pAuth.UserName);
            oc.Add("Password", pAuth.Password);
            oc.Add("Lang", LanguageHelper.GetDeviceLanguage());
            oc.Add("PostId", pPostId);
            oc.Add("ResourceWidth", pResWidth);
            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            jsonstr.Add("GetPostsRequest", oc);

            var result = await mWebService.MakeRequest<BIResourceReturn>("GetPostResourcesV2", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIResourceReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPostResources Failed", ex);
            }
            return ret;
        }
        public async System.Threading.Tasks.Task<SvcReturn> DeleteResource(LocalAuth pAuth, long pPostId, long pResourceId)
        {
            SvcReturn ret = new SvcReturn();
            System.Json.JsonObject oc = new System.Json.JsonObject();
            // Identifies the resource to delete by both PostId and ResourceId, sent alongside the
            // usual identity and language fields.
            oc.Add("CompanyId", pAuth.CompanyId);
            oc.Add("AppId", pAuth.AppId);
            oc.Add("UserName", pAuth.UserName);
            oc.Add("Password", pAuth.Password);
            oc.Add("PostId", pPostId);
            oc.Add("ResourceId", pResourceId);
            oc.Add("Lang", LanguageHelper.GetDeviceLanguage());

            System.Json.JsonObject jsonstr = new System.Json.JsonObject();
            jsonstr.Add("DeleteResourceRequest", oc);

            // As in the other methods, the JsonObject is passed directly and only the parsing of
            // the SvcReturn reply sits inside the try.
            var result = await mWebService.MakeRequest<SvcReturn>("DeleteResource", jsonstr, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DeleteResource Failed", ex);
            }
            return ret;
        }
        #endregion
    }
}
