/*
 * Cancels a batch of appointments and loads the payment, discount, pricing and photo data that the
 * appointment detail screen shows. CancelAppointments sends one cancel request per appointment on
 * a background task. It then returns to the UI thread to offer a retry that re-reserves quotes, or
 * to prompt about the first appointment that failed. PrepareAppointmentData loads the user's
 * payment methods, picks one, applies any discount and refreshes the pricing adapter on the UI
 * thread. It waits on a TaskCompletionSource for that UI work before fetching photos. Both methods
 * share mAppointments, mPricingAdapter and the mApplied* ids with the rest of the fragment.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.CustomViews;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using TelleLioCore;
using TelleLioCore.AppLocalization;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.DataServices.Interface;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharedCore.Helper;
namespace TelleLio.AndroidNS.fragments
{
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate, WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        /// <summary>
        /// Returns as soon as the background task is started, and reports the outcome through the
        /// UI-thread callback at the end of that task.
        /// </summary>
        public override async void CancelAppointments(List<APPAppointmentItem> pItems)
        {
            AWController.ShowLoading();
            Task canceltask = Task.Run(async () =>
           {
               // Each item in pItems ends up in exactly one of these two lists, depending on how
               // its cancel request turned out.
               List<APPAppointmentItem> failedToCancel = new List<APPAppointmentItem>();
               List<APPAppointmentItem> cancelledAppointments = new List<APPAppointmentItem>();
               foreach (APPAppointmentItem pItem in pItems)
               {
                   AppointmentUpdateRequest request = new AppointmentUpdateRequest();
                   request.AppointmentId = pItem.AppointmentId;
                   request.DisablePush = true;
                   request.AppointmentNote = " ";
                   request.NoteTitle = " ";

                   // Requests are awaited one at a time, so each cancellation starts only after
                   // the previous one has answered.
                   WebHandler handler = new WebHandler();
                   var result = await handler.CancelAppointment(TelleLioApp.Auth, request);
                   // A null result counts as a failure, just like a result whose Success is false.
                   if (result != null)
                   {
                       if (result.Success)
                       {
                           cancelledAppointments.Add(pItem);
                       }
                       else
                       {
                           failedToCancel.Add(pItem);
                       }

                   }
                   else
                   {
                       failedToCancel.Add(pItem);
                   }
               }

               mActivity.RunOnUiThread(() =>
               {
                   AWController.HideLoading();
                   // Takes the retry path only when every cancellation succeeded. With three items
                   // and one failure, control goes to the else branch instead.
                   if (failedToCancel.Count == 0)
                   {
                       // The removed cache entry is built from the first item of mAppointments,
                       // not from pItems.
                       APPScheduleListItem sItem = new APPScheduleListItem(mAppointments.First(), ScheduleItemType.Appointment);
                       Data.RemoveScheduledItemFromCache(TelleLioApp.Auth, sItem);
                       // The first callback closes the activity. The second clears the current
                       // quote and reserves a new one for each cancelled appointment.
                       mActivity.Alert(Labels.appt_paymentNotProcessed, 
                           string.Format(Messages.appt_paymentRequired_notBooked, StringFormatHelper.Get12HrTime(pItems[0].TimeFrom),pItems[0].ServiceName),
                           Labels.common_ok,
                           Labels.common_tryAgain,
                           () =>
                       {
                           mActivity.Finish();
                       },
                       () =>
                       {
                           AWController.mCurrentQuote = null;
                           AWController.ShowLoading();
                           ThreadPool.QueueUserWorkItem(async state2 =>
                           {
                               foreach (APPAppointmentItem appt in cancelledAppointments)
                               {
                                   // Expects each cancelled appointment to be present in
                                   // mAppointments. Its AppointmentId and QuoteItemId are reset to
                                   // 0 before the new reservation.
                                   int index = mAppointments.FindIndex(x => x.AppointmentId == appt.AppointmentId);
                                   mAppointments[index].AppointmentId = 0;
                                   mAppointments[index].QuoteItemId = 0;
                                   // Reservations are awaited in sequence and carry the coupon and
                                   // package ids applied at that moment.
                                   await AWController.ReserveQuote(mAppointments[index], false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId);

                               }
                               mActivity.RunOnUiThread(() =>
                               {
                                   // The adapter is refreshed only after all reservations finish,
                                   // using the pricing details of every appointment.
                                   mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
                                   mPricingAdapter.NotifyDataSetChanged();
                                   AWController.HideLoading();
                               });
                           });
                       });

                       return;
                   }
                   else
                   {

                       // Only the first failed appointment is prompted for, even when several
                       // cancellations failed.
                       PromptForDelinquentAppointment(failedToCancel.First());
                   }

               });

           });
        }

        /// <summary>
        /// Loads payment data and applies a discount on the UI thread, sets up service details and
        /// applies any preselected coupon. It waits for the UI work before fetching photos when
        /// there is no controller.
        /// </summary>
        private async Task PrepareAppointmentData()
        {

            /* Check to see if there's a default card, if so use that */
            TaskCompletionSource<bool> tcs = null;
            // When the views are not initialized, tcs stays null, the payment block is skipped and
            // the later await is bypassed.
            if (mViewsInitialized)
            {
                tcs = new TaskCompletionSource<bool>();

                // Payment methods stored locally for the user are read first. The server copy is
                // downloaded only when none are stored and card payment is enabled.
                var service = await APPPaymentMethodService.NewService();
                mUserPaymentMethods = await service.GetAllWithChildren(x => x.UserId == TelleLioApp.Auth.UserId);
                if (mUserPaymentMethods.Count == 0 && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                {
                    mUserPaymentMethods = await DataHelper.DownloadCustomerPaymentMethods(TelleLioApp.Auth);
                }

                APPPaymentMethod defaultCard = await service.TryGetDefaultCard(TelleLioApp.Auth);

                mActivity.RunOnUiThread(() =>
                    {
                        // An existing selection is kept, and nothing here overrides it.
                        if (mPaymentSelected == null)
                        {
                            // With no transaction, the default card is chosen if card payment is
                            // enabled. Otherwise PayPal is chosen if enabled, and if neither
                            // applies nothing is selected.
                            if (mAppointments[0].PaymentTransaction == null)
                            {
                                /* Select default method first */
                                if (defaultCard != null && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                                {
                                    SelectPaymentMethod(defaultCard);
                                }
                                else if (TelleLioApp.CurrentCompany.IsPayPalEnabled)
                                {
                                    SelectPaymentMethod(new APPPaymentMethod() { Type = PaymentType.PayPal, CardId = "" });
                                }

                            }

                            else /* set the used payment method */
                            {
                                BIUserPayment pSource = new BIUserPayment();
                                bool found = false;
                                /* Check tellelio cards first */
                                if (TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                                {
                                    foreach (APPPaymentMethod pMethod in mUserPaymentMethods)
                                    {
                                        // Matches the transaction's card by CardId and stops at
                                        // the first match. If no card matches, PayPal is chosen
                                        // when enabled.
                                        if (pMethod.CardId == mAppointments[0].PaymentTransaction.PaymentSource.CardId)
                                        {
                                            SelectPaymentMethod(pMethod);
                                            found = true;
                                            break;
                                        }
                                    }
                                }

                                if (!found && TelleLioApp.CurrentCompany.IsPayPalEnabled)
                                {
                                    SelectPaymentMethod(new APPPaymentMethod() { Type = PaymentType.PayPal, CardId = "" });
                                }
                            }
                        }

                        // Copies the first appointment's discount into its CouponId, its pricing
                        // details and mAppliedCouponId, so later quote reservations include it.
                        if (mAppointments.First().AppliedDiscount != null)
                        {
                            mAppointments.First().CouponId = mAppointments.First().AppliedDiscount.DiscountId;
                            mAppointments.First().PricingDetails.AppliedDiscount = mAppointments.First().AppliedDiscount;
                            mAppliedCouponId = mAppointments.First().AppliedDiscount.DiscountId;
                            mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
                            mPricingAdapter.MarkChangedDetail(Labels.common_pricing_discount);
                            mPricingAdapter.NotifyDataSetChanged();
                        }

                        // With a controller only the book buttons are toggled. Without one, a
                        // delinquency alert is shown at most once, and never for Paid or Redeemed
                        // appointments.
                        if (AWController != null)
                        {
                            ToggleBookButtons();
                        }
                        else if(mAppointments[0].IsDelinquent && !mNotifiedDelinquencyDone && mAppointments.First().Status != (int)AppointmentStatus.Paid && mAppointments.First().Status != (int)AppointmentStatus.Redeemed)
                        {
                            string message = string.Format(Messages.appt_paymentRequired_booked,
                                StringFormatHelper.Get12HrTime(mAppointments[0].TimeFrom),
                                mAppointments[0].ServiceName);
                            // Class appointments use the class wording, with the same time and
                            // service arguments.
                            if (mAppointments[0].IsClassAppointment)
                            {
                                message = string.Format(Messages.class_paymentRequired_booked,
                                StringFormatHelper.Get12HrTime(mAppointments[0].TimeFrom),
                                mAppointments[0].ServiceName);
                            }
                            mActivity.Alert(Labels.appt_status_paymentRequired, message, () =>
                            {
                            });
                            mNotifiedDelinquencyDone = true;
                        }
                        // Completing tcs lets the await below resume once the UI-thread block has
                        // run.
                        tcs.TrySetResult(true);
                    });
            }

            // Runs right away, without waiting for the payment selection queued on the UI thread.
            SetupServiceDetails();


            // A coupon preselected on the controller replaces mAppliedCouponId and is applied to
            // the first appointment before its quote is reserved.
            if ((AWController != null) && (AWController.mPreSelectedCouponId.HasValue))
            {
                mAppointments.First().CouponId = AWController.mPreSelectedCouponId.Value;
                mAppointments.First().PricingDetails.AppliedDiscount = new BIServiceDiscount() { DiscountId = AWController.mPreSelectedCouponId.Value };
                mAppliedCouponId = AWController.mPreSelectedCouponId.Value;
                // The lambda is async, so the UI thread awaits ReserveQuote without blocking, and
                // the adapter refresh follows when it completes.
                mActivity.RunOnUiThread(async () =>
                                {

                                    await AWController.ReserveQuote(mAppointments[0], false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId);

                                    mActivity.RunOnUiThread(() =>
                                    {
                                        mPricingAdapter.UpdateSource(mAppointments.Select(x => x.PricingDetails).ToList());
                                        mPricingAdapter.MarkChangedDetail(Labels.common_pricing_discount);
                                        // Both the discount row and the total row are marked as
                                        // changed.
                                        mPricingAdapter.MarkChangedDetail(Labels.common_pricing_total);
                                        mPricingAdapter.NotifyDataSetChanged();
                                    });
                                });
            }
            // Waits for the UI block above, so photo loading starts only after the payment
            // selection is done.
            if (tcs != null)
                await tcs.Task;

            // Photos are fetched only when there is no controller.
            if (AWController == null)
            {
                mActivity.RunOnUiThread(() =>
                                {
                                });

                var task = await new WebHandler().GetAppointmentPhotos(TelleLioApp.Auth, mAppointments.First().AppointmentId);

                // The photos are replaced only on a successful response. On null or failure the
                // existing SpecialRequestPhotos stay.
                if (task != null && task.Success)
                {
                    /* Bring the attachments fresh */
                    mAppointments[0].SpecialRequestPhotos = new List<byte[]>();
                    // Uses only the first appointment of the response and decodes each base64
                    // photo string into bytes.
                    foreach (string sPhoto in task.Appointments[0].Photos)
                    {
                        mAppointments[0].SpecialRequestPhotos.Add(Convert.FromBase64String(sPhoto));
                    }
                    mActivity.RunOnUiThread(() =>
                    {
                        // Service details are set up again on the UI thread so they show the new
                        // photos.
                        SetupServiceDetails();
                    });
                }
            }
        }
    }
}
