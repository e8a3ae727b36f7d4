/*
 * Wraps each appointment, payment, chat and calendar-sync endpoint of the remote service in one
 * async method of the partial WebHandler class. Every method follows the same path. It fills a
 * request object with the company, app, user credentials and device language taken from the
 * LocalAuth passed in. It then wraps the request in an anonymous object whose single property name
 * becomes the JSON root key, serializes it with the shared mMicrosoftDateFormatSettings and sends
 * it through mWebService under an endpoint name. Most methods parse the returned text into the
 * typed result; if parsing throws, the failure is logged and the empty result created at the start
 * is returned. Only GetCachedAdminAppointments uses MakeRequestV2 and puts the send itself inside
 * the try.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.Helper;
using SharedCore.Interfaces;
using SharedCore.Entities.Settings;
using TelleLio.Models.Models;
using TelleLio.Models.Enums;
using SharedCore.AuthServices;
using SharedCore.Defaults;
using SharedCore.Helpers;
using SharedCore.Parsers;
using SharedCore.WebServices;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        /// <summary>
        /// Fetches appointments for the admin view. Each optional filter is copied onto the request
        /// only when the caller supplies it, so a null filter leaves that field at whatever
        /// GetAppointmentsRequest initializes it to.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAdminAppointments( LocalAuth pAuth, DateTime? pStartDate = null, long? pNumberOfDays = null, long? pEmployeeId = null, long? pLocationId = null )
        {
            // Created up front so that a failed parse still hands the caller a non-null, empty
            // result instead of an exception.
            var ret = new BIAppointmentReturn();
            var req = new GetAppointmentsRequest();
            // Credentials and language always come from pAuth at call time, so callers never set
            // them on the request themselves.
            req.CompanyId = pAuth.CompanyId;
            req.AppId = pAuth.AppId;
            req.UserName = pAuth.UserName;
            req.Password = pAuth.Password;
            req.Lang = LanguageHelper.GetDeviceLanguage();

            // Example: GetAdminAppointments(auth, pEmployeeId: 7) sets only EmployeeId to 7, while
            // StartDate, NumberOfDays and LocationId keep their initial values.
            if ( pStartDate != null ) { req.StartDate = pStartDate.Value; }
            if ( pNumberOfDays != null ) { req.NumberOfDays = pNumberOfDays.Value; }
            if ( pEmployeeId != null ) { req.EmployeeId = pEmployeeId.Value; }
            if ( pLocationId != null ) { req.LocationId = pLocationId.Value; }

            // The anonymous wrapper's property name becomes the JSON root, giving
            // {"getAppointmentsRequest": {...}}, so renaming the property changes the payload the
            // endpoint receives.
            var lvJson = new { getAppointmentsRequest = req };
            // Every method serializes with this same settings field, so date fields such as
            // StartDate share one format across all endpoints.
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            // The send sits outside the try below, so an exception raised while sending propagates
            // to the caller and is not logged here; the same holds for every method that uses
            // MakeRequest.
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("GetAdminAppointments", lvRaw, pAuth, true);

            // The returned text is parsed again into the typed result. If that throws, ret keeps
            // the empty object from the start of the method.
            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                // The log text is the endpoint name followed by Failed, the pattern every method
                // in this class uses.
                MasterLogger.LogMsg("GetAdminAppointments Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Uses the same GetAppointmentsRequest type and root key as GetAdminAppointments, but the
        /// only field set beyond credentials and language is LastCycle, and the request goes to the
        /// V2 endpoint.
        /// </summary>
        public async Task<BICachedAppointmentReturn> GetCachedAdminAppointments( LocalAuth pAuth, DateTime? pLasCycle = null )
        {
            var ret = new BICachedAppointmentReturn();
            var req = new GetAppointmentsRequest();
            req.CompanyId = pAuth.CompanyId;
            req.AppId = pAuth.AppId;
            req.UserName = pAuth.UserName;
            req.Password = pAuth.Password;
            req.Lang = LanguageHelper.GetDeviceLanguage();
            // Without a previous cycle, LastCycle is sent as DateTime.MinValue, the earliest
            // representable date; a supplied pLasCycle overwrites it on the next line.
            req.LastCycle = DateTime.MinValue;
            if ( pLasCycle != null) { req.LastCycle = pLasCycle.Value; }                     
 
            var lvJson = new { getAppointmentsRequest = req };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);


            // Unlike the other methods, the send itself is inside the try, and MakeRequestV2
            // already yields the typed result, so no separate JSON parse follows. Any exception
            // from sending or parsing leaves ret as the empty object.
            try
            {
                ret = await mWebService.MakeRequestV2<BICachedAppointmentReturn>("GetCachedAdminAppointmentsV2", lvRaw, pAuth);                
            }
            catch (Exception e)
            {
                // The log text names the V2 endpoint that was called, not the method name.
                MasterLogger.LogMsg("GetCachedAdminAppointmentsV2 Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Takes a caller-built request and stamps the credentials and device language onto it,
        /// overwriting any values already in those fields. It is sent under the same
        /// getAppointmentsRequest root key that GetAdminAppointments uses.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointmentsBy( LocalAuth pAuth, GetAppointmentsRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { getAppointmentsRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointmentsBy", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetAppointmentsBy Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Same flow as GetAppointmentsBy, but with the GetPastAppointmentsRequest type and the
        /// getPastAppointmentsRequest root key that this endpoint takes.
        /// </summary>
        public async Task<BIAppointmentReturn> GetPastAppointments( LocalAuth pAuth, GetPastAppointmentsRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { getPastAppointmentsRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("GetPastAppointments", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetPastAppointments Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Builds a GetAppointmentRequest that names one appointment by pAppointmentId. HasBalance
        /// below sends the same shape and root key to a different endpoint.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointmentPhotos( LocalAuth pAuth, long pAppointmentId )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = new GetAppointmentRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.AppointmentId = pAppointmentId;

            var lvJson = new { getAppointmentRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointmentPhotos", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetAppointmentPhotos Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Differs from GetAppointmentPhotos only in the endpoint name and in returning a
        /// BIBalanceReturn instead of an appointment result.
        /// </summary>
        public async Task<BIBalanceReturn> HasBalance( LocalAuth pAuth, long pAppointmentId )
        {
            var ret = new BIBalanceReturn();
            var lvReq = new GetAppointmentRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.AppointmentId = pAppointmentId;

            var lvJson = new { getAppointmentRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIBalanceReturn>("HasBalance", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIBalanceReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("HasBalance Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Books an appointment and can carry a payment inside the same request, so booking and
        /// purchase go out in a single call.
        /// </summary>
        public async Task<BIAppointmentReturn> BookAppointment( LocalAuth pAuth, BookAppointmentRequest pRequest, PurchaseAppointmentRequest pPayRequest = null )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            // The nested payment request gets its own credentials and language because it is a
            // separate request object serialized inside the booking.
            if ( pPayRequest != null )
            {
                pPayRequest.CompanyId = pAuth.CompanyId;
                pPayRequest.AppId = pAuth.AppId;
                pPayRequest.UserName = pAuth.UserName;
                pPayRequest.Password = pAuth.Password;
                // GetDeviceLanguage is called again here, so the booking and the payment each
                // receive the language as read at their own step.
                pPayRequest.Lang = LanguageHelper.GetDeviceLanguage();

                // Set before serialization. With no pPayRequest, PurchaseRequest keeps whatever
                // value the caller gave it.
                pRequest.PurchaseRequest = pPayRequest;
            }

            var lvJson = new { bookAppointmentRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("BookAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("BookAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Pays for an existing appointment with either a Stripe card token or PayPal identifiers.
        /// All three are passed in, and the payment type decides which one fills the token field.
        /// </summary>
        public async Task<BIAppointmentReturn> PayForAppointment( LocalAuth pAuth, long pAppointmentId, long pPaymentType, string pStripeCardToken, string pPaypalPaymentId, string pPaypalPayerId, bool pIsDeposit)
        {
            var ret = new BIAppointmentReturn();
            var lvReq = new PurchaseAppointmentRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.AppointmentId = pAppointmentId;
            lvReq.PaymentType = pPaymentType;
            // PaymentToken holds the card token when pPaymentType equals PaymentType.Stripe and
            // holds pPaypalPayerId for any other type. For example, a Stripe payment sends
            // pStripeCardToken and drops the payer id; a non-Stripe payment sends the payer id and
            // drops the card token.
            lvReq.PaymentToken = (pPaymentType == PaymentType.Stripe) ? pStripeCardToken : pPaypalPayerId;
            // TransactionUid takes pPaypalPaymentId whatever the payment type, so for a Stripe
            // payment it carries whatever the caller passed in that argument.
            lvReq.TransactionUid = pPaypalPaymentId;
            // The deposit flag is copied through as given. PayForCancel below has no such
            // parameter.
            lvReq.IsDeposit = pIsDeposit;

            // PayForAppointment and PayForCancel share this purchaseAppointmentRequest root key
            // and differ only in the endpoint name and in IsDeposit.
            var lvJson = new { purchaseAppointmentRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("PayForAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("PayForAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Builds the same PurchaseAppointmentRequest with the same token selection as
        /// PayForAppointment. IsDeposit is not set, so it goes out with the type's default, and the
        /// call targets the PayForCancel endpoint.
        /// </summary>
        public async Task<BIAppointmentReturn> PayForCancel( LocalAuth pAuth, long pAppointmentId, long pPaymentType, string pStripeCardToken, string pPaypalPaymentId, string pPaypalPayerId )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = new PurchaseAppointmentRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.AppointmentId = pAppointmentId;
            lvReq.PaymentType = pPaymentType;
            // Same rule as PayForAppointment: the Stripe type selects the card token, and every
            // other type selects the PayPal payer id.
            lvReq.PaymentToken = (pPaymentType == PaymentType.Stripe) ? pStripeCardToken : pPaypalPayerId;
            lvReq.TransactionUid = pPaypalPaymentId;

            var lvJson = new { purchaseAppointmentRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("PayForCancel", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("PayForCancel Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Sends a status change under the updateAppointmentStatusRequest root key.
        /// UpdateAppointmentAdmin below is identical except for the endpoint name.
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateAppointment( LocalAuth pAuth, UpdateAppointmentStatusRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { updateAppointmentStatusRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("UpdateAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Same payload and root key as UpdateAppointment, sent to the UpdateAppointmentAdmin
        /// endpoint.
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateAppointmentAdmin( LocalAuth pAuth, UpdateAppointmentStatusRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { updateAppointmentStatusRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateAppointmentAdmin", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("UpdateAppointmentAdmin Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// CompleteAppointment, CancelAppointment, RejectAppointment, ApproveAppointment and
        /// SaveAppointmentNote all send an AppointmentUpdateRequest under the
        /// appointmentUpdateRequest root key. Among them, only the endpoint name passed to
        /// MakeRequest differs.
        /// </summary>
        public async Task<BIAppointmentReturn> CompleteAppointment( LocalAuth pAuth, AppointmentUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            // The root key must stay appointmentUpdateRequest for every action that shares this
            // request type, so the key and the endpoint name are changed independently.
            var lvJson = new { appointmentUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("CompleteAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("CompleteAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Apart from the credential and language fields, the caller's cancellation details are
        /// sent exactly as the caller set them.
        /// </summary>
        public async Task<BIAppointmentReturn> CancelAppointment( LocalAuth pAuth, AppointmentUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { appointmentUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("CancelAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("CancelAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Which appointment is rejected, and any details sent with it, come entirely from the
        /// caller's request.
        /// </summary>
        public async Task<BIAppointmentReturn> RejectAppointment( LocalAuth pAuth, AppointmentUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { appointmentUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("RejectAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("RejectAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Approval goes through the same shared update shape, and only the ApproveAppointment
        /// endpoint name sets it apart from the methods around it.
        /// </summary>
        public async Task<BIAppointmentReturn> ApproveAppointment( LocalAuth pAuth, AppointmentUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { appointmentUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("ApproveAppointment", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("ApproveAppointment Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Saving a note uses the same update request type as the status actions, so the note
        /// travels in whatever fields the caller filled on AppointmentUpdateRequest.
        /// </summary>
        public async Task<BIAppointmentReturn> SaveAppointmentNote( LocalAuth pAuth, AppointmentUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { appointmentUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("SaveAppointmentNote", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("SaveAppointmentNote Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Unlike SaveAppointmentNote, removal has its own AppointmentNoteUpdateRequest type and
        /// appointmentNoteUpdateRequest root key.
        /// </summary>
        public async Task<BIAppointmentReturn> RemoveAppointmentNote( LocalAuth pAuth, AppointmentNoteUpdateRequest pRequest )
        {
            var ret = new BIAppointmentReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { appointmentNoteUpdateRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentReturn>("RemoveAppointmentNote", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("RemoveAppointmentNote Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Records the read position for the chat of one appointment and consultation, and returns
        /// a chat result instead of an appointment result.
        /// </summary>
        public async Task<BIAppointmentChatReturn> UpdateLastReadFor( LocalAuth pAuth, long pAppointmentId, long pConsultationId )
        {
            var ret = new BIAppointmentChatReturn();
            var lvReq = new GetAppointmentChatRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.AppointmentId = pAppointmentId;
            lvReq.ConsultationId = pConsultationId;

            var lvJson = new { getAppointmentChatRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            // The three chat methods share the GetAppointmentChatRequest type and root key, and
            // they differ in which ids they fill.
            var lvResponse = await mWebService.MakeRequest<BIAppointmentChatReturn>("UpdateLastReadFor", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("UpdateLastReadFor Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Only credentials and language are set, so AppointmentId, ConsultationId and MessageGuid
        /// go out with their initial values.
        /// </summary>
        public async Task<BIAppointmentChatReturn> GetConfirmedAppointmentChats( LocalAuth pAuth )
        {
            var ret = new BIAppointmentChatReturn();
            var lvReq = new GetAppointmentChatRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { getAppointmentChatRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentChatReturn>("GetConfirmedAppointmentChats", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetConfirmedAppointmentChats Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Adds pMessageGuid to the appointment and consultation ids, so the request names a single
        /// chat message.
        /// </summary>
        public async Task<BIAppointmentChatReturn> GetBinaryContentFor( LocalAuth pAuth, Guid pMessageGuid, long pAppointmentId, long pConsultationId )
        {
            var ret = new BIAppointmentChatReturn();
            var lvReq = new GetAppointmentChatRequest();
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();
            lvReq.MessageGuid = pMessageGuid;
            lvReq.AppointmentId = pAppointmentId;
            lvReq.ConsultationId = pConsultationId;

            var lvJson = new { getAppointmentChatRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIAppointmentChatReturn>("GetBinaryContentFor", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetBinaryContentFor Failed", e);
            }
            return ret;
        }

        /// <summary>
        /// Passes the caller's MobileCalendarSyncRequest through with credentials and language
        /// added, under the mobileCalendarSyncRequest root key, and parses the reply as
        /// BIMobileCalendarSyncReturn.
        /// </summary>
        public async Task<BIMobileCalendarSyncReturn> GetiCalSyncData( LocalAuth pAuth, MobileCalendarSyncRequest pRequest )
        {
            var ret = new BIMobileCalendarSyncReturn();
            var lvReq = pRequest;
            lvReq.CompanyId = pAuth.CompanyId;
            lvReq.AppId = pAuth.AppId;
            lvReq.UserName = pAuth.UserName;
            lvReq.Password = pAuth.Password;
            lvReq.Lang = LanguageHelper.GetDeviceLanguage();

            var lvJson = new { mobileCalendarSyncRequest = lvReq };
            var lvRaw = JsonConvert.SerializeObject(lvJson, mMicrosoftDateFormatSettings);
            var lvResponse = await mWebService.MakeRequest<BIMobileCalendarSyncReturn>("GetiCalSyncData", lvRaw, pAuth, true);

            try { ret = JsonConvert.DeserializeObject<BIMobileCalendarSyncReturn>(lvResponse); }
            catch ( Exception e )
            {
                MasterLogger.LogMsg("GetiCalSyncData Failed", e);
            }
            return ret;
        }
    }
}
