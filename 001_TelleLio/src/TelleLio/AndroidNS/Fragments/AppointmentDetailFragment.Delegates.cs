/*
 * Reacts to results that come back to the appointment detail screen: activity results (package
 * redemption, an added service, a rescheduled time, a chosen payment method, a tip), PayPal
 * outcomes, a reselected date and time slot, and promo code changes. Network and quote work runs
 * on ThreadPool workers, and every view change is sent back through mActivity.RunOnUiThread. The
 * handlers share mAppointments, the pricing adapter and the fragment-wide mAppliedCouponId,
 * mAppliedPackageId and mAppliedPurchasedPackageId. Later quote reservations read those three ids
 * back, so each handler keeps them in step with the appointments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.activities;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.CommonCode;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.domain;
using TelleLio.AndroidNS.extensions;
using TelleLio.AndroidNS.Subclasses;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.lib;
using TelleLioCore;
using TelleLioCore.AppLocalization;
using static TelleLio.AndroidNS.CommonCode.App;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels;
using TelleLio.Models.RequestModels.Impl;
using Android.Support.V7.App;
using Android.Support.V4.App;

namespace TelleLio.AndroidNS.fragments
{
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate, WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        /// <summary>
        /// Shows a finished package redemption. It rebuilds the pricing list from every
        /// appointment's PricingDetails, flags the TOTAL and REDEEMED rows as changed, and restyles
        /// the button as redeemed. The success toast appears only when pAnimate is true.
        /// </summary>
        private void ShowRedeemPackageChanges(LoadingButton pButton, bool pAnimate)
        {
            // The payment requirement is recomputed here because a redemption can change what is
            // owed.
            mPricingAdapter.UpdateSourceAndPaymentRequirement(mAppointments.Select(x => x.PricingDetails).ToList(), IsPaymentMethodRequired(), mPaymentSelected);
            mPricingAdapter.MarkChangedDetail("TOTAL");
            mPricingAdapter.MarkChangedDetail("REDEEMED");
            mPricingAdapter.NotifyDataSetChanged();

            pButton.Text = Labels.package_redeemedBtn.ToLower();
            pButton.SetBackgroundColor(TelleLioApp.Theme.BGSuccess);
            pButton.SetTextColor(Color.White);

            if (pAnimate)
            {
                mActivity.ToastMessage(Messages.package_redeem_success, ToastMessageStatus.Success);
            }
        }
        
        #region Events

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // A result other than Ok returns here, so none of the branches below run, including
            // the final CheckEnableBookButton.
            if (resultCode != (int) Result.Ok) return;

            #region RedeemableAppointmentActivity

            // The launched activity returns the chosen package as JSON in the "data" extra and the
            // appointment it was chosen for in "sender".
            if (requestCode == (int) RequestCode.DataFromRedeemableAppointmentActivity)
            {
                var item = JsonConvert.DeserializeObject<SelectListItem>(data.Extras.GetString("data"));
                var appt = JsonConvert.DeserializeObject<APPAppointmentItem>(data.Extras.GetString("sender"));
                // Only the first detail view whose appointment id matches is used. If none
                // matches, the result is ignored and no loading state is shown.
                var serviceDetailView = mServiceDetailViews.Where(x => x.mAppointment.AppointmentId == appt.AppointmentId).FirstOrDefault();

                if (serviceDetailView != null)
                {
                    LoadingButton btn = serviceDetailView.btnRedeemFromPackage;

                    btn.ShowLoading();

                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        WebHandler handler = new WebHandler();
                        // Resolves the chosen package for this appointment's service into the
                        // package id and purchased id that the reservation needs.
                        var purchasedPackage = await handler.CheckAvailablePackageForRedemption(TelleLioApp.Auth, item.Id, appt.ServiceId);
                        // Reserves the quote again with the package and no coupon. The callback
                        // given to ReserveQuote turns off the button's spinner on the UI thread.
                        if (!await AWController.ReserveQuote(appt, false, null, purchasedPackage.PackageId, purchasedPackage.PurchasedId, () =>
                        {
                            mActivity.RunOnUiThread(() =>
                            {
                                btn.HideLoading();
                            });
                        }))
                        {
                            
                        }
                        else
                        {
                            // On success, the ids are written onto the appointment before its
                            // detail view re-evaluates its applied values, so the view reads the
                            // new package.
                            appt.PackageId = purchasedPackage.PackageId;
                            appt.PackagePurchaseId = purchasedPackage.PurchasedId;

                            mServiceDetailViews.Where(x => x.mAppointment.AppointmentId == appt.AppointmentId).FirstOrDefault().ReEvaluateAppliedValues();

                            mActivity.RunOnUiThread(() =>
                            {
                                serviceDetailView.tvRedeemedPackage.Text = item.Title;
                                serviceDetailView.tvRedeemedPackage.Visibility = ViewStates.Visible;

                                // These fragment-wide ids are set so a later re-reservation, such
                                // as a date or time reselection, keeps the redeemed package.
                                mAppliedPackageId = purchasedPackage.PackageId;
                                mAppliedPurchasedPackageId = purchasedPackage.PurchasedId;

                                ShowRedeemPackageChanges(btn, true);
                                CheckEnableBookButton();
                            });
                        }
                    });
                }
            }

            #endregion

            #region Add another service

            if (requestCode == (int) RequestCode.DataFromAddAnotherService)
            {
                // The new appointment comes from the data cache under the "addedAppointmentItem"
                // key for the current user, not from the intent. If nothing is cached, nothing
                // happens.
                var cachedItem = DataHelper.GetCachedData<APPAppointmentItem>("addedAppointmentItem", TelleLioApp.Auth.UserId);

                if (cachedItem != null)
                {
                    var item = cachedItem.Data;
                    AWController.ShowLoading();

                    // The added service takes its store location and mobile address from the first
                    // appointment, so every item in the quote shares one location.
                    var firstAppointment = mAppointments[0];
                    item.StoreLocation = firstAppointment.StoreLocation;
                    item.IsMobile = firstAppointment.IsMobile;
                    item.MobileAddress = firstAppointment.MobileAddress;

                    ThreadPool.QueueUserWorkItem(state => AddAppointmentToQuote(item));
                }
            }

            #endregion

            #region Reselect appointment date/time

            if (requestCode == (int) RequestCode.DataFromReselectAppointmentDateTime)
            {
                var updatedAppointment = JsonConvert.DeserializeObject<APPAppointmentItem>(data.Extras.GetString("data"));
                // The returned appointment replaces the first one. Its special request photos are
                // copied over from the entry being replaced, so they are kept.
                var pics = mAppointments[0].SpecialRequestPhotos.ToList();
                updatedAppointment.SpecialRequestPhotos = pics;
                mAppointments[0] = updatedAppointment;
                RefreshPage();

                mActivity.ToastMessage(Messages.appt_reschedule_requestSentSuccess, ToastMessageStatus.Success);
            }

            #endregion

            #region Reselect payment method

            if (requestCode == (int) RequestCode.DataFromAppointmentSelectPaymentMethod)
            {
                var paymentMethod = JsonConvert.DeserializeObject<APPPaymentMethod>(data.Extras.GetString("data"));
                // The selection is stored before the Stripe check, so every payment type becomes
                // mPaymentSelected.
                mPaymentSelected = paymentMethod;

                // A Stripe method is added to the user's list only when the list is missing or
                // empty. A list that already holds entries is left as it is.
                if (paymentMethod.Type == PaymentType.Stripe)
                {
                    if (mUserPaymentMethods != null)
                    {
                        if (mUserPaymentMethods.Count == 0)
                        {
                            mUserPaymentMethods.Add(paymentMethod);
                        }
                    }
                    else
                    {
                        mUserPaymentMethods = new List<APPPaymentMethod> {paymentMethod};
                    }
                }

                mPricingAdapter.SelectPaymentMethod(paymentMethod);
                // A method has now been chosen, so the payment warning is hidden before the book
                // button state is checked again.
                mllPaymentWarning.Visibility = ViewStates.Gone;

                CheckEnableBookButton();

                mPricingAdapter.NotifyDataSetChanged();
            }

            #endregion

            #region Optional Tip

            if (requestCode == (int) RequestCode.DataFromAppointmentAskForTip)
            {
                // The "data" extra says whether a tip was added. If so, the "tip" double is stored
                // as a decimal on the first appointment (for example 5.5 becomes 5.5m) and the
                // page is redrawn.
                var tipAdded = data.Extras.GetBoolean("data");

                if (tipAdded)
                {
                    var tip = data.Extras.GetDouble("tip");
                    mAppointments[0].PricingDetails.Tip = (decimal) tip;
                    RefreshPage();
                }

                // Payment is prompted whether or not a tip was given.
                PromptPayment();
            }

            #endregion

            // This runs after any recognised request code, but only when AWController exists.
            if (AWController != null)
            {
                CheckEnableBookButton();
            }
        }

        #endregion

        #region Payments

        /// <summary>
        /// Picks where to apply an approved PayPal payment. The cancel button as sender pays the
        /// cancellation fee. Otherwise, a present AWController means a new booking, and without one
        /// the pending existing appointments are paid.
        /// </summary>
        void IPayPalResultDelegate.Success(string pPayerId, string pPaymentId, object pSender)
        {
            #region Cancel

            if (pSender == mBtnCancel)
            {
                // PayForCancel takes the payment id first and the payer id second, which is the
                // reverse of this method's parameters.
                PayForCancel(pPaymentId, pPayerId);
            }

            #endregion

            else if (AWController != null)
            {
                BookAppointment(true, pPaymentId, pPayerId);
            }

            #region Pay existing appts

            else
            {
                PayForAppointment(mAppointmentsPendingPaypalPayments, pPaymentId, pPayerId);
            }

            #endregion
        }

        void IPayPalResultDelegate.Error(string pError)
        {
            mActivity.Alert(AppLocalization.Labels.appt_paymentNotAuthorized, pError);
        }

        /// <summary>
        /// A cancelled PayPal flow leaves the screen as it was.
        /// </summary>
        void IPayPalResultDelegate.Cancelled()
        {
        }

        #endregion

        /// <summary>
        /// Writes the chosen date and slot times onto the target appointment, releases its current
        /// quote item and reserves it again with the coupon and package now applied.
        /// </summary>
        void IAppointmentReselectDateTimeDelegate.ReselectedAvailability(DateTime pDate, BIAvailability pTime)
        {
            mAppointmentReselectDateTimeTarget.AppointmentDate = pDate;
            mAppointmentReselectDateTimeTarget.TimeFrom = pTime.StartTime;
            mAppointmentReselectDateTimeTarget.TimeTo = pTime.EndTime;

            ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                // The old reservation is released before the new one is made, so both are never
                // held at once.
                await AWController.ReleaseQuoteItem(mAppointmentReselectDateTimeTarget);

                // The callback passed to ReserveQuote hides loading and puts a new
                // AWDateTimeFragment into flWizardContainer on the back stack, letting the user
                // pick another slot.
                var reserved = await AWController.ReserveQuote(mAppointmentReselectDateTimeTarget, false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId, () =>
                {
                    HideLoading();
                    var dateTimeFragment = new AWDateTimeFragment(this);
                    var transaction = mActivity.SupportFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.flWizardContainer, dateTimeFragment, "ReselectAvailability");
                    transaction.AddToBackStack("reselectAvailabilityFragment");
                    transaction.Commit();
                });

                mActivity.RunOnUiThread(() =>
                {
                    HideLoading();

                    // Service details and pricing are rebuilt only when the new reservation
                    // succeeded.
                    if (reserved)
                    {
                        SetupServiceDetails();
                        ReloadPricingTable();
                    }
                });
            });
        }

        #region ReservationOptions

        /// <summary>
        /// Clears the coupon and package data on the appointment and also the shared applied ids.
        /// Because of this, a call for one appointment also clears the coupon recorded for the
        /// others, and callers restore it when they need to keep it.
        /// </summary>
        private void ClearRedemptionsAndDiscounts(APPAppointmentItem pAppt)
        {
            pAppt.CouponId = null;
            pAppt.PricingDetails.AppliedDiscount = null;
            mAppliedCouponId = null;

            pAppt.PackageId = null;
            pAppt.PackagePurchaseId = null;
            pAppt.RedeemablePackage = null;

            mAppliedPackageId = null;
            mAppliedPurchasedPackageId = null;
        }

        /// <summary>
        /// Switches between promo code and package modes. The displayed promo state is reset. Any
        /// appointment that holds a coupon or package purchase is cleared and reserved again with
        /// no coupon or package before the pricing list is refreshed.
        /// </summary>
        void IRedeemableAppointmentDelegate.TogglePromoCode(bool pShow)
        {
            mPricingAdapter.ClearPromoApplied();
            mPricingAdapter.mUsePromoCode = pShow;
            ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                foreach (var appt in mAppointments)
                {
                    if (appt.CouponId != null || appt.PackagePurchaseId != null)
                    {
                        ClearRedemptionsAndDiscounts(appt);
                        await AWController.ReserveQuote(appt, false, null, null, null, null);
                    }
                }

                mActivity.RunOnUiThread(() =>
                {
                    HideLoading();

                    mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
                    mListView.Invalidate();
                    mPricingAdapter.NotifyDataSetChanged();
                });
            });
        }

        /// <summary>
        /// Checks the code against each appointment's service in turn. isValid becomes true once
        /// any appointment accepts it, and errorMessage keeps the most recent failure.
        /// </summary>
        void IRedeemableAppointmentDelegate.TryApplyPromoCode(string pCode)
        {
            // A null or empty code is ignored and no loading is shown.
            if (String.IsNullOrEmpty(pCode)) return;

            ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                bool isValid = false;
                string errorMessage = "";

                foreach (var appt in mAppointments)
                {
                    BIServiceDiscountReturn ret = await WebHandler.Instance.CheckPromoCode(TelleLioApp.Auth, pCode, appt.ServiceId, TelleLioApp.Auth.UserId);
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            isValid = true;

                            //Clear any redemptions already applied to the item to avoid possible crashed
                            ClearRedemptionsAndDiscounts(appt);

                            appt.CouponId = ret.Discount.DiscountId;
                            appt.PricingDetails.AppliedDiscount = ret.Discount;

                            mAppliedCouponId = ret.Discount.DiscountId;
                            mPricingAdapter.mPromoCodeApplied = pCode;
                            // If the reservation with the discount fails, that appointment's
                            // redemptions are cleared again, but isValid stays true.
                            if (!await AWController.ReserveQuote(appt, false, ret.Discount.DiscountId, null, null, null))
                            {
                                errorMessage = "";
                                ClearRedemptionsAndDiscounts(appt);
                            }
                        }
                        else
                        {
                            errorMessage = ret.Message;
                            // Clearing also nulls the shared coupon id. When an earlier
                            // appointment already accepted the code, that id is restored. For
                            // example, with two appointments where the first accepts (coupon D)
                            // and the second rejects, mAppliedCouponId ends as D.
                            var appliedCouponId = mAppliedCouponId;
                            ClearRedemptionsAndDiscounts(appt);
                            if (isValid) mAppliedCouponId = appliedCouponId;
                        }
                    }
                    else
                    {
                        // A null response from the server is shown as a connection error, and the
                        // appointment is cleared in the same way as a rejection.
                        errorMessage = Messages.common_connectionError_message;
                        var appliedCouponId = mAppliedCouponId;
                        ClearRedemptionsAndDiscounts(appt);
                        if (isValid) mAppliedCouponId = appliedCouponId;
                    }
                }

                mActivity.RunOnUiThread(() =>
                {
                    mPricingAdapter.mIsPromoCodeValid = isValid;

                    if (isValid)
                    {
                        // The success text wins whenever any appointment accepted the code, even
                        // if a later one set errorMessage.
                        mPricingAdapter.mPromoCodeMessage = "'" + pCode + "' applied successfully!";
                    }
                    else
                    {
                        mPricingAdapter.mPromoCodeMessage = errorMessage;
                    }

                    HideLoading();

                    mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
                    mListView.Invalidate();
                    mPricingAdapter.NotifyDataSetChanged();
                    // The book buttons are updated after the pricing list so they reflect the
                    // final discount state.
                    ToggleBookButtons();
                });
            });
        }

        #endregion
    }
}
