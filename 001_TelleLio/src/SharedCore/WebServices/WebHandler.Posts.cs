using System;
using System.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Newtonsoft.Json;
using TelleLio.Models.Models;
using SharedCore.Helper;
using TelleLio.Models.RequestModels.Impl;
using TelleLio.Models.Enums;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
#if SHAREDCORE_REPEAT // the merged build takes these from 005 WebHandler.Posts.cs; only CheckPromoCode is built from this file
        /// <summary>
        /// Charges for a post and returns the server's reply. If the call fails or the reply can't
        /// be parsed, it returns an empty BIPostReturn, so the caller must check its fields instead
        /// of relying on an exception.
        /// </summary>
        public async Task<BIPostReturn> PayForPost(LocalAuth pAuth, long pPostId, long pPaymentType, string pStripeCardToken, string pPaypalPaymentId, string pPaypalPayerId)
        {
            BIPostReturn ret = new BIPostReturn();

            PurchasePostRequest lRequest = new PurchasePostRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.PostId = pPostId;
            lRequest.PaymentType = pPaymentType;

            // Only PayPal uses the transaction id. It carries the PayPal payment id, and the payer
            // id goes in PaymentToken. Every other payment type is treated as a card payment with
            // a token.
            if (pPaymentType == PaymentType.PayPal)
            {
                lRequest.TransactionUid = pPaypalPaymentId;
                lRequest.PaymentToken = pPaypalPayerId;
            }
            else
            {
                // Non-PayPal payments send an empty string instead of null, so the field is always
                // present in the request.
                lRequest.TransactionUid = "";
                lRequest.PaymentToken = pStripeCardToken;
            }

            // The request is wrapped in an outer object named after its type, e.g.
            // {"PurchasePostRequest": {...}}, because the service expects the request under that
            // key. The shared date settings are used so dates go out in the format the service
            // reads.
            string lSerialisedObj = JsonConvert.SerializeObject(new { PurchasePostRequest = lRequest }, mMicrosoftDateFormatSettings);

            // The endpoint name must match the server operation exactly. This one is the V2
            // payment call.
            string lResult = await mWebService.MakeRequest<BIPostReturn>("PayForPostV2", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(lResult);
            }
            catch (Exception ex)
            {
                // The log text here says DeleteResource, so look for that text when searching logs
                // for payment parse failures.
                MasterLogger.LogMsg("DeleteResource Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Copies the signed-in user's credentials, company, app and device language into the
        /// caller's request object before sending. The caller's instance is changed in place, not
        /// copied.
        /// </summary>
        public async Task<BIPostReturn> CreatePost(LocalAuth pAuth, ManagePostRequest pRequest)
        {
            BIPostReturn ret = new BIPostReturn();
            // This is the same object the caller passed, so the fields set below stay on it after
            // the call returns.
            ManagePostRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { ManagePostRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIPostReturn>("CreatePost", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("CreatePost Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same as CreatePost but calls UpdatePost. The request object passed in is changed in
        /// place the same way.
        /// </summary>
        public async Task<BIPostReturn> UpdatePost(LocalAuth pAuth, ManagePostRequest pRequest)
        {
            BIPostReturn ret = new BIPostReturn();
            ManagePostRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { ManagePostRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIPostReturn>("UpdatePost", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdatePost Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Builds the request by hand with System.Json, not a typed model. Key names and casing
        /// must match what the service expects.
        /// </summary>
        public async Task<BIPostReturn> GetPosts(LocalAuth pAuth, long pPostType, int pPage, int pResType, int pResWidth)
        {
            BIPostReturn ret = new BIPostReturn();

            JsonObject lGetPostRequest = new JsonObject();
            lGetPostRequest.Add("CompanyId", pAuth.CompanyId);
            lGetPostRequest.Add("AppId", pAuth.AppId);
            lGetPostRequest.Add("UserName", pAuth.UserName);
            lGetPostRequest.Add("Password", pAuth.Password);
            lGetPostRequest.Add("PostType", pPostType);
            lGetPostRequest.Add("Page", pPage);
            // The resource type goes out under the key "Type" and the width under "ResourceWidth",
            // so those names are the contract, not the parameter names.
            lGetPostRequest.Add("Type", pResType);
            lGetPostRequest.Add("ResourceWidth", pResWidth);
            lGetPostRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetPostsRequest", lGetPostRequest);

            // The JsonObject is passed directly rather than as a string. This relies on
            // MakeRequest accepting it or converting it to text.
            string lResult = await mWebService.MakeRequest<BIPostReturn>("GetPosts", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPosts Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Loads one post by id. It reuses the GetPostsRequest wrapper key even though it asks for
        /// a single post.
        /// </summary>
        public async Task<BIPostReturn> GetPost(LocalAuth pAuth, long pPostId, int pResWidth)
        {
            BIPostReturn ret = new BIPostReturn();

            JsonObject lGetPostRequest = new JsonObject();
            lGetPostRequest.Add("CompanyId", pAuth.CompanyId);
            lGetPostRequest.Add("AppId", pAuth.AppId);
            lGetPostRequest.Add("UserName", pAuth.UserName);
            lGetPostRequest.Add("Password", pAuth.Password);
            lGetPostRequest.Add("PostId", pPostId);
            lGetPostRequest.Add("ResourceWidth", pResWidth);
            lGetPostRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetPostsRequest", lGetPostRequest);

            // Unlike GetPosts, the object is turned into a string here with ToString before
            // sending.
            string lResult = await mWebService.MakeRequest<BIPostReturn>("GetPostV2", lSerialisedObj.ToString(), pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPost Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Deletes a post. The request is wrapped under the GetPostsRequest key, the same wrapper
        /// the post read calls use. The reply is read as a plain SvcReturn, not a post result.
        /// </summary>
        public async Task<SvcReturn> DeletePost(LocalAuth pAuth, long pPostId)
        {
            SvcReturn ret = new SvcReturn();

            JsonObject lGetPostRequest = new JsonObject();
            lGetPostRequest.Add("CompanyId", pAuth.CompanyId);
            lGetPostRequest.Add("AppId", pAuth.AppId);
            lGetPostRequest.Add("UserName", pAuth.UserName);
            lGetPostRequest.Add("Password", pAuth.Password);
            lGetPostRequest.Add("PostId", pPostId);
            lGetPostRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetPostsRequest", lGetPostRequest);

            // The type argument given to MakeRequest is BIPostReturn, but the text is parsed below
            // as SvcReturn. The string result is what matters here.
            string lResult = await mWebService.MakeRequest<BIPostReturn>("DeletePost", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DeletePost Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends a push message built by the caller. The caller's request object is stamped with
        /// credentials and language in place.
        /// </summary>
        public async Task<BIPushReturn> SubmitPush(LocalAuth pAuth, SubmitPushRequest pRequest)
        {
            BIPushReturn ret = new BIPushReturn();
            SubmitPushRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { SubmitPushRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIPostReturn>("SubmitPush", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPushReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SubmitPush Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Lists earlier push messages. It only sends the auth fields and language, so any
        /// filtering is done by the server.
        /// </summary>
        public async Task<BIPushReturn> GetHistoricalPushes(LocalAuth pAuth)
        {
            BIPushReturn ret = new BIPushReturn();
            GetHistoricalPushesRequest lRequest = new GetHistoricalPushesRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { GetHistoricalPushesRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIPostReturn>("GetHistoricalPushes", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPushReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetHistoricalPushes Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Deletes one push by id. The reply is parsed as a plain SvcReturn.
        /// </summary>
        public async Task<SvcReturn> DeletePush(LocalAuth pAuth, long pPushId)
        {
            SvcReturn ret = new SvcReturn();
            DeletePushRequest lRequest = new DeletePushRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.PushId = pPushId;

            string lSerialisedObj = JsonConvert.SerializeObject(new { DeletePushRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIPostReturn>("DeletePush", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("DeletePush Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Loads galleries. GetResources controls whether each gallery's resources are included,
        /// which can make the reply much larger.
        /// </summary>
        public async Task<BIGalleryReturn> GetGalleries(LocalAuth pAuth, bool pWithResource)
        {
            BIGalleryReturn ret = new BIGalleryReturn();

            JsonObject lGetGalleryRequest = new JsonObject();
            lGetGalleryRequest.Add("CompanyId", pAuth.CompanyId);
            lGetGalleryRequest.Add("AppId", pAuth.AppId);
            lGetGalleryRequest.Add("UserName", pAuth.UserName);
            lGetGalleryRequest.Add("Password", pAuth.Password);
            lGetGalleryRequest.Add("GetResources", pWithResource);
            lGetGalleryRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetGalleryRequest", lGetGalleryRequest);

            string lResult = await mWebService.MakeRequest<BIGalleryReturn>("GetGalleries", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIGalleryReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetGalleries Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reads loyalty data through the company profile endpoint. The reply type is
        /// BICompanyReturn.
        /// </summary>
        public async Task<BICompanyReturn> GetMyLoyalty(LocalAuth pAuth)
        {
            BICompanyReturn ret = new BICompanyReturn();

            JsonObject lGetServicesRequest = new JsonObject();
            lGetServicesRequest.Add("CompanyId", pAuth.CompanyId);
            lGetServicesRequest.Add("AppId", pAuth.AppId);
            lGetServicesRequest.Add("UserName", pAuth.UserName);
            lGetServicesRequest.Add("Password", pAuth.Password);
            lGetServicesRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            // This request is sent without an outer wrapper key, unlike most calls in this class.
            // The bare JSON object is sent as a string.
            string lResult = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyProfile", lGetServicesRequest.ToString(), pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(lResult);
            }
            catch (Exception ex)
            {
                // Logged under the endpoint name GetCompanyProfile, not under GetMyLoyalty.
                MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
            }

            return ret;
        }
#endif

        /// <summary>
        /// Asks the server whether a promo code applies to one service for one customer. It returns
        /// the discount result. On a failed parse it returns an empty result.
        /// </summary>
        public async Task<BIServiceDiscountReturn> CheckPromoCode(LocalAuth pAuth, string pCode, long pServiceId, long pCustomerId)
        {
            BIServiceDiscountReturn ret = new BIServiceDiscountReturn();

            RedeemPromoCodeRequest lRequest = new RedeemPromoCodeRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.DiscountCode = pCode;
            lRequest.CustomerId = pCustomerId;
            lRequest.ServiceId = pServiceId;

            string lSerialisedObj = JsonConvert.SerializeObject(new { RedeemPromoCodeRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIServiceDiscountReturn>("CheckPromoCode", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceDiscountReturn>(lResult);
            }
            catch (Exception ex)
            {
                // This log text says GetCompanyProfile, so promo code parse failures show up under
                // that name.
                MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
            }

            return ret;
        }

#if SHAREDCORE_REPEAT // the merged build takes these from 005 WebHandler.Posts.cs / WebHandler_Appointment.cs
        /// <summary>
        /// Lists all services for the company using a hand-built JSON request.
        /// </summary>
        public async Task<BIServiceReturn> GetServices(LocalAuth pAuth)
        {
            BIServiceReturn ret = new BIServiceReturn();

            JsonObject lGetServicesRequest = new JsonObject();
            lGetServicesRequest.Add("CompanyId", pAuth.CompanyId);
            lGetServicesRequest.Add("AppId", pAuth.AppId);
            lGetServicesRequest.Add("UserName", pAuth.UserName);
            lGetServicesRequest.Add("Password", pAuth.Password);
            lGetServicesRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetServicesRequest", lGetServicesRequest);

            string lResult = await mWebService.MakeRequest<BIServiceReturn>("GetServices", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetServices Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Loads one service. The optional date and location are passed through as null when not
        /// given. The customer id is set only when a client id is supplied.
        /// </summary>
        public async Task<BIServiceReturn> GetService(LocalAuth pAuth, long pServiceId, long? pClientId = null, DateTime? pGetForDate = null, long? pGetForLocation = null)
        {
            BIServiceReturn ret = new BIServiceReturn();
            GetServiceRequest lRequest = new GetServiceRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.ServiceId = pServiceId;
            lRequest.MultiBookDate = pGetForDate;
            lRequest.LocationId = pGetForLocation;

            // When no client is given, CustomerId keeps whatever default the request type has.
            if (pClientId != null)
                lRequest.CustomerId = (long)pClientId;

            string lSerialisedObj = JsonConvert.SerializeObject(new { GetServiceRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIServiceReturn>("GetService", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetService Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// The admin version of GetService. It takes no date or location and calls GetServiceAdmin.
        /// </summary>
        public async Task<BIServiceReturn> GetServiceAdmin(LocalAuth pAuth, long pServiceId, long? pClientId = null)
        {
            BIServiceReturn ret = new BIServiceReturn();
            GetServiceRequest lRequest = new GetServiceRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.ServiceId = pServiceId;

            if (pClientId != null)
                lRequest.CustomerId = (long)pClientId;

            string lSerialisedObj = JsonConvert.SerializeObject(new { GetServiceRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIServiceReturn>("GetServiceAdmin", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetServiceAdmin Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Gets open slots using the caller's request, which is stamped with credentials in place.
        /// It calls the V2 endpoint.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAvailability(LocalAuth pAuth, AvailabilityRequest pRequest)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();
            AvailabilityRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { AvailabilityRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("GetAvailabilityV2", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                // The log text says GetService, so availability parse failures appear under that
                // name.
                MasterLogger.LogMsg("GetService Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Blocks one slot. BlockSlots takes a request covering many slots. Both return appointment
        /// results.
        /// </summary>
        public async Task<BIAppointmentReturn> BlockSlot(LocalAuth pAuth, BlockAvailabilityRequest pRequest)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();
            BlockAvailabilityRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { BlockAvailabilityRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("BlockSlot", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("BlockSlot Failed", ex);
            }

            return ret;
        }

        public async Task<BIAppointmentReturn> BlockSlots(LocalAuth pAuth, BlockAvailabilitiesRequest pRequest)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();
            BlockAvailabilitiesRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { BlockAvailabilitiesRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("BlockSlots", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                // This shares the BlockSlot log text, so it can't be told apart from single-slot
                // failures in the logs.
                MasterLogger.LogMsg("BlockSlot Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Uses the same request type as BlockSlot but calls UnBlockSlot. Only the endpoint name
        /// decides whether the slot is blocked or freed.
        /// </summary>
        public async Task<BIAppointmentReturn> UnBlockSlot(LocalAuth pAuth, BlockAvailabilityRequest pRequest)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();
            BlockAvailabilityRequest lRequest = pRequest;
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();

            string lSerialisedObj = JsonConvert.SerializeObject(new { BlockAvailabilityRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("UnBlockSlot", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                // Logged as BlockSlot even though this call unblocks a slot.
                MasterLogger.LogMsg("BlockSlot Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Loads a single appointment by id.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointment(LocalAuth pAuth, long pAppointmentId)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();
            GetAppointmentRequest lRequest = new GetAppointmentRequest();
            lRequest.CompanyId = pAuth.CompanyId;
            lRequest.AppId = pAuth.AppId;
            lRequest.UserName = pAuth.UserName;
            lRequest.Password = pAuth.Password;
            lRequest.Lang = LanguageHelper.GetDeviceLanguage();
            lRequest.AppointmentId = pAppointmentId;

            string lSerialisedObj = JsonConvert.SerializeObject(new { GetAppointmentRequest = lRequest }, mMicrosoftDateFormatSettings);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointment", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetAppointment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Lists appointments for the signed-in user. Only auth and language are sent, so there is
        /// no paging or date filter from the client.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAppointments(LocalAuth pAuth)
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            JsonObject lGetAppointmentsRequest = new JsonObject();
            lGetAppointmentsRequest.Add("CompanyId", pAuth.CompanyId);
            lGetAppointmentsRequest.Add("AppId", pAuth.AppId);
            lGetAppointmentsRequest.Add("UserName", pAuth.UserName);
            lGetAppointmentsRequest.Add("Password", pAuth.Password);
            lGetAppointmentsRequest.Add("Lang", LanguageHelper.GetDeviceLanguage());

            JsonObject lSerialisedObj = new JsonObject();
            lSerialisedObj.Add("GetAppointmentsRequest", lGetAppointmentsRequest);

            string lResult = await mWebService.MakeRequest<BIAppointmentReturn>("GetAppointments", lSerialisedObj, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(lResult);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetAppointments Failed", ex);
            }

            return ret;
        }
#endif
    }
}
