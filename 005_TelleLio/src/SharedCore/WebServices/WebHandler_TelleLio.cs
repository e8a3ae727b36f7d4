/*
 * Sends requests for class waiting lists, admin class updates, packages, loyalty tiers, saved
 * payment methods, PayPal payment setup, gratuities, feedback and support messages to the web
 * service, as part of the partial WebHandler class. Every method follows the same sequence. It
 * fills a request model with the caller's credentials from LocalAuth and the device language, then
 * adds the call's own fields. It wraps the model in a "request" envelope and serializes it with
 * the shared mMicrosoftDateFormatSettings. It then awaits mWebService.MakeRequest with an
 * operation name and turns the returned text into the typed return model. Methods share no state
 * beyond mWebService and the serializer settings, so they can be called in any order.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Handler;
using SharedCore.Helper;
using TelleLio.Models.RequestModels.Impl;
using TelleLio.Models.Enums;
using TelleLio.Models.Helper;
using Plugin.Connectivity;
using Newtonsoft.Json;
using SharedCore.Helpers;
using SharedCore.AuthServices;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {

        /// <summary>
        /// Removes the signed-in customer from a class waiting list. The waiting-list entry,
        /// schedule master and class ids are passed through unchanged. The result is a
        /// BIClassReturn that is empty when the response could not be parsed.
        /// </summary>
        public async Task<BIClassReturn> LeaveWaitingList(LocalAuth pAuth, long pWaitinglistId, long pClassScheduleMasterId,long  pClassId)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new ClassWaitingListRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            // The customer id is taken from pAuth.UserId, not from a parameter, so a caller can
            // only leave a waiting list for the user whose credentials are sent.
            request.CustomerId = pAuth.UserId;
            request.ClassId = pClassId;
            request.WaitListId = pWaitinglistId;
            request.ClassScheduleMasterId = pClassScheduleMasterId;


            // The anonymous wrapper gives the JSON body the shape {"request": {...}}. Every method
            // in this class builds the same envelope, so the request model always appears under
            // that one property.
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            // MakeRequest is awaited outside the try block, so any exception it throws reaches the
            // caller unlogged. Only the deserialization below is guarded.
            string strContent = await mWebService.MakeRequest<BIClassReturn>("LeaveWaitingList", jsonPayload, pAuth);

            try
            {
                // If parsing throws, ret still holds the new BIClassReturn created at the top. The
                // caller then gets an empty result instead of an exception, and the failure shows
                // only in the log.
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends a caller-built ClassUpdateRequest to the "CompleteClassAdmin" operation. Any
        /// CompanyId, AppId, UserName, Password or Lang the caller set on pRequest is overwritten
        /// with the values from pAuth and the device. Only the class-specific fields survive as the
        /// caller gave them.
        /// </summary>
        public async Task<BIClassReturn> CompleteClassAdmin(LocalAuth pAuth, ClassUpdateRequest pRequest)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIClassReturn>("CompleteClassAdmin", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("CompleteClassAdmin Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Works like CompleteClassAdmin, with the same credential overwrite on pRequest. The only
        /// difference is the operation name "CancelClassAdmin" and the label used when logging a
        /// parse failure.
        /// </summary>
        public async Task<BIClassReturn> CancelClassAdmin(LocalAuth pAuth, ClassUpdateRequest pRequest)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);

            string strContent = await mWebService.MakeRequest<BIClassReturn>("CancelClassAdmin", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("CancelClassAdmin Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests the package list using a GetPackagesRequest that carries only credentials and
        /// language. GetMyPackages uses the same request type against a different operation.
        /// </summary>
        public async Task<BIPackageReturn> GetPackages(LocalAuth pAuth)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackagesRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPackageReturn>("GetPackages", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetPackages Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests one package by pPackageId. GetMyPackage builds an identical GetPackageRequest
        /// and differs only in calling "GetMyPackage" instead of "GetPackage".
        /// </summary>
        public async Task<BIPackageReturn> GetPackage(LocalAuth pAuth, long pPackageId)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackageRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.PackageId = pPackageId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPackageReturn>("GetPackage", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetPackage Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Buys a package for a location, paid by a saved Stripe card or by a completed PayPal
        /// payment. The three payment parameters default to empty strings. When all of them are
        /// empty or whitespace, the payment fields are left as the request model initializes them.
        /// </summary>
        public async Task<BIPackageReturn> BuyPackage(LocalAuth pAuth, long pPackageId, long pLocationId, string pStripeCardId = "", string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new PurchasePackageRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.PackageId = pPackageId;
            request.LocationId = pLocationId;
            // The Stripe card is checked first, so it wins when both kinds are supplied. For
            // example, card "c1" with PayPal id "p1" gives PaymentToken "c1", TransactionUid ""
            // and PaymentType Stripe, and the PayPal values are dropped.
            if (!string.IsNullOrWhiteSpace(pStripeCardId))
            {
                request.TransactionUid = "";
                request.PaymentToken = pStripeCardId;
                request.PaymentType = PaymentType.Stripe;
            }
            else if (!string.IsNullOrWhiteSpace(pPaypalPaymentId))
            {
                // For PayPal the payer id goes into PaymentToken and the payment id into
                // TransactionUid. With payment id "p1" and payer id "u1", the request carries
                // PaymentToken "u1", TransactionUid "p1" and PaymentType PayPal.
                request.PaymentToken = pPaypalPayerId;
                request.TransactionUid = pPaypalPaymentId;
                request.PaymentType = PaymentType.PayPal;
            }


            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);

            string strContent = await mWebService.MakeRequest<BIPackageReturn>("BuyPackage", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("BuyPackage Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Fetches the packages owned by a customer. pCustomerId is optional. Without it, the
        /// request goes out with the default CustomerId of GetPackagesRequest.
        /// </summary>
        public async Task<BIPackageReturn> GetMyPackages(LocalAuth pAuth, long? pCustomerId = null)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackagesRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            // CustomerId is assigned only when a value is supplied, so passing null never writes a
            // zero or other placeholder into the request.
            if (pCustomerId.HasValue)
            {
                request.CustomerId = pCustomerId.Value;
            }
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPackageReturn>("GetMyPackages", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetMyPackages Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Fetches one owned package by pPackageId. It has the same request shape as GetPackage but
        /// calls the "GetMyPackage" operation.
        /// </summary>
        public async Task<BIPackageReturn> GetMyPackage(LocalAuth pAuth, long pPackageId)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackageRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.PackageId = pPackageId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPackageReturn>("GetMyPackage", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetMyPackage Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests the loyalty tier list with credentials and language only. The tiers come back
        /// in a BILoyaltyTierReturn, which is empty on a parse failure.
        /// </summary>
        public async Task<BILoyaltyTierReturn> GetLoyaltyTiers(LocalAuth pAuth)
        {
            BILoyaltyTierReturn ret = new BILoyaltyTierReturn();

            var request = new GetLoyaltyTiersRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BILoyaltyTierReturn>("GetLoyaltyTiers", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BILoyaltyTierReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetLoyaltyTiers Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends a caller-built UpdateCustomerPaymentMRequest. As with the admin class calls, its
        /// credential and language fields are replaced from pAuth and the device before sending.
        /// The result is parsed as a BIUserReturn.
        /// </summary>
        public async Task<BIUserReturn> UpdateCustomerPaymentM(LocalAuth pAuth, UpdateCustomerPaymentMRequest pRequest)
        {
            BIUserReturn ret = new BIUserReturn();

            var request = pRequest;
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIUserReturn>("UpdateCustomerPaymentM", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("UpdateCustomerPaymentM Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Requests the customer's saved payment methods with a request holding only credentials
        /// and language. The answer is parsed as a BIUserReturn, the same return type used by the
        /// update and delete calls.
        /// </summary>
        public async Task<BIUserReturn> GetCustomerPaymentM(LocalAuth pAuth)
        {
            BIUserReturn ret = new BIUserReturn();

            var request = new GetCustomerPaymentMRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIUserReturn>("GetCustomerPaymentM", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("GetCustomerPaymentM Failed", ex);
            }

            return ret;
        }


        /// <summary>
        /// Deletes one saved payment method, identified by the card id string the caller passes.
        /// </summary>
        public async Task<BIUserReturn> DeleteCustomerPaymentM(LocalAuth pAuth, string pCardId)
        {
            BIUserReturn ret = new BIUserReturn();

            var request = new DeleteCustomerPaymentMRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            // The card id travels in the CustomerSource field of the request; no other field
            // identifies which payment method to remove.
            request.CustomerSource = pCardId;
            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);
            string strContent = await mWebService.MakeRequest<BIUserReturn>("DeleteCustomerPaymentM", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIUserReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("DeleteCustomerPaymentM Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for a quote item, optionally as a deposit. It sends a
        /// PurchaseAppointmentRequest carrying QuoteId and QuoteItemId instead of an AppointmentId.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentWithQuote(LocalAuth pAuth, long pQuoteId, long pQuoteItemId, bool  pIsDeposit)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new PurchaseAppointmentRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.IsDeposit  = pIsDeposit;
            request.QuoteId = pQuoteId;
            request.QuoteItemId = pQuoteItemId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            // The operation name is "PPCreatePayment", the same one PPCreatePayment uses. The
            // server tells quote payments from appointment payments only by which ids are filled
            // in.
            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePayment", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                // The log label matches the one in PPCreatePayment, so a logged parse failure does
                // not show which of the two methods produced it.
                SharedCore.Helper.MasterLogger.LogMsg("PPCreatePayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for an appointment, with pIsDeposit marking a deposit payment.
        /// Only AppointmentId and IsDeposit are set beyond credentials and language.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePayment(LocalAuth pAuth, long pAppointmentId, bool pIsDeposit)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new PurchaseAppointmentRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.IsDeposit = pIsDeposit;
            request.AppointmentId = pAppointmentId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePayment", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PPCreatePayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for a package. Unlike BuyPackage, the PurchasePackageRequest
        /// here carries only PackageId, with no location or payment token fields set.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentPkg(LocalAuth pAuth, long  pPackageId)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new PurchasePackageRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.PackageId = pPackageId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePaymentPkg", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PPCreatePaymentPkg Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for a post, sending a PurchasePostRequest whose only
        /// call-specific field is PostId. The result is a BIPayPalReturn.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreatePaymentPost(LocalAuth pAuth, long pPostId)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new PurchasePostRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.PostId = pPostId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreatePaymentPost", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PPCreatePaymentPost Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment tied to cancelling an appointment. The
        /// PurchaseAppointmentRequest gets only AppointmentId, and IsDeposit keeps the model's
        /// default.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreateCancelPayment(LocalAuth pAuth, long pAppointmentId)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new PurchaseAppointmentRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.AppointmentId = pAppointmentId;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreateCancelPayment", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PPCreateCancelPayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Starts a PayPal payment for a tip on an appointment. The decimal amount is passed as
        /// GratuityAmount without any rounding or range check here.
        /// </summary>
        public async Task<BIPayPalReturn> PPCreateGratuityPayment(LocalAuth pAuth, long  pApptId, decimal  pTipAmt)
        {
            BIPayPalReturn ret = new BIPayPalReturn();

            var request = new AppointmentGratuityRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.AppointmentId = pApptId;
            request.GratuityAmount = pTipAmt;


            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIPayPalReturn>("PPCreateGratuityPayment", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPayPalReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PPCreateGratuityPayment Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Pays a tip on an appointment with either a saved Stripe card or a completed PayPal
        /// payment. The result is parsed as a BIAppointmentReturn rather than a PayPal return.
        /// </summary>
        public async Task<BIAppointmentReturn> PayAppointmentGratuity(LocalAuth pAuth, Int64 pApptId, Decimal pTipAmt, string pStripeCardId = "", string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            var request = new AppointmentGratuityRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;
            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.AppointmentId = pApptId;
            request.GratuityAmount = pTipAmt;
            // Stripe takes precedence as in BuyPackage. This branch also copies the card id into
            // UseCard, so a Stripe gratuity request carries the card id in both PaymentToken and
            // UseCard.
            if (!string.IsNullOrWhiteSpace(pStripeCardId))
            {
                request.TransactionUid = "";
                request.PaymentToken = pStripeCardId;
                request.PaymentType = PaymentType.Stripe;
                request.UseCard = pStripeCardId;
            }
            else if (!string.IsNullOrWhiteSpace(pPaypalPaymentId))
            {
                // For PayPal, PaymentToken receives the payer id and TransactionUid the payment
                // id. UseCard is not set in this branch.
                request.PaymentToken = pPaypalPayerId;
                request.TransactionUid = pPaypalPaymentId;
                request.PaymentType = PaymentType.PayPal;
            }


            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<BIAppointmentReturn>("PayAppointmentGratuity", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("PayAppointmentGratuity Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends free-text feedback in the Text field. The operation called is "SendFeedback", so
        /// the method name does not match the server operation name.
        /// </summary>
        public async Task<SvcReturn> SubmitFeedback(LocalAuth pAuth, String pFeedback)
        {
            SvcReturn ret = new SvcReturn();

            var request = new SubmitFeedbackRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.Text = pFeedback;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<SvcReturn>("SendFeedback", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("SendFeedback Failed", ex);
            }

            return ret;
        }

        /// <summary>
        /// Sends a support message using the same SubmitFeedbackRequest type as SubmitFeedback.
        /// Only the operation name "SendSupportRequest" separates the two calls.
        /// </summary>
        public async Task<SvcReturn> SendSupportRequest(LocalAuth pAuth, String pSupportRequest)
        {
            SvcReturn ret = new SvcReturn();

            var request = new SubmitFeedbackRequest();
            request.CompanyId = pAuth.CompanyId;
            request.AppId = pAuth.AppId;
            request.UserName = pAuth.UserName;
            request.Password = pAuth.Password;

            request.Lang = LanguageHelper.GetDeviceLanguage();
            request.Text = pSupportRequest;

            string jsonPayload = JsonConvert.SerializeObject(new { request = request }, mMicrosoftDateFormatSettings);


            string strContent = await mWebService.MakeRequest<SvcReturn>("SendSupportRequest", jsonPayload, pAuth);

            try
            {
                ret = JsonConvert.DeserializeObject<SvcReturn>(strContent);
            }
            catch (Exception ex)
            {
                SharedCore.Helper.MasterLogger.LogMsg("SendSupportRequest Failed", ex);
            }

            return ret;
        }

    }
}
