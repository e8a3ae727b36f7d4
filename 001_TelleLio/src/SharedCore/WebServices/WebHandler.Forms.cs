/*
 * Wraps each remote operation as a typed async call: the method builds a request from the caller's
 * LocalAuth credentials, device language and its own arguments, and sends it through mWebService.
 * JSON calls put the request under a top-level "request" key, serialize it with the shared
 * mMicrosoftDateFormatSettings, and pass it to MakeRequest by operation name. Uploads send
 * credentials as string form fields through MakeUploadRequest. Each reply string is then parsed
 * into the return type. A parse error is logged and the method returns an empty return object.
 * Calls that take no LocalAuth pass null auth to MakeRequest.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Org.Json;

using BookIt;
using TelleLio.Models.Models;
using TelleLio.Models.Service;
using TelleLio.Models.ServiceModels;
using TelleLio.Models.RequestModels.Impl;

using Newtonsoft.Json;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using SharedCore.AuthServices;
using SharedCore.Database;
using SharedCore.Helpers;
using SharedCore.WebServices;
using SharedCore.Helper;
#endregion

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        #region Process Methods

        /// <summary>
        /// Asks for the activity history of one appointment. The request carries the caller's
        /// company, app and credentials plus the appointment id. pPage and pRecords are not copied
        /// into the request.
        /// </summary>
        public async Task<BIActivityHistoryReturn> GetAppointmentActivityHistory(LocalAuth pAuth, long pAppointmentId, int pPage = 0, int pRecords = 20)
        {
            // Pre-built empty result. The method returns this object when deserialization throws,
            // so a parse failure never reaches the caller as an exception.
            BIActivityHistoryReturn ret = new BIActivityHistoryReturn();

            GetActivityHistoryRequest req = new GetActivityHistoryRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pAppointmentId
            };

            // The anonymous wrapper makes the JSON body an object whose single property "request"
            // holds the serialized request fields.
            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // Awaited outside the try block, so an exception thrown by MakeRequest itself goes to
            // the caller; only the parsing below is caught. The final true is passed through as
            // MakeRequest's return-handler flag, like every authenticated call here.
            var r = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetAppointmentActivityHistory", serializedRequest, pAuth, true);
            try
            {
                // The raw reply string is parsed again here into the concrete type, and this parse
                // decides what the method returns.
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIActivityHistoryReturn>(r);
            }
            catch (Exception e)
            {
                // Logs and falls through, leaving ret as the empty instance made at the start.
                MasterLogger.LogMsg("GetAppointmentActivityHistory Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Fetches one page of chat history for either an appointment or a consult. Both ids are
        /// nullable and are copied into the request unchanged, so a null id reaches the serializer
        /// as null. Choosing between them is left to the server.
        /// </summary>
        public async Task<BIChatReturn> GetChatHistory(LocalAuth pAuth, long? pAppointmentId, long? pConsultId, int pPage)
        {
            BIChatReturn ret = new BIChatReturn();

            GetChatHistoryRequest req = new GetChatHistoryRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Page = pPage,
                AppointmentId = pAppointmentId,
                ConsultId = pConsultId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // An exception from the request is not caught here; it surfaces to the awaiting
            // caller.
            var r = await mWebService.MakeRequest<BIChatReturn>("GetChatHistory", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIChatReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetChatHistory Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Uploads a photo tied to an appointment or a consult, using form fields rather than a
        /// JSON body. The result is parsed as a plain SvcReturn.
        /// </summary>
        public async Task<SvcReturn> UploadPhotoFor(LocalAuth auth, WebServiceUploadCallbacks callback, string filename, string mimeType, byte[] bytes, long? pApointmentId, long? pConsultId)
        {
            SvcReturn ret = new SvcReturn();

            //PARAMETERS
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            //ADD USER
            parameters.Add("pUserName", auth.UserName);
            // Credentials travel as separate string form fields ("pUserName", "pPassword",
            // "pCompanyId") instead of inside a serialized request object.
            parameters.Add("pPassword", auth.Password);
            parameters.Add("pCompanyId", auth.CompanyId.ToString());
            //ADD APPT ID
            if (pApointmentId != null)
            {
                // An appointment id takes precedence. When pApointmentId is set, pConsultId is
                // ignored even if it is also set.
                parameters.Add("pApptId", pApointmentId.Value.ToString());
                // "APPT" tells the receiver that the id in "pApptId" is an appointment id.
                parameters.Add("pUploadType", "APPT");
            }
            else if (pConsultId != null)
            {
                // A consult id is sent under the same "pApptId" key, and only "pUploadType" =
                // "INAPP" tells it apart. Example: a null appointment id and consult 42 give
                // pApptId="42", pUploadType="INAPP". If both ids are null, neither field is added.
                parameters.Add("pApptId", pConsultId.Value.ToString());
                parameters.Add("pUploadType", "INAPP");
            }


            // MakeUploadRequest takes the file name, MIME type and raw bytes, plus the callback
            // object that is handed straight to it, together with the form fields built above.
            var r = await mWebService.MakeUploadRequest(auth, callback, "UploadPhotoFor", filename, mimeType, bytes, parameters);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<SvcReturn>(r);
            }
            catch (Exception e)
            {
                // The failure is logged and the empty SvcReturn made at the start is returned.
                MasterLogger.LogMsg("GetCompanyProfile Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Sends a registration request that pairs the caller's current credentials with a target
        /// company id. AppId is not set on this request.
        /// </summary>
        public async Task<SvcReturn> RegisterGeneric(LocalAuth pAuth, long pNewCompanyId)
        {
            SvcReturn ret = new SvcReturn();

            RegisterRequest req = new RegisterRequest()
            {
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                CompanyId = pAuth.CompanyId,
                Lang = LanguageHelper.GetDeviceLanguage(),
                NewCompanyId = pNewCompanyId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // Like the other authenticated calls, the reply is awaited before the try, so only
            // parsing is guarded.
            var r = await mWebService.MakeRequest<SvcReturn>("RegisterGeneric", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<SvcReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("RegisterGeneric Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Links a second account to the caller's account. The caller's password is sent as stored
        /// in LocalAuth. The linked account's password arrives in clear text and is hashed here
        /// before it is sent.
        /// </summary>
        public async Task<SvcReturn> LinkAccounts(LocalAuth pAuth, string pLinkUsername, string pLinkClearPassword, long pLinkCompanyId)
        {
            SvcReturn ret = new SvcReturn();

            // LinkPassword is produced by LocalAuth.HashPassword, so the server receives the
            // linked account's password in the same hashed form as the caller's stored Password.
            LinkAccountRequest req = new LinkAccountRequest()
            {
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                CompanyId = pAuth.CompanyId,
                Lang = LanguageHelper.GetDeviceLanguage(),
                LinkUserName = pLinkUsername,
                LinkPassword = LocalAuth.HashPassword(pLinkClearPassword),
                LinkCompanyId = pLinkCompanyId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<SvcReturn>("LinkAccounts", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<SvcReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("LinkAccounts Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Requests counts for a list of user ids. The list is passed through unchanged, so a null
        /// or empty list is serialized as given.
        /// </summary>
        public async Task<BIGenericCountReturn> GetGenericCounts(LocalAuth pAuth, List<long> pUserIds)
        {
            BIGenericCountReturn ret = new BIGenericCountReturn();

            GenericCountRequest req = new GenericCountRequest()
            {
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                CompanyId = pAuth.CompanyId,
                Lang = LanguageHelper.GetDeviceLanguage(),
                UserIds = pUserIds
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // The reply is parsed into BIGenericCountReturn; a parse error leaves the empty
            // instance.
            var r = await mWebService.MakeRequest<BIGenericCountReturn>("GetGenericCounts", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIGenericCountReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetGenericCounts Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Loads one filled-in form instance, identified by its form data id, for a given customer.
        /// </summary>
        public async Task<BIFormReturn> GetFormWithData(LocalAuth pAuth, long pFormDataId, long pCustomerId)
        {
            BIFormReturn ret = new BIFormReturn();

            GetCustomerFormRequest req = new GetCustomerFormRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                FormDataId = pFormDataId,
                CustomerId = pCustomerId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIFormReturn>("GetFormWithData", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIFormReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetFormWithData Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Sends form answers that the caller has already placed on pRequest. Only the auth and
        /// language fields are filled in here.
        /// </summary>
        public async Task<BIFormReturn> PostFormAnswers(LocalAuth pAuth, SubmitCustomerFormRequest pRequest)
        {
            BIFormReturn ret = new BIFormReturn();

            // These assignments overwrite the credential, app and language fields on the caller's
            // own request object before it is serialized. Any values the caller set there are
            // lost, and the object stays changed after the call.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            // The caller's request object is wrapped and serialized here; answers already on it go
            // out unchanged.
            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = pRequest }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIFormReturn>("PostFormAnswers", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIFormReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("PostFormAnswers Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Marks a form as submitted. It reuses SubmitCustomerFormRequest with Submit set to true
        /// and only the form data id, and sends no answers.
        /// </summary>
        public async Task<BIFormReturn> SubmitForm(LocalAuth pAuth, long pFormDataId)
        {
            BIFormReturn ret = new BIFormReturn();

            SubmitCustomerFormRequest req = new SubmitCustomerFormRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Submit = true,
                FormDataId = pFormDataId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // The operation name "SubmitForm" differs from PostFormAnswers, although both use the
            // same request type.
            var r = await mWebService.MakeRequest<BIFormReturn>("SubmitForm", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIFormReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("SubmitForm Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Uploads an image for one form answer through the multipart path and parses the reply as
        /// a BIFormReturn rather than a plain SvcReturn.
        /// </summary>
        public async Task<BIFormReturn> UploadFormImage(LocalAuth auth, WebServiceUploadCallbacks callback, string filename, string mimeType, byte[] bytes, long pAnswerId, long pPhotoId)
        {
            BIFormReturn ret = new BIFormReturn();

            //PARAMETERS
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            //ADD USER
            parameters.Add("pUserName", auth.UserName);
            // Credential form fields use the same keys as UploadPhotoFor.
            parameters.Add("pPassword", auth.Password);
            parameters.Add("pCompanyId", auth.CompanyId.ToString());
            // Both ids are converted to text with ToString, since the form-field dictionary holds
            // strings only.
            parameters.Add("pAnswerId", pAnswerId.ToString());
            // The photo id argument goes out under the field name "pImageId".
            parameters.Add("pImageId", pPhotoId.ToString());

            // "UploadFormImage" names the upload operation. Upload exceptions are not caught here.
            var r = await mWebService.MakeUploadRequest(auth, callback, "UploadFormImage", filename, mimeType, bytes, parameters);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIFormReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("UploadFormImage Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Lists the images attached to one answer. The form, customer, question and answer ids are
        /// all sent together.
        /// </summary>
        public async Task<BIFormReturn> GetImagesForAnswer(LocalAuth pAuth, long pFormDataId, long pCustomerId, long pQuestionId, long pAnswerId)
        {
            BIFormReturn ret = new BIFormReturn();

            GetCustomerFormImagesRequest req = new GetCustomerFormImagesRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                FormDataId = pFormDataId,
                CustomerId = pCustomerId,
                AnswerId = pAnswerId,
                QuestionId = pQuestionId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIFormReturn>("GetImagesForAnswer", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIFormReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetImagesForAnswer Failed", e);
            }

            return ret;
        }



        //get non auth services
        public async Task<BICompanyReturn> GetCompanyProfileUA(long pCompanyId)
        {
            // The unauthenticated calls below send only an id and the device language, with no
            // user name, password or app id.
            BICompanyReturn ret = new BICompanyReturn();

            CompanyProfileRequest req = new CompanyProfileRequest()
            {
                CompanyId = pCompanyId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // Passes null instead of a LocalAuth, unlike the authenticated calls above.
            var r = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyProfileUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICompanyReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetCompanyProfileUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same shape as GetCompanyProfileUA: the id is taken straight from the argument and sent
        /// without credentials.
        /// </summary>
        public async Task<BIServiceReturn> GetServicesUA(long pCompanyId)
        {
            BIServiceReturn ret = new BIServiceReturn();

            GetServicesRequest req = new GetServicesRequest()
            {
                CompanyId = pCompanyId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIServiceReturn>("GetServicesUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIServiceReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetServicesUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Looks up one service by its id rather than by company, and still returns a
        /// BIServiceReturn.
        /// </summary>
        public async Task<BIServiceReturn> GetServiceUA(long pServiceId)
        {
            BIServiceReturn ret = new BIServiceReturn();

            GetServiceRequest req = new GetServiceRequest()
            {
                ServiceId = pServiceId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIServiceReturn>("GetServiceUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIServiceReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetServiceUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Lists the packages for a company without credentials.
        /// </summary>
        public async Task<BIPackageReturn> GetPackagesUA(long pCompanyId)
        {
            BIPackageReturn ret = new BIPackageReturn();

            GetPackagesRequest req = new GetPackagesRequest()
            {
                CompanyId = pCompanyId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIPackageReturn>("GetPackagesUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIPackageReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPackagesUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Single-package lookup by id, returning the same BIPackageReturn type as the list call.
        /// </summary>
        public async Task<BIPackageReturn> GetPackageUA(long pPackageId)
        {
            BIPackageReturn ret = new BIPackageReturn();

            GetPackageRequest req = new GetPackageRequest()
            {
                PackageId = pPackageId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIPackageReturn>("GetPackageUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIPackageReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPackageUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Lists the classes for a company without credentials.
        /// </summary>
        public async Task<BIClassReturn> GetClassesUA(long pCompanyId)
        {
            BIClassReturn ret = new BIClassReturn();

            GetClassesRequest req = new GetClassesRequest()
            {
                CompanyId = pCompanyId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIClassReturn>("GetClassesUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIClassReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetClassesUA Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Single-class lookup by id, returning BIClassReturn like the list call.
        /// </summary>
        public async Task<BIClassReturn> GetClassUA(long pClassId)
        {
            BIClassReturn ret = new BIClassReturn();

            GetClassRequest req = new GetClassRequest()
            {
                ClassId = pClassId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIClassReturn>("GetClassUA", serializedRequest, null, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIClassReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetClassUA Failed", e);
            }

            return ret;
        }




        /// <summary>
        /// Version check for a company. The company id is given explicitly, and the request body
        /// holds only that id and the language, even when pAuth is supplied.
        /// </summary>
        public async Task<BICheckVersionReturn> CheckVersion(long pCompanyId, LocalAuth pAuth, bool pDoCallReturnHandler = true)
        {
            BICheckVersionReturn ret = new BICheckVersionReturn();

            CheckVersionRequest req = new CheckVersionRequest()
            {
                CompanyId = pCompanyId,
                Lang = LanguageHelper.GetDeviceLanguage()
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // The only call here that lets the caller choose the final MakeRequest flag. Every
            // other JSON call passes true, so callers can turn it off for this check alone.
            var r = await mWebService.MakeRequest<BICheckVersionReturn>("CheckVersion", serializedRequest, pAuth, pDoCallReturnHandler);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICheckVersionReturn>(r);
            }
            catch (Exception e)
            {
                // On parse failure the caller gets an empty BICheckVersionReturn rather than an
                // exception.
                MasterLogger.LogMsg("CheckVersion Failed", e);
            }

            return ret;
        }


        //add on services

        public async Task<BIAddOnReturn> GetAddOnsForCompany(LocalAuth pAuth)
        {
            // Fetches the add-ons for the caller's own company; the company id comes from pAuth.
            BIAddOnReturn ret = new BIAddOnReturn();

            GetAddOnsRequest req = new GetAddOnsRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIAddOnReturn>("GetAddOnsForCompany", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIAddOnReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetAddOnsForCompany Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Adds add-ons to an appointment. It throws ArgumentNullException from Select before any
        /// request is made if pAddOns is null.
        /// </summary>
        public async Task<BIAppointmentReturn> AppendAddOnToAppointment(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            // The Append, Remove and Change calls all build an AddAddOnsRequest with the same
            // fields. Only the operation name below tells them apart.
            AddAddOnsRequest req = new AddAddOnsRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList(),
                AppointmentId = pApptId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            // The reply is parsed as an updated appointment, BIAppointmentReturn.
            var r = await mWebService.MakeRequest<BIAppointmentReturn>("AppendAddOnToAppointment", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIAppointmentReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("AppendAddOnToAppointment Failed", e);
            }

            return ret;
        }
        public async Task<BIAppointmentReturn> RemoveAddOnFromAppointment(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            // Same request type and add-on handling as in AppendAddOnToAppointment; the operation
            // name decides the effect.
            AddAddOnsRequest req = new AddAddOnsRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList(),
                AppointmentId = pApptId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIAppointmentReturn>("RemoveAddOnFromAppointment", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIAppointmentReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("RemoveAddOnFromAppointment Failed", e);
            }

            return ret;
        }
        public async Task<BIAppointmentReturn> ChangeAppointmentAddOns(LocalAuth pAuth, long pApptId, List<BIAddOn> pAddOns)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            // Same request construction as Append and Remove, sent under
            // "ChangeAppointmentAddOns".
            AddAddOnsRequest req = new AddAddOnsRequest()
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AddOns = pAddOns.Select(x => { x.Photo = null; return x; }).ToList(),
                AppointmentId = pApptId
            };

            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = req }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BIAppointmentReturn>("ChangeAppointmentAddOns", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIAppointmentReturn>(r);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("ChangeAppointmentAddOns Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Gets the lobby count for the caller's company. The request is built inline with only
        /// credentials, app id and language.
        /// </summary>
        public async Task<BILobbyReturn> GetLobbyCount(LocalAuth pAuth)
        {
            BILobbyReturn ret = new BILobbyReturn();

            // The anonymous wrapper gives the same "request"-keyed body shape as the other
            // methods, even though no named variable holds the request.
            var serializedRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new { request = new GetLobbyRequest() { CompanyId = pAuth.CompanyId, AppId = pAuth.AppId, UserName = pAuth.UserName, Password = pAuth.Password, Lang = LanguageHelper.GetDeviceLanguage() } }, mMicrosoftDateFormatSettings);
            var r = await mWebService.MakeRequest<BILobbyReturn>("GetLobbyCount", serializedRequest, pAuth, true);
            try
            {
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BILobbyReturn>(r);
            }
            catch (Exception e)
            {
                // On parse failure this method writes the exception to the console instead of
                // calling MasterLogger, then returns the empty BILobbyReturn.
                System.Console.WriteLine(e);
            }
            return ret;
        }
        #endregion
    }
}
