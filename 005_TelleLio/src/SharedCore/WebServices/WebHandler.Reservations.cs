/*
 * Wraps the server's reservation operations (appointment chats, calendar sync, reopening
 * appointments, quotes, in-app consultations and classes) as async methods on the partial
 * WebHandler. Each method follows one path: it builds a request or takes one from the caller,
 * fills in company, app, user name and password from the LocalAuth plus the device language, and
 * wraps the request as a JSON object with a single "request" property using the shared
 * mMicrosoftDateFormatSettings. It then sends that JSON with an operation name to
 * mWebService.MakeRequest and deserializes the reply string into the method's return type. The
 * methods share only the mWebService and mMicrosoftDateFormatSettings fields and need no calling
 * order among themselves.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Helper;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.Helpers;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        #region Chat

        /// <summary>
        /// Fetches confirmed appointment chats for the signed-in user. The request carries only
        /// credentials and language, with no appointment or date filter, so narrowing the result is
        /// left to the server reply.
        /// </summary>
        public async Task<BIAppointmentChatReturn> GetConfirmedAppointmentChats(LocalAuth pAuth)
        {
            // This empty result is what the caller receives if deserialization throws, so a parse
            // failure yields a non-null object rather than an exception.
            var ret = new BIAppointmentChatReturn();
            var request = new GetAppointmentChatRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            // Serializing new { request } nests the fields under a "request" key, as in
            // {"request":{"CompanyId":...}}. Sending the request object directly would drop that
            // wrapper.
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // MakeRequest is awaited outside the try, so any exception it raises reaches the
            // caller unlogged. Only failures while parsing the reply below are caught.
            var strResult = await mWebService.MakeRequest<BIAppointmentChatReturn>("GetConfirmedAppointmentChats", strRequest, pAuth, true);
            try
            {
                // If the reply is the JSON literal null, this assigns null and the caller gets
                // null instead of the empty default.
                ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(strResult);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the method then returns the empty
                // object created at the top.
                MasterLogger.LogMsg("GetConfirmedAppointmentChats Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests the binary content of one chat message, identified by its Guid together with an
        /// appointment id and a consultation id. All three are sent exactly as given, with no check
        /// for Guid.Empty or zero ids.
        /// </summary>
        public async Task<BIAppointmentChatReturn> GetBinaryContentFor(LocalAuth pAuth, Guid pMessageGuid, long pAppointmentId, long pConsultationId)
        {
            var ret = new BIAppointmentChatReturn();
            var request = new GetAppointmentChatRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            // These three fields are what distinguish this request from the one sent by
            // GetConfirmedAppointmentChats, which builds the same request type without them.
            request.MessageGuid = pMessageGuid;
            request.AppointmentId = pAppointmentId;
            request.ConsultationId = pConsultationId;
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // The operation name passed here is the only thing that separates this call from the
            // chats list call besides the extra fields. The type argument matches the type
            // deserialized below.
            var strResult = await mWebService.MakeRequest<BIAppointmentChatReturn>("GetBinaryContentFor", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetBinaryContentFor Failed", ex);
            }

            return ret;
        }


        #endregion

        #region Calendar Sync

        /// <summary>
        /// Sends a calendar sync request prepared by the caller. If MobileCalendarSyncRequest is a
        /// class, the credentials and language are written onto the caller's own object, so those
        /// fields stay changed after the call returns.
        /// </summary>
        public async Task<BIMobileCalendarSyncReturn> GetiCalSyncData(LocalAuth pAuth, MobileCalendarSyncRequest pRequest)
        {
            var ret = new BIMobileCalendarSyncReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            // The device language is read on every call here rather than stored on the handler.
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIMobileCalendarSyncReturn>("GetiCalSyncData", strRequest, pAuth, true);
            try
            {
                // A parse failure leaves an empty BIMobileCalendarSyncReturn, so the caller cannot
                // tell "nothing to sync" from "unreadable reply" by the result alone.
                ret = JsonConvert.DeserializeObject<BIMobileCalendarSyncReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetiCalSyncData Failed", ex);
            }

            return ret;
        }
        #endregion

        #region Appointment Actions
        /// <summary>
        /// Asks the server to reopen a cancelled appointment, sending only its id in an
        /// UpdateAppointmentStatusRequest. No status value is set here; the operation name given to
        /// MakeRequest is what marks this as a reopen.
        /// </summary>
        public async Task<BIAppointmentReturn> ReopenCancelledAppointment(LocalAuth pAuth, long pAppointmentId)
        {
            var ret = new BIAppointmentReturn();
            var request = new UpdateAppointmentStatusRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.AppointmentId = pAppointmentId;
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // Any error from the transport propagates to the caller, while a malformed reply
            // returns an empty BIAppointmentReturn.
            var strResult = await mWebService.MakeRequest<BIAppointmentReturn>("ReopenCancelledAppointment", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReopenCancelledAppointment Failed", ex);
            }

            return ret;
        }

        #endregion

        #region Quotes

        /// <summary>
        /// Reserve, release, release-item and extend all share this shape: the caller's
        /// QuoteRequest gets the credentials and language and is sent under a different operation
        /// name, returning a BIQuoteReturn. Which quote is affected comes entirely from the fields
        /// the caller already set in pRequest.
        /// </summary>
        public async Task<BIQuoteReturn> ReserveQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            var ret = new BIQuoteReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIQuoteReturn>("ReserveQuote", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReserveQuote Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Identical to ReserveQuote apart from the operation name. The same QuoteRequest instance
        /// can be reused for both, because the credential fields are overwritten on every call.
        /// </summary>
        public async Task<BIQuoteReturn> ReleaseQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            var ret = new BIQuoteReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIQuoteReturn>("ReleaseQuote", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReleaseQuote Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends the caller's QuoteRequest under the item-level release operation. Whatever item
        /// identifiers pRequest carries are passed through untouched.
        /// </summary>
        public async Task<BIQuoteReturn> ReleaseQuoteItem(LocalAuth pAuth, QuoteRequest pRequest)
        {
            var ret = new BIQuoteReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIQuoteReturn>("ReleaseQuoteItem", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReleaseQuoteItem Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same pattern under the extend operation. No extension length is set here, so any such
        /// value must already be on pRequest.
        /// </summary>
        public async Task<BIQuoteReturn> ExtendQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            var ret = new BIQuoteReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIQuoteReturn>("ExtendQuote", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ExtendQuote Failed", ex);
            }

            return ret;
        }
        #endregion

        #region In App Consultation
        /// <summary>
        /// Pages through one client's in-app consultation history. With only auth and client id, it
        /// sends Page 0 and Records 5. Passing pPage as null sends Page as null, and pPage 2 with
        /// pRecords 10 sends Page=2 and Records=10 unchanged, with no range check on either value.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultationHistoryByClient(LocalAuth pAuth, long pClientId, int? pPage = 0, int pRecords = 5)
        {
            var ret = new BIServiceConsultationReturn();
            var request = new GetInAppConsultationsRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            // The client comes from the argument here. The waiting-list methods below instead take
            // the customer from pAuth.UserId.
            request.CustomerId = pClientId;
            request.Page = pPage;
            request.Records = pRecords;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // The history reply is deserialized into BIServiceConsultationReturn, the same type
            // used by the single-consultation calls.
            var strResult = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultationHistoryByClient", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultationHistoryByClient Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Fetches one consultation by id. GetInAppConsultPhotos sends an identical
        /// GetInAppConsultationRequest body, so only the operation name distinguishes the two
        /// calls.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultation(LocalAuth pAuth, long pConsultationId)
        {
            var ret = new BIServiceConsultationReturn();
            var request = new GetInAppConsultationRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            request.ConsultationId = pConsultationId;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultation", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultation Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same request as GetInAppConsultation under a different operation name, so changing the
        /// request building in one without the other would make the two calls diverge.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultPhotos(LocalAuth pAuth, long pConsultationId)
        {
            var ret = new BIServiceConsultationReturn();
            var request = new GetInAppConsultationRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            request.ConsultationId = pConsultationId;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultPhotos", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultPhotos Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Submit and Update both take a SubmitInAppConsultationRequest and differ only in the
        /// operation name. As with the quote methods, the credentials are written onto the caller's
        /// request object.
        /// </summary>
        public async Task<BIServiceConsultationReturn> SubmitInAppConsultation(LocalAuth pAuth, SubmitInAppConsultationRequest pRequest)
        {
            var ret = new BIServiceConsultationReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIServiceConsultationReturn>("SubmitInAppConsultation", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SubmitInAppConsultation Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Whatever identifies the consultation being updated must already be set on pRequest,
        /// because this method adds only credentials and language.
        /// </summary>
        public async Task<BIServiceConsultationReturn> UpdateInAppConsultation(LocalAuth pAuth, SubmitInAppConsultationRequest pRequest)
        {
            var ret = new BIServiceConsultationReturn();
            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIServiceConsultationReturn>("UpdateInAppConsultation", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateInAppConsultation Failed", ex);
            }

            return ret;
        }
        #endregion

        #region Classes
        /// <summary>
        /// Lists class locations. The request holds nothing beyond credentials and language.
        /// </summary>
        public async Task<BIClassLocationReturn> GetClassesLocations(LocalAuth pAuth)
        {
            var ret = new BIClassLocationReturn();
            var request = new GetClassesLocationsRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIClassLocationReturn>("GetClassesLocations", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassLocationReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClassesLocations Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Fetches classes at one location for a span of days. The defaults send a null StartDate
        /// and NumberOfDays 7; for example, pNumberOfDays 3 sends 3 as given. Zero or negative day
        /// counts are not rejected here.
        /// </summary>
        public async Task<BIClassReturn> GetClasses(LocalAuth pAuth, long pLocationId, DateTime? pStartDate = null, long pNumberOfDays = 7)
        {
            var ret = new BIClassReturn();
            var request = new GetClassesRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            request.LocationId = pLocationId;
            // A null start date is forwarded as null rather than replaced with today's date in
            // this method.
            request.StartDate = pStartDate;
            request.NumberOfDays = pNumberOfDays;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIClassReturn>("GetClasses", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClasses Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Fetches one class by id, optionally narrowed by location, employee, date and start time.
        /// Each optional value is copied only when non-null, so omitted ones keep whatever default
        /// GetClassRequest gives those properties.
        /// </summary>
        public async Task<BIClassReturn> GetClass(LocalAuth pAuth, long pClassId, long? pLocationId = null, long? pEmployeeId = null, DateTime? pClassDate = null, TimeSpan? pStartTime = null)
        {
            var ret = new BIClassReturn();
            var request = new GetClassRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.ClassId = pClassId;

            // Reading .Value on an empty nullable throws InvalidOperationException, which is why
            // each assignment is guarded.
            if (pEmployeeId != null)
                request.EmployeeId = pEmployeeId.Value;
            if (pLocationId != null)
                request.LocationId = pLocationId.Value;
            if (pClassDate != null)
                request.ClassDate = pClassDate.Value;
            if (pStartTime != null)
                request.StartTime = pStartTime.Value;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // Both GetClass overloads post to the same "GetClass" operation and differ only in
            // which request fields they fill.
            var strResult = await mWebService.MakeRequest<BIClassReturn>("GetClass", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClass Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Overload that identifies the class by a schedule master id instead of location, employee
        /// and time. A call such as GetClass(auth, 10L, 20L) binds here, because long to long is an
        /// identity conversion while the other overload would need long to long?. To pass a
        /// location to the other overload, name it (pLocationId: 20) or pass a long?.
        /// </summary>
        public async System.Threading.Tasks.Task<BIClassReturn> GetClass(LocalAuth pAuth, long pClassId, long pClassScheduleMasterId)
        {
            var ret = new BIClassReturn();
            var request = new GetClassRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.ClassId = pClassId;
            // No location, employee, date or time is set on this path, so those request properties
            // stay at their defaults.
            request.ClassScheduleMasterId = pClassScheduleMasterId;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            var strResult = await mWebService.MakeRequest<BIClassReturn>("GetClass", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClass Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Adds the signed-in user to a class's waiting list for a slot given by class, staff,
        /// location and start time. The customer is always pAuth.UserId, so this overload cannot
        /// add a different client.
        /// </summary>
        public async Task<BIClassReturn> JoinWaitingList(LocalAuth pAuth, long pClassId, long pStaffId, long pLocationId, DateTime pStartTime)
        {
            var ret = new BIClassReturn();
            var request = new ClassWaitingListRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            request.CustomerId = pAuth.UserId;
            request.ClassId = pClassId;
            request.EmployeeId = pStaffId;
            request.LocationId = pLocationId;
            // The full start DateTime goes into ClassDateTime and is written using the shared date
            // settings during serialization.
            request.ClassDateTime = pStartTime;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // The reply is read as a BIClassReturn, the same type used by the class lookups.
            var strResult = await mWebService.MakeRequest<BIClassReturn>("JoinWaitingList", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("JoinWaitingList Failed", ex);
            }

            return ret;
        }
        /// <summary>
        /// Overload keyed by schedule master id. Its argument order puts the schedule master id
        /// before the class id, the reverse of the class-first order in the other overload. Both
        /// are long, so swapped arguments still compile and send the wrong ids.
        /// </summary>
        public async System.Threading.Tasks.Task<BIClassReturn> JoinWaitingList(LocalAuth pAuth, long pClassScheduleMasterId, long pClassId)
        {
            var ret = new BIClassReturn();
            var request = new ClassWaitingListRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            // As in the other overload, the customer is taken from the auth object, not from an
            // argument.
            request.CustomerId = pAuth.UserId;
            request.ClassId = pClassId;
            request.ClassScheduleMasterId = pClassScheduleMasterId;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // Shares the "JoinWaitingList" operation with the slot-based overload. Here staff,
            // location and time are left unset and ClassScheduleMasterId is filled instead.
            var strResult = await mWebService.MakeRequest<BIClassReturn>("JoinWaitingList", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("JoinWaitingList Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Removes the user from a waiting list. It sends the waiting-list id plus the same class,
        /// staff, location and start-time fields as the slot-based JoinWaitingList, again with the
        /// customer taken from pAuth.UserId.
        /// </summary>
        public async Task<BIClassReturn> LeaveWaitingList(LocalAuth pAuth, long pWaitinglistId, long pClassId, long pStaffId, long pLocationId, DateTime pStartTime)
        {
            var ret = new BIClassReturn();
            var request = new ClassWaitingListRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();

            request.CustomerId = pAuth.UserId;
            request.ClassId = pClassId;
            // The waiting-list id is the one field that join does not send, and it travels
            // alongside the slot fields rather than replacing them.
            request.WaitListId = pWaitinglistId;
            request.EmployeeId = pStaffId;
            request.LocationId = pLocationId;
            request.ClassDateTime = pStartTime;

            var strRequest = JsonConvert.SerializeObject(new { request }, mMicrosoftDateFormatSettings);

            // A transport failure propagates to the caller. An unreadable reply returns an empty
            // BIClassReturn, indistinguishable here from a reply with no content.
            var strResult = await mWebService.MakeRequest<BIClassReturn>("LeaveWaitingList", strRequest, pAuth, true);
            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strResult);

            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }

            // The result is either the deserialized reply or the empty object created at the top,
            // never a partially filled one.
            return ret;
        }


        #endregion
    }
}
