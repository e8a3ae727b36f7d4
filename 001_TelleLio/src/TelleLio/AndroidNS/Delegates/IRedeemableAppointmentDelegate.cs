/*
 * Handler for redeeming and undoing coupons, package credits and promo codes on an appointment;
 * most calls carry the LoadingButton that started them.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.Delegates
{
    public interface IRedeemableAppointmentDelegate
    {
        void RedeemCoupon(BIServiceDiscount pDiscount, LoadingButton pButton);
        void UnredeemCoupons(LoadingButton pButton);
        /// <summary>
        /// pShowToast and the optional pSpecificPackage apply only to package redemption.
        /// </summary>
        void RedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton, bool pShowToast, APPUserPackages pSpecificPackage = null);
        void UnRedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton);
        void TogglePromoCode(bool pShow);
        void TryApplyPromoCode(string pCode);
    }

}
