/*
 * Sends the appointment-related calls from the WebHandler partial class to the web server and
 * turns the replies into return objects. Every method copies the company, app, user name and
 * password from the LocalAuth onto its request, along with the current device language. Most
 * methods then wrap the request under a single key and serialize it with
 * mMicrosoftDateFormatSettings. They pass that JSON and an endpoint name to
 * mWebService.MakeRequest and deserialize the reply text themselves. A deserialization error is
 * logged, and the method returns the empty return object it created at the start. GetAppointments
 * builds its body as a JsonObject, and GetCachedAdminAppointments uses MakeRequestV2, which yields
 * the typed result directly.
 */
using System;
using Newtonsoft.Json;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.AuthServices;
using SharedCore.Helper;
using TelleLio.Models.Enums;
using SharedCore.Helpers;
using System.Threading.Tasks;
using System.Json;

namespace SharedCore.WebServices
{
    //Class to Handle Requests to web server (Calls WebService.cs > MakeRequest)
    public partial class WebHandler
    {
        #region Appointments
        /// <summary>
        /// Fetches one appointment by id through the "GetAppointment" endpoint and returns the
        /// deserialized BIAppointmentReturn.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointment(LocalAuth pAuth, long pAppointmentId)
        {
            // Default result, so callers get an empty object rather than null when deserialization
            // throws and the catch below swallows the error.
            var ret = new BIAppointmentReturn();

            var tmpReq = new GetAppointmentRequest();
            // Credentials come from pAuth on every call, so each request carries the identity that
            // is current when the method runs.
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            // Language is read from the device each time a request is built, not cached, so a
            // language change applies to the next call.
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;

            // The anonymous type's property name becomes the outer JSON key, so the body has the
            // shape {"GetAppointmentRequest": {...}}; renaming the property changes the key the
            // server receives.
            var tmpRequestString = JsonConvert.SerializeObject(new {GetAppointmentRequest = tmpReq},
                mMicrosoftDateFormatSettings);

            // This await is outside the try, so an exception thrown while making the request
            // propagates to the caller instead of being logged here.
            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointment", tmpRequestString, pAuth);

            try
            {
                // The reply is treated as JSON text; a reply of the literal JSON null makes ret
                // null, replacing the empty default.
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                // Only the exception is logged; the caller cannot tell a failed parse from an
                // empty reply except by inspecting the returned object.
                MasterLogger.LogMsg("GetAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Lists appointments for the authenticated user. Unlike the other methods, the body is
        /// assembled key by key as a System.Json JsonObject, with no typed request class and no
        /// date settings.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointments(LocalAuth pAuth)
        {
            var ret = new BIAppointmentReturn();

            // Key names here must match what the server expects, because no request class defines
            // them; a typo produces a field the server does not recognise.
            var tmpReq = new JsonObject();
            tmpReq.Add("CompanyId", pAuth.CompanyId);
            tmpReq.Add("AppId", pAuth.AppId);
            tmpReq.Add("UserName", pAuth.UserName);
            tmpReq.Add("Password", pAuth.Password);
            tmpReq.Add("Lang", LanguageHelper.GetDeviceLanguage());


            // Same outer-key convention as the serialized requests: {"GetAppointmentsRequest":
            // {"CompanyId": ..., ...}}.
            var tmpR = new JsonObject();
            tmpR.Add("GetAppointmentsRequest", tmpReq);

            // The JsonObject overload of MakeRequest is used here; the reply is still handled as
            // text and deserialized below.
            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointments", tmpR, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetAppointments Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Admin listing with optional filters; each filter left null is simply not set on the
        /// request.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAdminAppointments(LocalAuth pAuth, DateTime? pStartDate = null, long? pNumberOfDays = null, 
            long? pEmployeeId = null, long? pLocationId = null)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = new GetAppointmentsRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            // Each filter is copied only when supplied, so unset ones keep
            // GetAppointmentsRequest's defaults. Example: pStartDate = null and pNumberOfDays = 7
            // set NumberOfDays to 7 and leave StartDate, EmployeeId and LocationId untouched.
            if (pStartDate.HasValue)
            {
                tmpReq.StartDate = pStartDate.Value;
            }
            if (pNumberOfDays.HasValue)
            {
                tmpReq.NumberOfDays = pNumberOfDays.Value;
            }
            if (pEmployeeId.HasValue)
            {
                tmpReq.EmployeeId = pEmployeeId.Value;
            }
            if (pLocationId.HasValue)
            {
                tmpReq.LocationId = pLocationId.Value;
            }

            // StartDate is a DateTime, so mMicrosoftDateFormatSettings decides how it is written
            // in the JSON body.
            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentsRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetAdminAppointments", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetAdminAppointments Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Fetches admin appointments from the cached endpoint, sending the time of the last sync
        /// cycle so the server can answer relative to it.
        /// </summary>
        public async Task<BICachedAppointmentReturn> GetCachedAdminAppointments(LocalAuth pAuth,
            DateTime? pLasCycle = null)
        {
            var ret = new BICachedAppointmentReturn();
            var tmpReq = new GetAppointmentsRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();
            // LastCycle starts at DateTime.MinValue and is overwritten only when pLasCycle has a
            // value, so a call with no argument sends the earliest possible date.
            tmpReq.LastCycle = DateTime.MinValue;

            if (pLasCycle.HasValue)
            {
                tmpReq.LastCycle = pLasCycle.Value;
            }

            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentsRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            //uses version 2 of web method, recievies cached version of Admin Appt results.
            try
            {
                // The V2 call returns a BICachedAppointmentReturn directly, so there is no text
                // deserialization step. Because the call itself is inside the try, any exception
                // it throws is logged and the empty default is returned rather than propagated.
                ret = await mWebService.MakeRequestV2<BICachedAppointmentReturn>("GetCachedAdminAppointmentsV2", tmpRequestString, pAuth);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetCachedAdminAppointmentsV2 Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Runs a caller-built GetAppointmentsRequest; the caller's filter values are sent as
        /// given, but the credential and language fields are always overwritten from pAuth.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointmentsBy(LocalAuth pAuth, GetAppointmentsRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            // tmpReq is pRequest itself; the assignments below write onto that request before it
            // is serialized.
            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentsRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointmentsBy", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetAppointmentsBy Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same pattern as GetAppointmentsBy, with a GetPastAppointmentsRequest wrapped under the
        /// "GetPastAppointmentsRequest" key.
        /// </summary>
        public async Task<BIAppointmentReturn> GetPastAppointments(LocalAuth pAuth, GetPastAppointmentsRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { GetPastAppointmentsRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetPastAppointments", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPastAppointments Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Reuses GetAppointmentRequest with only AppointmentId set; only the endpoint name differs
        /// from GetAppointment.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointmentPhotos(LocalAuth pAuth, long pAppointmentId)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = new GetAppointmentRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;

            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointmentPhotos", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetAppointmentPhotos Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Asks "HasBalance" about one appointment using the same GetAppointmentRequest shape, but
        /// parses the reply as BIBalanceReturn.
        /// </summary>
        public async Task<BIBalanceReturn> HasBalance(LocalAuth pAuth, long pAppointmentId)
        {
            var ret = new BIBalanceReturn();

            var tmpReq = new GetAppointmentRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;

            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            // The type argument and the DeserializeObject type below must stay in step; both are
            // BIBalanceReturn here.
            var tmpData = await mWebService.MakeRequest<BIBalanceReturn>("HasBalance", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIBalanceReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("HasBalance Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Books an appointment and, when pPayRequest is given, sends the payment inside the same
        /// request.
        /// </summary>
        public async Task<BIAppointmentReturn> BookAppointment(LocalAuth pAuth, BookAppointmentRequest pRequest,
            PurchaseAppointmentRequest pPayRequest = null)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            // PurchaseAppointmentRequest is compared with null, so it is a reference type and
            // these assignments change the caller's pPayRequest object directly.
            if (pPayRequest != null)
            {
                pPayRequest.CompanyId = pAuth.CompanyId;
                pPayRequest.AppId = pAuth.AppId;
                pPayRequest.UserName = pAuth.UserName;
                pPayRequest.Password = pAuth.Password;
                pPayRequest.Lang = LanguageHelper.GetDeviceLanguage();

                // The payment is nested inside the booking, so the body is
                // {"BookAppointmentRequest": {..., "PurchaseRequest": {...}}}. With no
                // pPayRequest, PurchaseRequest keeps whatever value pRequest already had.
                tmpReq.PurchaseRequest = pPayRequest;
            }

            var tmpRequestString = JsonConvert.SerializeObject(new { BookAppointmentRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("BookAppointment", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("BookAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Builds a PurchaseAppointmentRequest from separate Stripe and PayPal arguments and sends
        /// it to "PayForAppointment".
        /// </summary>
        public async Task<BIAppointmentReturn> PayForAppointment(LocalAuth pAuth, long pAppointmentId, long pPaymentType, string pStripeCardToken,
            string pPaypalPaymentId, string pPaypalPayerId, bool pIsDeposit)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = new PurchaseAppointmentRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;
            tmpReq.PaymentType = pPaymentType;
            // The token depends on the payment type: if pPaymentType equals PaymentType.Stripe,
            // pStripeCardToken is sent; for any other value, pPaypalPayerId is sent. Example: a
            // Stripe payment with card token "tok" and payer id null sends "tok".
            tmpReq.PaymentToken = pPaymentType == PaymentType.Stripe ? pStripeCardToken : pPaypalPayerId;
            // TransactionUid is set from pPaypalPaymentId whatever the payment type, so a Stripe
            // call sends whatever value the caller passed here.
            tmpReq.TransactionUid = pPaypalPaymentId;
            // IsDeposit distinguishes a deposit from a full payment; PayForCancel does not set it.
            tmpReq.IsDeposit = pIsDeposit;

            var tmpRequestString = JsonConvert.SerializeObject(new { PurchaseAppointmentRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("PayForAppointment", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("PayForAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same payment construction as PayForAppointment, sent to "PayForCancel"; there is no
        /// deposit flag.
        /// </summary>
        public async Task<BIAppointmentReturn> PayForCancel(LocalAuth pAuth, long pAppointmentId, long pPaymentType, string pStripeCardToken,
            string pPaypalPaymentId, string pPaypalPayerId)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = new PurchaseAppointmentRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;
            tmpReq.PaymentType = pPaymentType;
            tmpReq.PaymentToken = pPaymentType == PaymentType.Stripe ? pStripeCardToken : pPaypalPayerId;
            // IsDeposit is not assigned here, so it keeps PurchaseAppointmentRequest's default
            // value.
            tmpReq.TransactionUid = pPaypalPaymentId;

            var tmpRequestString = JsonConvert.SerializeObject(new { PurchaseAppointmentRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("PayForCancel", tmpRequestString, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("PayForCancel Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Sends a caller-built status change to "UpdateAppointment"; the body is wrapped under
        /// "UpdateAppointmentStatusRequest".
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateAppointment(LocalAuth pAuth, UpdateAppointmentStatusRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { UpdateAppointmentStatusRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateAppointment", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("UpdateAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Identical body to UpdateAppointment; only the endpoint name "UpdateAppointmentAdmin"
        /// differs, and that name selects the server-side handling.
        /// </summary>
        public async Task<BIAppointmentReturn> UpdateAppointmentAdmin(LocalAuth pAuth, UpdateAppointmentStatusRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { UpdateAppointmentStatusRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("UpdateAppointmentAdmin", tmpRequestString,
                pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("UpdateAppointmentAdmin Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// The next five methods all send an AppointmentUpdateRequest under the
        /// "AppointmentUpdateRequest" key; the endpoint name alone decides the action, here
        /// "CompleteAppointment".
        /// </summary>
        public async Task<BIAppointmentReturn> CompleteAppointment(LocalAuth pAuth, AppointmentUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("CompleteAppointment", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("CompleteAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same body as CompleteAppointment, sent to "CancelAppointment".
        /// </summary>
        public async Task<BIAppointmentReturn> CancelAppointment(LocalAuth pAuth, AppointmentUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("CancelAppointment", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("CancelAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same body as CompleteAppointment, sent to "RejectAppointment".
        /// </summary>
        public async Task<BIAppointmentReturn> RejectAppointment(LocalAuth pAuth, AppointmentUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("RejectAppointment", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("RejectAppointment Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Same body as CompleteAppointment, sent to "ApproveAppointment".
        /// </summary>
        public async Task<BIAppointmentReturn> ApproveAppointment(LocalAuth pAuth, AppointmentUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("ApproveAppointment", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("ApproveAppointment Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Saving a note reuses AppointmentUpdateRequest, so the note content travels in whatever
        /// fields the caller set on pRequest.
        /// </summary>
        public async Task<BIAppointmentReturn> SaveAppointmentNote(LocalAuth pAuth, AppointmentUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("SaveAppointmentNote", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("SaveAppointmentNote Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Removing a note uses its own request type, AppointmentNoteUpdateRequest, wrapped under a
        /// matching key, unlike SaveAppointmentNote.
        /// </summary>
        public async Task<BIAppointmentReturn> RemoveAppointmentNote(LocalAuth pAuth, AppointmentNoteUpdateRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            var tmpReq = pRequest;
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            var tmpRequestString = JsonConvert.SerializeObject(new { AppointmentNoteUpdateRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            var tmpData = await mWebService.MakeRequest<BIAppointmentReturn>("RemoveAppointmentNote", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("RemoveAppointmentNote Failed", e);
            }

            return ret;
        }
        /// <summary>
        /// Sends both the appointment id and the consultation id to "UpdateLastReadFor"; both go
        /// into the same GetAppointmentChatRequest.
        /// </summary>
        public async Task<BIAppointmentChatReturn> UpdateLastReadFor(LocalAuth pAuth, long pAppointmentId, long pConsultationId)
        {
            var ret = new BIAppointmentChatReturn();

            var tmpReq = new GetAppointmentChatRequest();
            tmpReq.CompanyId = pAuth.CompanyId;
            tmpReq.AppId = pAuth.AppId;
            tmpReq.UserName = pAuth.UserName;
            tmpReq.Password = pAuth.Password;
            tmpReq.Lang = LanguageHelper.GetDeviceLanguage();

            tmpReq.AppointmentId = pAppointmentId;
            tmpReq.ConsultationId = pConsultationId;

            var tmpRequestString = JsonConvert.SerializeObject(new { GetAppointmentChatRequest = tmpReq },
                mMicrosoftDateFormatSettings);

            // The reply is parsed as BIAppointmentChatReturn, not BIAppointmentReturn; the generic
            // argument and the deserialization type below both use it.
            var tmpData = await mWebService.MakeRequest<BIAppointmentChatReturn>("UpdateLastReadFor", tmpRequestString, pAuth);
            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentChatReturn>(tmpData);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("UpdateLastReadFor Failed", e);
            }

            return ret;
        }

        #endregion
    }
}
