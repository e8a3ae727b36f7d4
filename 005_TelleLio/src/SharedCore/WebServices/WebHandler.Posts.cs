/*
 * Wraps each posts, pushes, galleries, services and availability operation in one call to the
 * remote service, returning the decoded reply. Every method follows the same path: copy the
 * company, app, user credentials and device language from the LocalAuth into a request, wrap that
 * request in a single-key object whose key names the request type, pass it with an endpoint name
 * to mWebService.MakeRequest, then decode the returned string with JsonConvert. Some methods build
 * the request as a System.Json JsonObject. Others fill a typed request model and serialize it with
 * Newtonsoft using the shared mMicrosoftDateFormatSettings. Decoding failures are logged and yield
 * the empty return object created at the start, so callers always get a non-null result unless the
 * request call itself throws.
 */
using System;
using System.Threading.Tasks;
using TelleLio.Models.Enums;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using System.Json;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using Newtonsoft.Json.Linq;
using SharedCore.Helper;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        /// <summary>
        /// Fetches the resources of one post; pResWidth is sent as ResourceWidth alongside the post
        /// id, and the server's reply is decoded into BIResourceReturn.
        /// </summary>
        public async Task<BIResourceReturn> GetPostResources(LocalAuth pAuth, long pPostId, int pResWidth)
        {
            // Created up front so that, if decoding below throws, the caller still receives an
            // empty BIResourceReturn instead of null.
            var ret = new BIResourceReturn();
            // Each request carries the full credential set from pAuth plus the current device
            // language, read fresh on every call rather than cached.
            var getPostsRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"Lang", LanguageHelper.GetDeviceLanguage()},
                    {"PostId", pPostId},
                    {"ResourceWidth", pResWidth}
                 };

            // The server expects the request nested under a key naming its type, e.g.
            // {"GetPostsRequest":{"CompanyId":...,"PostId":42,...}}, so the inner object is never
            // sent bare.
            var payload = new JsonObject
                 {
                     {"GetPostsRequest", getPostsRequest}
                 };

            // The request call sits outside the try block, so any exception it raises reaches the
            // caller; only decoding failures are caught here.
            var sRet = await mWebService.MakeRequest<BIResourceReturn>("GetPostResourcesV2", payload, pAuth, true);

            try
            {
                // A reply that is not valid JSON for BIResourceReturn throws here and falls to the
                // catch, leaving ret as the empty object from above.
                ret = JsonConvert.DeserializeObject<BIResourceReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPostResources Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Asks the server to delete one resource of a post; both the post id and the resource id
        /// are sent, under the DeleteResourceRequest key.
        /// </summary>
        public async Task<SvcReturn> DeleteResource(LocalAuth pAuth, long pPostId, long pResourceId)
        {
            var ret = new SvcReturn();
            var getResources = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"PostId", pPostId},
                    {"ResourceId", pResourceId},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"DeleteResourceRequest", getResources}
                 };

            var sRet = await mWebService.MakeRequest<SvcReturn>("DeleteResource", payload, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("DeleteResource Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Pays for a post with either PayPal identifiers or a card token, chosen by pPaymentType,
        /// and returns the updated post data as BIPostReturn.
        /// </summary>
        public async Task<BIPostReturn> PayForPost(LocalAuth pAuth, long pPostId, long pPaymentType, string pStripeCardToken,
            string pPaypalPaymentId, string pPaypalPayerId)
        {
            var ret = new BIPostReturn();

            // Uses the typed PurchasePostRequest model rather than a JsonObject, so it is
            // serialized through Newtonsoft with the shared date settings below.
            var request = new PurchasePostRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PostId = pPostId,
                PaymentType = pPaymentType
            };

            // For PayPal the payment id becomes TransactionUid and the payer id becomes
            // PaymentToken; any other payment type value takes the card path, so the unused
            // parameters for the other method are simply ignored.
            if (pPaymentType == PaymentType.PayPal)
            {
                request.TransactionUid = pPaypalPaymentId;
                request.PaymentToken = pPaypalPayerId;
            }
            else
            {
                // The card path sends an empty TransactionUid rather than leaving it unset, and
                // puts the card token in PaymentToken.
                request.TransactionUid = "";
                request.PaymentToken = pStripeCardToken;
            }

            // Despite its name, bytes holds a JSON string, e.g.
            // {"PurchasePostRequest":{"CompanyId":...,"PaymentType":...,"PaymentToken":"..."}}.
            var bytes = JsonConvert.SerializeObject(new
            {
                PurchasePostRequest = request
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("PayForPostV2", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("DeleteResource Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Creates a post from the caller's ManagePostRequest; the credential and language fields
        /// of that object are overwritten in place, so the caller sees them filled in after the
        /// call.
        /// </summary>
        public async Task<BIPostReturn> CreatePost(LocalAuth pAuth, ManagePostRequest pRequest)
        {
            var ret = new BIPostReturn();

            // Any credentials the caller had already put on pRequest are replaced by those from
            // pAuth.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            // The request is serialized with mMicrosoftDateFormatSettings, so any date fields on
            // the post follow those shared settings.
            var bytes = JsonConvert.SerializeObject(new
            {
                ManagePostRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("CreatePost", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("CreatePost Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Same request shape and in-place credential filling as CreatePost; only the endpoint name
        /// UpdatePost differs.
        /// </summary>
        public async Task<BIPostReturn> UpdatePost(LocalAuth pAuth, ManagePostRequest pRequest)
        {
            var ret = new BIPostReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var bytes = JsonConvert.SerializeObject(new
            {
                ManagePostRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("UpdatePost", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("UpdatePost Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Fetches one page of posts of a given post type; pResType is sent under the key Type, and
        /// pPage and pResWidth pass through unchanged.
        /// </summary>
        public async Task<BIPostReturn> GetPosts(LocalAuth pAuth, long pPostType, int pPage, int pResType, int pResWidth)
        {
            var ret = new BIPostReturn();
            // Page numbering is whatever the server uses, as pPage is sent without adjustment or
            // bounds checks.
            var getPostsRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"PostType", pPostType},
                    {"Page", pPage},
                    {"Type", pResType},
                    {"ResourceWidth", pResWidth},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"GetPostsRequest", getPostsRequest}
                 };

            var sRet = await mWebService.MakeRequest<BIPostReturn>("GetPosts", payload, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPosts Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Fetches a single post by id at the requested resource width, decoded into BIPostReturn.
        /// </summary>
        public async Task<BIPostReturn> GetPost(LocalAuth pAuth, long pPostId, int pResWidth)
        {
            var ret = new BIPostReturn();
            var getPostsRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"PostId", pPostId},
                    {"ResourceWidth", pResWidth},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"GetPostsRequest", getPostsRequest}
                 };

            // Unlike most JsonObject-based calls here, this one passes the payload as its
            // serialized text via ToString().
            var sRet = await mWebService.MakeRequest<BIPostReturn>("GetPostV2", payload.ToString(), pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPostReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetPost Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Deletes a post by id; the request is wrapped under the GetPostsRequest key and the reply
        /// is decoded into the general SvcReturn.
        /// </summary>
        public async Task<SvcReturn> DeletePost(LocalAuth pAuth, long pPostId)
        {
            var ret = new SvcReturn();
            var getPostsRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"PostId", pPostId},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"GetPostsRequest", getPostsRequest}
                 };

            var sRet = await mWebService.MakeRequest<BIPostReturn>("DeletePost", payload, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("DeletePost Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Submits a push notification; like CreatePost, it fills credentials and language directly
        /// on the caller's SubmitPushRequest before serializing it.
        /// </summary>
        public async Task<BIPushReturn> SubmitPush(LocalAuth pAuth, SubmitPushRequest pRequest)
        {
            var ret = new BIPushReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            // The wrapper key SubmitPushRequest must match the name the server expects, since the
            // anonymous object's property name becomes the JSON key.
            var bytes = JsonConvert.SerializeObject(new
            {
                SubmitPushRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("SubmitPush", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPushReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("SubmitPush Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Retrieves earlier pushes for the authenticated company and app; the request carries only
        /// credentials and language, with no filters or paging.
        /// </summary>
        public async Task<BIPushReturn> GetHistoricalPushes(LocalAuth pAuth)
        {
            var ret = new BIPushReturn();

            var request = new GetHistoricalPushesRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
            };

            // The anonymous wrapper yields {"GetHistoricalPushesRequest":{...}}; the reply is
            // decoded into BIPushReturn.
            var bytes = JsonConvert.SerializeObject(new
            {
                GetHistoricalPushesRequest = request,
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("GetHistoricalPushes", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPushReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetHistoricalPushes Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Deletes one push by id, building a typed DeletePushRequest and decoding the reply into
        /// SvcReturn.
        /// </summary>
        public async Task<SvcReturn> DeletePush(LocalAuth pAuth, long pPushId)
        {
            var ret = new SvcReturn();

            var request = new DeletePushRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PushId = pPushId
            };

            var bytes = JsonConvert.SerializeObject(new
            {
                DeletePushRequest = request
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIPostReturn>("DeletePush", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("DeletePush Failed", e);
            }

            return ret;
        }


        /// <summary>
        /// Fetches the galleries; pWithResource is sent as the GetResources flag so the server can
        /// include or omit each gallery's resources.
        /// </summary>
        public async Task<BIGalleryReturn> GetGalleries(LocalAuth pAuth, bool pWithResource)
        {
            var ret = new BIGalleryReturn();
            var getGalleriesRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"GetResources", pWithResource},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"GetGalleryRequest", getGalleriesRequest}
                 };

            var sRet = await mWebService.MakeRequest<BIGalleryReturn>("GetGalleries", payload, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIGalleryReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetGalleries Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Requests the company profile from the GetCompanyProfile endpoint, under the
        /// CompanyProfileRequest key, and decodes it into BICompanyReturn.
        /// </summary>
        public async Task<BICompanyReturn> GetMyLoyalty(LocalAuth pAuth)
        {
            var ret = new BICompanyReturn();
            var getLoyaltyReturn = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"CompanyProfileRequest", getLoyaltyReturn}
                 };

            // This call sends the wrapped request as a string.
            var sRet = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyProfile", payload.ToString(), pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BICompanyReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetCompanyProfile Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Lists the services, sending only credentials and language, and decodes the reply into
        /// BIServiceReturn.
        /// </summary>
        public async Task<BIServiceReturn> GetServices(LocalAuth pAuth)
        {
            var ret = new BIServiceReturn();
            var getServicesRequest = new JsonObject
                 {
                    {"CompanyId", pAuth.CompanyId},
                    {"AppId", pAuth.AppId},
                    {"UserName", pAuth.UserName},
                    {"Password", pAuth.Password},
                    {"Lang", LanguageHelper.GetDeviceLanguage()}
                 };

            var payload = new JsonObject
                 {
                     {"GetServicesRequest", getServicesRequest}
                 };

            var sRet = await mWebService.MakeRequest<BIServiceReturn>("GetServices", payload, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetServices Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Fetches one service, optionally scoped to a customer, a date and a location; the
        /// optional arguments default to null so callers can pass only the service id.
        /// </summary>
        public async Task<BIServiceReturn> GetService(
            LocalAuth pAuth, long pServiceId, long? pClientId = null,
            DateTime? pGetForDate = null, long? pGetForLocation = null)
        {
            var ret = new BIServiceReturn();
            // A null pGetForDate or pGetForLocation is copied straight onto the nullable
            // MultiBookDate and LocationId fields, leaving it to the serializer settings how nulls
            // appear on the wire.
            var request = new GetServiceRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ServiceId = pServiceId,
                MultiBookDate = pGetForDate,
                LocationId = pGetForLocation,
            };

            // CustomerId is set only when a client id is given; otherwise it keeps whatever
            // default GetServiceRequest assigns.
            if (pClientId != null)
                request.CustomerId = pClientId.Value;

            var bytes = JsonConvert.SerializeObject(new
            {
                GetServiceRequest = request
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIServiceReturn>("GetService", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetService Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Variant of GetService for the GetServiceAdmin endpoint, sending the same request type
        /// but never setting a date or location, only the optional customer id.
        /// </summary>
        public async Task<BIServiceReturn> GetServiceAdmin(LocalAuth pAuth, long pServiceId, long? pClientId = null)
        {
            var ret = new BIServiceReturn();
            var request = new GetServiceRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ServiceId = pServiceId
            };

            if (pClientId != null)
                request.CustomerId = pClientId.Value;

            var bytes = JsonConvert.SerializeObject(new
            {
                GetServiceRequest = request
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIServiceReturn>("GetServiceAdmin", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceReturn>(sRet);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetServiceAdmin Failed", e);
            }

            return ret;
        }


        /// <summary>
        /// Queries appointment availability using the caller's AvailabilityRequest, after
        /// overwriting its credential and language fields in place.
        /// </summary>
        public async Task<BIAppointmentReturn> GetAvailability(LocalAuth pAuth, AvailabilityRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            // Dates inside the availability request are formatted by mMicrosoftDateFormatSettings,
            // the same settings used for every typed request in this class.
            var bytes = JsonConvert.SerializeObject(new
            {
                AvailabilityRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIAppointmentReturn>("GetAvailability", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(sRet);

            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("GetService Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Blocks one availability slot described by pRequest and returns the resulting appointment
        /// data; the caller's request object is filled with credentials first.
        /// </summary>
        public async Task<BIAppointmentReturn> BlockSlot(LocalAuth pAuth, BlockAvailabilityRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var bytes = JsonConvert.SerializeObject(new
            {
                BlockAvailabilityRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIAppointmentReturn>("BlockSlot", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(sRet);

            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("BlockSlot Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Batch form of BlockSlot: takes a BlockAvailabilitiesRequest, wraps it under its own
        /// plural key and calls the BlockSlots endpoint.
        /// </summary>
        public async Task<BIAppointmentReturn> BlockSlots(LocalAuth pAuth, BlockAvailabilitiesRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var bytes = JsonConvert.SerializeObject(new
            {
                BlockAvailabilitiesRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIAppointmentReturn>("BlockSlots", bytes, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(sRet);

            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("BlockSlot Failed", e);
            }

            return ret;
        }

        /// <summary>
        /// Releases a blocked slot; it sends the same BlockAvailabilityRequest type and wrapper key
        /// as BlockSlot, so only the endpoint name UnBlockSlot tells the server which action to
        /// take.
        /// </summary>
        public async Task<BIAppointmentReturn> UnBlockSlot(LocalAuth pAuth, BlockAvailabilityRequest pRequest)
        {
            var ret = new BIAppointmentReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var bytes = JsonConvert.SerializeObject(new
            {
                BlockAvailabilityRequest = pRequest
            }, mMicrosoftDateFormatSettings);

            var sRet = await mWebService.MakeRequest<BIAppointmentReturn>("UnBlockSlot", bytes, pAuth, true);

            try
            {
                // As elsewhere, a decoding failure is logged and the empty BIAppointmentReturn
                // created at the start is returned.
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(sRet);

            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("BlockSlot Failed", e);
            }

            return ret;
        }
    }
}
