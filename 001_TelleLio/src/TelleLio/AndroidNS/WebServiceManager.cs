using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Blocking calls for the appointment screen's add-on, service and coupon changes, made on the
    /// signed-in account (BookItApp.Auth) through the WebHandler. Call them off the UI thread.
    /// </summary>
    public class WebServiceManager
    {
        WebHandler mHandler = new WebHandler();

        public AppointmentCallback AddAddOnsToAppointment(string pUserGuid, long pAppointmentId, int pIndex, List<BIAddOn> pAddOns, long pCompanyId)
        {
            var callback = ToCallback(Wait(mHandler.AppendAddOnToAppointment(BookItApp.Auth, pAppointmentId, pAddOns)));
            if (!callback.ErrorHasOccurred)
            {
                callback.AddOnsAdded = pAddOns;
            }
            return callback;
        }

        public AppointmentCallback ChangeAddOnsForAppointment(string pUserGuid, long pAppointmentId, int pIndex, List<BIAddOn> pAddOns, long pCompanyId)
        {
            return ToCallback(Wait(mHandler.ChangeAppointmentAddOns(BookItApp.Auth, pAppointmentId, pAddOns)));
        }

        public AppointmentCallback RemoveAddOnsFromAppointment(string pUserGuid, long pAppointmentId, int pIndex, List<BIAddOn> pAddOns, long pCompanyId)
        {
            return ToCallback(Wait(mHandler.RemoveAddOnFromAppointment(BookItApp.Auth, pAppointmentId, pAddOns)));
        }

        public AppointmentCallback RemoveAddOnFromAppointment(string pUserGuid, long pAddOnId, long pAppointmentId, int pIndex, long pCompanyId)
        {
            var addOns = new List<BIAddOn> { new BIAddOn { AddOnId = pAddOnId } };
            return ToCallback(Wait(mHandler.RemoveAddOnFromAppointment(BookItApp.Auth, pAppointmentId, addOns)));
        }

        /// <summary>A service added to a booking is its own appointment: removing it cancels that appointment.</summary>
        public AppointmentCallback RemoveServiceFromAppointment(string pUserGuid, long pAppointmentId, int pIndex, long pCompanyId)
        {
            var request = new AppointmentUpdateRequest { AppointmentId = pAppointmentId };
            return ToCallback(Wait(mHandler.CancelAppointment(BookItApp.Auth, request)));
        }

        /// <summary>
        /// Reprices the appointment with the coupon (or the package, for a package discount) and
        /// returns it with the discount the quote gave.
        /// </summary>
        public CouponCallback RedeemCouponForAppointment(string pUserGuid, long pCompanyId, bool pIsPackage, long pDiscountId, long pAppointmentId, int pIndex)
        {
            return Reprice(pAppointmentId, item =>
            {
                item.CouponId = pIsPackage ? null : pDiscountId;
                if (pIsPackage)
                {
                    item.PackageId = pDiscountId;
                }
            }, pDiscountId);
        }

        public CouponCallback UnredeemCouponForAppointment(string pUserGuid, long pCompanyId, long pAppointmentId, int pIndex)
        {
            return Reprice(pAppointmentId, item => item.CouponId = null, null);
        }

        /// <summary>
        /// Quotes the appointments again, in one quote, with the packages and coupons they now
        /// carry; each item takes its new price. The result holds the first item whose package
        /// was set, else the first item.
        /// </summary>
        public AppointmentCallback ScheduleAppointment(string pUserGuid, List<APPAppointmentItem> pAppointments, long pCompanyId)
        {
            var callback = new AppointmentCallback();
            BIQuote quote = null;
            foreach (var item in pAppointments)
            {
                var error = Quote(item, ref quote);
                if (error != null)
                {
                    callback.Error = error;
                    return callback;
                }
            }
            callback.Appointment = pAppointments.FirstOrDefault(x => x.PackagePurchaseId.HasValue) ?? pAppointments.FirstOrDefault();
            return callback;
        }

        CouponCallback Reprice(long pAppointmentId, Action<APPAppointmentItem> pChange, long? pDiscountId)
        {
            var callback = new CouponCallback();
            var ret = Wait(mHandler.GetAppointment(BookItApp.Auth, pAppointmentId));
            if (ret == null || !ret.Success || ret.Appointments.Count == 0)
            {
                callback.Error = new Exception(ret?.Message ?? BookItCore.AppLocalization.Messages.common_pleaseTryAgainLater);
                return callback;
            }

            var item = new APPAppointmentItem(ret.Appointments[0]);
            pChange(item);
            BIQuote quote = null;
            callback.Error = Quote(item, ref quote);
            if (callback.Error == null)
            {
                item.PricingDetails.AppliedDiscount = pDiscountId.HasValue
                    ? new BIServiceDiscount { DiscountId = pDiscountId.Value, ServiceDiscountId = pDiscountId.Value, DiscountAmount = item.PricingDetails.Discount }
                    : null;
                callback.Appointment = item;
            }
            return callback;
        }

        Exception Quote(APPAppointmentItem pItem, ref BIQuote pQuote)
        {
            var request = Wait(pItem.CreateQuoteRequest("", pQuote?.QuoteId ?? 0, pQuote?.QuoteRef ?? ""));
            var ret = Wait(mHandler.ReserveQuote(BookItApp.Auth, request));
            if (ret == null || !ret.Success)
            {
                return new Exception(ret?.Message ?? BookItCore.AppLocalization.Messages.common_pleaseTryAgainLater);
            }

            pQuote = ret.Quote;
            var quoteItem = ret.Quote.Items.FirstOrDefault(x => x.ItemId == pItem.QuoteItemId) ?? ret.Quote.Items.LastOrDefault();
            if (quoteItem != null)
            {
                pItem.ApplyQuoteItem(quoteItem);
            }
            return null;
        }

        static AppointmentCallback ToCallback(BIAppointmentReturn pRet)
        {
            var callback = new AppointmentCallback();
            if (pRet == null || !pRet.Success)
            {
                callback.Error = new Exception(pRet?.Message ?? BookItCore.AppLocalization.Messages.common_pleaseTryAgainLater);
            }
            else if (pRet.Appointments != null && pRet.Appointments.Count > 0)
            {
                callback.Appointment = new APPAppointmentItem(pRet.Appointments[0]);
            }
            return callback;
        }

        static T Wait<T>(Task<T> pTask) => pTask.GetAwaiter().GetResult();
    }
}
