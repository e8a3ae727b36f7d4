/*
 * The constructor stores the appointment and the delegate, fills the what/where/who/when rows and
 * hides the layout's new-value rows, special request and form. It also wires the redeem button.
 * That button never edits the appointment itself: it hands the appointment and the button to the
 * delegate, and PackagePurchaseId decides whether it redeems or unredeems. ReEvaluateAppliedValues
 * draws the package row from the appointment's current fields. It runs once at the end of the
 * constructor and is public so it can be called again after those fields change.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using TelleLio.AndroidNS.Delegates;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Binds one service card (i_view_service_detail) of the appointment page: what, where, who
    /// and when, the special request, and redeeming it from a package.
    /// </summary>
    public class ServiceDetailView : Java.Lang.Object
    {
        public APPAppointmentItem mAppointment;
        public IRedeemableAppointmentDelegate mRedeemablesDelegate;
        /// <summary>
        /// This is 0 both for a card shown alone and for the first card of a stack, so it does not
        /// tell those two cases apart.
        /// </summary>
        public int StackIndex;
        public Button btnRemoveDetail;
        public ThemeTextView tvRedeemedPackage;
        public LoadingButton btnRedeemFromPackage;

        /// <summary>
        /// Leaves every field unset. Members that read mAppointment or the views are usable only
        /// after the binding constructor has run.
        /// </summary>
        public ServiceDetailView() { }

        public ServiceDetailView(Activity pActivity, ViewGroup pView, APPAppointmentItem pAppointment, IRedeemableAppointmentDelegate pDelegate, int? pStackIndex)
        {
            mAppointment = pAppointment;
            mRedeemablesDelegate = pDelegate;
            StackIndex = pStackIndex ?? 0;

            // The divider (with its remove button) is shown only in a stack of several services.
            pView.FindViewById<View>(Resource.Id.llDivider).Visibility = pStackIndex.HasValue ? ViewStates.Visible : ViewStates.Gone;
            pView.FindViewById<ThemeTextView>(Resource.Id.llDividerTitle).Text = pAppointment.ServiceName;
            btnRemoveDetail = pView.FindViewById<Button>(Resource.Id.btnRemoveDetail);
            // A null pStackIndex compares as not greater than 0. So in a stack at indexes 0, 1 and
            // 2, only the cards at 1 and 2 show a remove button, and a lone card shows none.
            btnRemoveDetail.Visibility = pStackIndex > 0 ? ViewStates.Visible : ViewStates.Gone;

            SetRow(pView, Resource.Id.tvWhatTitle, Resource.Id.tvWhatDetail, AppLocalization.Labels.menu_services, pAppointment.ServiceName);
            // Mobile appointments show the address text and others show the store location name.
            // Either one missing leaves the detail text null.
            SetRow(pView, Resource.Id.tvWhereTitle, Resource.Id.tvWhereDetail, AppLocalization.Labels.common_location,
                pAppointment.IsMobile ? pAppointment.MobileAddress?.ToString() : pAppointment.StoreLocation?.LocationName);
            SetRow(pView, Resource.Id.tvWhoTitle, Resource.Id.tvWhoDetail, AppLocalization.Labels.appt_chooseResource, pAppointment.Staff?.FirstName);
            // The date's midnight plus TimeFrom gives the start. For example, a TimeFrom of 14:30
            // ends in "2:30 PM", formatted with the current culture.
            SetRow(pView, Resource.Id.tvWhenTitle, Resource.Id.tvWhenDetail, AppLocalization.Labels.appt_appointments,
                pAppointment.AppointmentDate.Date.Add(pAppointment.TimeFrom).ToString("dddd, MMMM d, yyyy h:mm tt"));
            // These rows are always hidden, so the card shows only the current values.
            foreach (var id in new[] { Resource.Id.llNewWhat, Resource.Id.llNewWhere, Resource.Id.llNewWho, Resource.Id.llNewWhen, Resource.Id.llSpecialRequest, Resource.Id.llForm })
            {
                pView.FindViewById<View>(id).Visibility = ViewStates.Gone;
            }

            tvRedeemedPackage = pView.FindViewById<ThemeTextView>(Resource.Id.tvRedeemedPackage);
            btnRedeemFromPackage = pView.FindViewById<LoadingButton>(Resource.Id.btnRedeemFromPackage);
            btnRedeemFromPackage.Click += (s, e) =>
            {
                // An appointment that already has a package purchase gets an unredeem call;
                // otherwise a redeem call with true as its third argument.
                if (mAppointment.PackagePurchaseId.HasValue)
                {
                    mRedeemablesDelegate.UnRedeemFromPackage(mAppointment, btnRedeemFromPackage);
                }
                else
                {
                    mRedeemablesDelegate.RedeemFromPackage(mAppointment, btnRedeemFromPackage, true);
                }
            };
            ReEvaluateAppliedValues();
        }

        static void SetRow(ViewGroup pView, int pTitleId, int pDetailId, string pTitle, string pDetail)
        {
            pView.FindViewById<ThemeTextView>(pTitleId).Text = pTitle;
            pView.FindViewById<ThemeTextView>(pDetailId).Text = pDetail;
        }

        /// <summary>The package row follows the appointment: the redeemed package's name, or the offer to redeem one.</summary>
        public void ReEvaluateAppliedValues()
        {
            // A null or empty PackagesAvailableIn counts as nothing to redeem. The row still stays
            // visible if a package was already redeemed.
            var canRedeem = mAppointment.PackagesAvailableIn != null && mAppointment.PackagesAvailableIn.Count > 0;
            var redeemed = mAppointment.PackagePurchaseId.HasValue;
            ((View)tvRedeemedPackage.Parent).Visibility = canRedeem || redeemed ? ViewStates.Visible : ViewStates.Gone;
            // When redeemed but RedeemablePackage is null, the label gets null text.
            tvRedeemedPackage.Text = redeemed ? mAppointment.RedeemablePackage?.PackageName : "";
            btnRedeemFromPackage.Text = redeemed ? AppLocalization.Labels.common_remove : AppLocalization.Labels.package_redeem;
        }
    }
}
