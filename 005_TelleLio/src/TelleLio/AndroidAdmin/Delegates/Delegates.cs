/*
 * Declares the callbacks admin screens implement for payment results, rescheduling an appointment
 * to a new date and time, coupon and package redemption, appointment detail updates and calendar
 * navigation.
 */
using System;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Interfaces;

namespace TelleLio.AndroidAdmin.Delegates
{
    public interface IPayPalResultDelegate
    {
        /// <summary>
        /// Success carries the payer and payment identifiers plus the object that raised the
        /// result.
        /// </summary>
        void Success(string pPayerId, string pPaymentId, object pSender);
        void Error(string pError);
        void Cancelled();
    }

    public interface IAppointmentReselectDateTimeDelegate
    {
        DateTime OriginalStartDate { get; }
        void ReselectedAvailability(DateTime pDate, BIAvailability pTime);
        APPAppointmentItem ReselectRequestItem { get; }
        bool ShouldBypassCanBook { get; }
    }

    public interface IRedeemableAppointmentDelegate
    {
        void RedeemCoupon(BIServiceDiscount pDiscount, LoadingButton pButton);
        void UnredeemCoupons(LoadingButton pButton);
        /// <summary>
        /// The specific package defaults to null, so callers may omit it.
        /// </summary>
        void RedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton, bool pShowToast,
            APPUserPackages pSpecificPackage = null);

        void UnRedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton);
    }

    public interface IAppointmentUpdateDetailsDelegate
    {
        /// <summary>
        /// The ref parameter lets the implementer replace the caller's appointment instance, not
        /// only change its fields.
        /// </summary>
        void UpdateAppointment(ref APPAppointmentItem pItem);
    }

    public interface ICalendarChangeActionDelegate
    {
        void TappedPrevious();
        void TappedNext();
        void SelectedDate(DateTime pDate);
    }
}
