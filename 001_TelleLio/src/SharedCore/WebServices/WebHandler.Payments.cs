/*
 * Wraps the server's payment, package, loyalty, review, feedback and activity-history calls, one
 * async method per endpoint, each following the same path. Credentials and company/app identity
 * are copied from the LocalAuth into a request model, with the device language added on every
 * call. The model is wrapped in UniversalRequestModel, serialized with the class's shared
 * mMicrosoftDateFormatSettings, and sent through mWebService.MakeRequest under an endpoint name.
 * The reply string is deserialized into the return type. A deserialization failure is logged and
 * the caller gets the empty object made at the start of the method. The methods keep no state
 * between calls, so they can be called in any order.
 */
using System;
using System.Threading.Tasks;

using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using Newtonsoft.Json;

using SharedCore.Helper;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        #region VAS

        /// <summary>
        /// Buys a package for a location, paying by Stripe card or by a PayPal payment that has
        /// already been approved. Stripe is checked first, so if both a card id and a PayPal
        /// payment id are given, only the card is sent. If neither is given, the payment fields
        /// keep the request model's defaults and the server decides what a payment-less purchase
        /// means.
        /// </summary>
        public async Task<BIPackageReturn> BuyPackage(LocalAuth pAuth, long pPackageId, long pLocationId,
                                                       string pStripeCardId = "", string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {

            var ret = new BIPackageReturn();

            // Each method sends the same four credential fields from pAuth plus Lang. A null pAuth
            // throws here, before any network call.
            var reqModel = new PurchasePackageRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PackageId = pPackageId,
                LocationId = pLocationId
            };

            // IsNullOrWhiteSpace treats the default empty string and blank strings the same, so "
            // " counts as no card and falls through to the PayPal check.
            if (!String.IsNullOrWhiteSpace(pStripeCardId))
            {
                // TransactionUid is set to empty explicitly for Stripe so that only PaymentToken
                // carries the card reference.
                reqModel.TransactionUid = "";
                reqModel.PaymentToken = pStripeCardId;
                reqModel.PaymentType = TelleLio.Models.Enums.PaymentType.Stripe;
            }
            else if (!String.IsNullOrWhiteSpace(pPaypalPaymentId))
            {
                // For PayPal the two ids cross over: the payer id becomes PaymentToken and the
                // payment id becomes TransactionUid. The PayPal branch is chosen on
                // pPaypalPaymentId alone, so a missing payer id still sends PaymentType PayPal
                // with a blank token.
                reqModel.PaymentToken = pPaypalPayerId;
                reqModel.TransactionUid = pPaypalPaymentId;
                reqModel.PaymentType = TelleLio.Models.Enums.PaymentType.PayPal;
            }

            // The request is wrapped in UniversalRequestModel before serialization, and the same
            // serializer settings are used in every method here, so all endpoints receive the same
            // date format.
            var pData = new UniversalRequestModel<PurchasePackageRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            // The call sits outside the try block. Any exception thrown by MakeRequest or by
            // serialization reaches the caller unlogged, unlike a bad reply body.
            var result = await mWebService.MakeRequest<BIPackageReturn>("BuyPackage", json, pAuth, true);


            // Only parsing is guarded. Unparseable JSON is logged with the method name and the
            // pre-built empty return is kept. A literal JSON null would replace it with null.
            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("BuyPackage Failed", ex);
            }

            // The caller cannot tell a failed parse from an empty success by type alone. It has to
            // inspect the returned object's own fields.
            return ret;
        }

        /// <summary>
        /// Lists packages, either for the signed-in user or, when pCustomerId is given, for that
        /// customer.
        /// </summary>
        public async Task<BIPackageReturn> GetMyPackages(LocalAuth pAuth, long? pCustomerId = null)
        {
            var ret = new BIPackageReturn();
            var reqModel = new GetPackagesRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
            };

            // CustomerId is assigned only when a value is supplied. Otherwise it keeps the request
            // model's default, and whatever the server does with that default applies.
            if (pCustomerId.HasValue)
            {
                reqModel.CustomerId = pCustomerId.Value;
            }
            var pData = new UniversalRequestModel<GetPackagesRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPackageReturn>("GetMyPackages", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetMyPackages Failed", ex);
            }

            return ret;
        }



        /// <summary>
        /// Fetches one package by id through the GetMyPackage endpoint. It shares BIPackageReturn
        /// with the list and purchase calls, so callers read the single result from the same shape.
        /// </summary>
        public async Task<BIPackageReturn> GetMyPackage(LocalAuth pAuth, long pPackageId)
        {
            var ret = new BIPackageReturn();
            var reqModel = new GetPackageRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PackageId = pPackageId
            };
            var pData = new UniversalRequestModel<GetPackageRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPackageReturn>("GetMyPackage", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetMyPackage Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Asks for the loyalty tiers with credentials and language only. No paging or customer
        /// filter is sent.
        /// </summary>
        public async Task<BILoyaltyTierReturn> GetLoyaltyTiers(LocalAuth pAuth)
        {
            var ret = new BILoyaltyTierReturn();
            var reqModel = new GetLoyaltyTiersRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
            };
            var pData = new UniversalRequestModel<GetLoyaltyTiersRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BILoyaltyTierReturn>("GetLoyaltyTiers", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BILoyaltyTierReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetLoyaltyTiers Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Saves a caller-built payment-method request after stamping credentials onto it.
        /// </summary>
        public async Task<BIUserReturn> UpdateCustomerPaymentM(LocalAuth pAuth, UpdateCustomerPaymentMRequest pRequest)
        {

            var ret = new BIUserReturn();
            // This is the same object the caller passed, not a copy. The credential and Lang
            // fields are written onto the caller's instance and remain there after the call. A
            // null pRequest throws on the next line.
            UpdateCustomerPaymentMRequest reqModel = pRequest;
            reqModel.CompanyId = pAuth.CompanyId;
            reqModel.AppId = pAuth.AppId;
            reqModel.UserName = pAuth.UserName;
            reqModel.Password = pAuth.Password;
            reqModel.Lang = LanguageHelper.GetDeviceLanguage();

            var pData = new UniversalRequestModel<UpdateCustomerPaymentMRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("UpdateCustomerPaymentM", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("UpdateCustomerPaymentM Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reads the signed-in user's stored payment methods. The reply comes back as BIUserReturn,
        /// the same type the update and delete calls return.
        /// </summary>
        public async Task<BIUserReturn> GetCustomerPaymentM(LocalAuth pAuth)
        {
            var ret = new BIUserReturn();
            var reqModel = new GetCustomerPaymentMRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
            };
            var pData = new UniversalRequestModel<GetCustomerPaymentMRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("GetCustomerPaymentM", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetCustomerPaymentM Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Removes a saved payment method. The card id goes into the CustomerSource field, and no
        /// payment type is sent, so the server works out the provider from that id alone.
        /// </summary>
        public async Task<BIUserReturn> DeleteCustomerPaymentM(LocalAuth pAuth, string pCardId)
        {
            var ret = new BIUserReturn();
            var reqModel = new DeleteCustomerPaymentMRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerSource = pCardId
            };

            var pData = new UniversalRequestModel<DeleteCustomerPaymentMRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIUserReturn>("DeleteCustomerPaymentM", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("DeleteCustomerPaymentM Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Starts a PayPal payment for a quote line, either as a deposit or not. It returns a
        /// BIPayPalReturn, presumably for the PayPal approval step before BuyPackage or
        /// PayAppointmentGratuity passes the payment and payer ids back.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentWithQuote(LocalAuth pAuth, long pQuoteId, long pQuoteItemId, bool pIsDeposit)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new PurchaseAppointmentRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                IsDeposit = pIsDeposit,
                QuoteId = pQuoteId,
                QuoteItemId = pQuoteItemId
            };

            var pData = new UniversalRequestModel<PurchaseAppointmentRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            // This uses the same "PPCreatePayment" endpoint as PPCreatePayment. The server tells
            // the two apart only by which ids are filled: QuoteId/QuoteItemId here, AppointmentId
            // there.
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePayment", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                // The log label matches PPCreatePayment's, so log entries from the two methods
                // look identical.
                MasterLogger.LogMsg("PPCreatePayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for an appointment. pIsDeposit is passed through as IsDeposit,
        /// and the quote ids keep their defaults.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePayment(LocalAuth pAuth, long pAppointmentId, bool pIsDeposit)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new PurchaseAppointmentRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                IsDeposit = pIsDeposit,
                AppointmentId = pAppointmentId
            };

            var pData = new UniversalRequestModel<PurchaseAppointmentRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePayment", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PPCreatePayment Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Starts a PayPal payment for a package. Unlike BuyPackage it sends no LocationId and no
        /// payment fields, only the package id.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentPkg(LocalAuth pAuth, long pPackageId)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new PurchasePackageRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PackageId = pPackageId
            };

            var pData = new UniversalRequestModel<PurchasePackageRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePaymentPkg", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PPCreatePaymentPkg Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for a post, identified only by pPostId in a PurchasePostRequest.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentPost(LocalAuth pAuth, long pPostId)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new PurchasePostRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PostId = pPostId
            };

            var pData = new UniversalRequestModel<PurchasePostRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePaymentPost", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PPCreatePaymentPost Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Starts a PayPal payment tied to cancelling an appointment. It reuses
        /// PurchaseAppointmentRequest, but IsDeposit is not set here, so it keeps the model's
        /// default.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreateCancelPayment(LocalAuth pAuth, long pAppointmentId)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new PurchaseAppointmentRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pAppointmentId
            };

            var pData = new UniversalRequestModel<PurchaseAppointmentRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreateCancelPayment", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PPCreateCancelPayment Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Starts a PayPal payment for a tip on an appointment. pTipAmt is sent as GratuityAmount
        /// unchecked, so zero or negative amounts reach the server as given.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreateGratuityPayment(LocalAuth pAuth, long pApptId, decimal pTipAmt)
        {

            var ret = new BIPayPalReturn();

            var reqModel = new AppointmentGratuityRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pApptId,
                GratuityAmount = pTipAmt
            };

            var pData = new UniversalRequestModel<AppointmentGratuityRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIPayPalReturn>("PPCreateGratuityPayment", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PPCreateGratuityPayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Completes a tip payment on an appointment and returns the appointment reply rather than
        /// a PayPal one. The card/PayPal choice follows the same precedence as BuyPackage: a
        /// non-blank Stripe card id wins over any PayPal ids.
        /// </summary>
        public async Task<BIAppointmentReturn> PayAppointmentGratuity(LocalAuth pAuth, long pApptId, decimal pTipAmt,
                                                               string pStripeCardId = "", string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {

            var ret = new BIAppointmentReturn();

            var reqModel = new AppointmentGratuityRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pApptId,
                GratuityAmount = pTipAmt
            };

            // The Stripe branch also fills UseCard with the same card id, which BuyPackage does
            // not. A change to one method's payment mapping does not carry over to the other.
            if (!String.IsNullOrWhiteSpace(pStripeCardId))
            {
                reqModel.TransactionUid = "";
                reqModel.PaymentToken = pStripeCardId;
                reqModel.PaymentType = TelleLio.Models.Enums.PaymentType.Stripe;
                reqModel.UseCard = pStripeCardId;
            }
            else if (!String.IsNullOrWhiteSpace(pPaypalPaymentId))
            {
                // The ids cross over the same way as in BuyPackage: payer id to PaymentToken,
                // payment id to TransactionUid.
                reqModel.PaymentToken = pPaypalPayerId;
                reqModel.TransactionUid = pPaypalPaymentId;
                reqModel.PaymentType = TelleLio.Models.Enums.PaymentType.PayPal;
            }

            var pData = new UniversalRequestModel<AppointmentGratuityRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIAppointmentReturn>("PayAppointmentGratuity", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("PayAppointmentGratuity Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends free-text feedback. The method name says Submit, but the endpoint string is
        /// "SendFeedback", and the log uses that endpoint name.
        /// </summary>
        public async Task<SvcReturn> SubmitFeedback(LocalAuth pAuth, string pFeedback)
        {
            var ret = new SvcReturn();
            var reqModel = new SubmitFeedbackRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Text = pFeedback
            };
            var pData = new UniversalRequestModel<SubmitFeedbackRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<SvcReturn>("SendFeedback", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("SendFeedback Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reuses SubmitFeedbackRequest, carrying the text in Text. Only the endpoint name,
        /// "SendSupportRequest", separates a support request from feedback.
        /// </summary>
        public async Task<SvcReturn> SendSupportRequest(LocalAuth pAuth, string pSupportRequest)
        {
            var ret = new SvcReturn();
            var reqModel = new SubmitFeedbackRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Text = pSupportRequest
            };
            var pData = new UniversalRequestModel<SubmitFeedbackRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<SvcReturn>("SendSupportRequest", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("SendSupportRequest Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Posts a rating and comment for an appointment. pRating and pComment are sent without a
        /// range or null check, so validation, if any, happens on the server.
        /// </summary>
        public async Task<BIAppointmentReviewReturn> SubmitReview(LocalAuth pAuth, long pAppointmentId, int pRating, string pComment)
        {
            var ret = new BIAppointmentReviewReturn();
            var reqModel = new SubmitReviewRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Rating = pRating,
                Comments = pComment,
                AppointmentId = pAppointmentId
            };
            var pData = new UniversalRequestModel<SubmitReviewRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("SubmitReview", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("SubmitReview Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reuses SubmitReviewRequest with only AppointmentId set. Rating and Comments stay at
        /// their defaults, and the "SkipReview" endpoint marks the appointment as not reviewed.
        /// </summary>
        public async Task<BIAppointmentReviewReturn> SkipReview(LocalAuth pAuth, long pAppointmentId)
        {
            var ret = new BIAppointmentReviewReturn();
            var reqModel = new SubmitReviewRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pAppointmentId
            };
            var pData = new UniversalRequestModel<SubmitReviewRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("SkipReview", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("SkipReview Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Pages through reviews with no customer filter. The defaults ask for page 0 with 20
        /// records, and both numbers are passed through unchecked.
        /// </summary>
        public async Task<BIAppointmentReviewReturn> GetReviews(LocalAuth pAuth, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIAppointmentReviewReturn();
            var reqModel = new GetReviewsRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Page = pPage,
                Records = pRecords
            };
            var pData = new UniversalRequestModel<GetReviewsRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("GetReviews", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetReviews Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Same paging as GetReviews, but it sets CustomerId from pClientId and calls the separate
        /// "GetReviewsBy" endpoint.
        /// </summary>
        public async Task<BIAppointmentReviewReturn> GetReviewsBy(LocalAuth pAuth, long pClientId, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIAppointmentReviewReturn();
            var reqModel = new GetReviewsRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pClientId,
                Page = pPage,
                Records = pRecords
            };
            var pData = new UniversalRequestModel<GetReviewsRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIAppointmentReviewReturn>("GetReviewsBy", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReviewReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetReviewsBy Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Pages through the signed-in user's activity history with the same page/records defaults
        /// as the review calls.
        /// </summary>
        public async Task<BIActivityHistoryReturn> GetActivityHistory(LocalAuth pAuth, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIActivityHistoryReturn();
            var reqModel = new GetActivityHistoryRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                Page = pPage,
                Records = pRecords
            };
            var pData = new UniversalRequestModel<GetActivityHistoryRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetActivityHistory", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIActivityHistoryReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetActivityHistory Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Like GetActivityHistory, but filtered to pClientId through CustomerId and sent to
        /// "GetCustomerActivityFor". The result type is unchanged, so callers can share handling
        /// for both.
        /// </summary>
        public async Task<BIActivityHistoryReturn> GetCustomerActivityFor(LocalAuth pAuth, long pClientId, int pPage = 0, int pRecords = 20)
        {
            var ret = new BIActivityHistoryReturn();
            var reqModel = new GetActivityHistoryRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pClientId,
                Page = pPage,
                Records = pRecords
            };
            var pData = new UniversalRequestModel<GetActivityHistoryRequest>(reqModel);
            string json;
            json = JsonConvert.SerializeObject(pData, mMicrosoftDateFormatSettings);
            var result = await mWebService.MakeRequest<BIActivityHistoryReturn>("GetCustomerActivityFor", json, pAuth, true);


            try
            {
                ret = JsonConvert.DeserializeObject<BIActivityHistoryReturn>(result);
            }
            catch (System.Exception ex)
            {
                MasterLogger.LogMsg("GetCustomerActivityFor Failed", ex);
            }

            return ret;
        }

            #endregion

        }
}
