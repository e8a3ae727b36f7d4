/*
 * Shows one or more appointments in two modes: a booking flow when AWController is set, and a
 * read-only client view of a fetched appointment when it is null. RefreshPage rebuilds the pricing
 * adapter and then calls ConfigurePage, which hides every action area and turns back on only what
 * the appointment's status, company settings and controller state allow. GetPrereqData copies the
 * controller's request item into mAppointments[0] and sets mShouldRefreshOnResume, so the next
 * OnResume refreshes the page and downloads data once. RefreshAppointment fetches the appointment
 * on a pool thread, merges it into the first item on the UI thread and refreshes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.App;

using Newtonsoft.Json;
using BookItCore;
using TelleLio.AndroidNS.MainActivities;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;

using SharedCore.Classes;
using SharedCore.Enums;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.Models.Models;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.Models.Helpers;
using TelleLio.Models.Enums;

namespace TelleLio.AndroidNS.fragments
{
	// ------------------------------------------------
	//                   Class Setup
	// ------------------------------------------------
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate, WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        // ------------------------------------
        //	Events
        // ------------------------------------

        public override void OnResume() {
            base.OnResume();
            // The flag is cleared after one refresh so later resumes do not rebuild the page and
            // download data again; GetPrereqData and callers set it when new data needs showing.
            if (this.mShouldRefreshOnResume) {
                this.RefreshPage();
                this.DownloadNeededData();
                this.mShouldRefreshOnResume = false;
            }
        }

        public override void OnResumeFragment() {
            base.OnResumeFragment();
        }

		// ------------------------------------------------
		//   UI Customization
		// ------------------------------------------------

        /// <summary>
        /// Configure UI display based on status and other variables
        /// </summary>
        public void ConfigurePage()
        {
            // Read once; its BG* colors paint the status banner in each branch below.
            var theme = BookItApp.Theme;

            // Nothing here runs until the views exist, but mInitConfigureDone is still set at the
            // end. The body expects mAppointments to hold at least one item, because First()
            // throws InvalidOperationException on an empty list.
            if (this.mViewsInitialized)
            {
                //HIDE VIEWS
                this.mtvPageStatus.Visibility = ViewStates.Gone;
                // Everything is hidden first so each branch only switches on what applies; without
                // this reset, buttons from an earlier status would stay visible after a refresh.
                this.mllControlTabs.Visibility = ViewStates.Gone;
                this.mllOpenButtons.Visibility = ViewStates.Gone;
                this.mllClosedButtons.Visibility = ViewStates.Gone;
                this.mllApprovalButtons.Visibility = ViewStates.Gone;
                this.mChatFrame.Visibility = ViewStates.Gone;
                this.mllRatingContainer.Visibility = ViewStates.Gone;

                //load add on stack
                this.SetupServiceDetails();

                //determine which buttons/tabs show based on status
                if (this.AWController != null)
                {
                    // In the booking flow, a reschedule shows only the open-buttons bar with
                    // Reschedule as the primary action. The other branches only decide the
                    // add-service button: hidden for mobile appointments or once the count reaches
                    // MultiQuoteLimit. For example, a limit of 3 with 3 appointments hides it,
                    // while 2 keeps it.
                    if (this.AWController.mState == AWStates.RescheduleServiceAppointment)
                    {
                        this.mllOpenButtons.Visibility = ViewStates.Visible;
                        this.mBtnPay.Visibility = ViewStates.Gone;
                        this.mBtnCancel.Visibility = ViewStates.Gone;
                        this.mBtnReschedule.Visibility = ViewStates.Visible;
                        this.mBtnReschedule.IsPrimary = true;
                    }
                    else if (this.mAppointments.First().IsMobile)
                    {
                        this.mAddServiceBtn.Visibility = ViewStates.Gone;
                    }
                    else if (BookItApp.CurrentCompany.MultiQuoteLimit <= this.mAppointments.Count)
                    {
                        this.mAddServiceBtn.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        this.mAddServiceBtn.Visibility = ViewStates.Visible;
                    }
                    this.ToggleBookButtons();
                }
                else
                {
                    // Client view: the chat flags are gathered across the status branches below
                    // and applied once in the chat section after them.
                    bool shouldShowChatTab = false;
                    bool chatIsDisabled = false;
                    this.mBtnPay.Visibility = ViewStates.Visible;
                    this.mBtnCancel.Visibility = this.mAppointments.First().CanCancel ? ViewStates.Visible : ViewStates.Gone;
                    this.mBtnReschedule.Visibility = this.mAppointments.First().CanReschedule ? ViewStates.Visible : ViewStates.Gone;
                    // Pay visibility is settled in order. A hidden price or disabled payments
                    // hides it. Delinquency shows it. Otherwise it hides when paid, when the
                    // balance is zero or when the status is not AwaitingPayment. The balance comes
                    // from mPricingAdapter, which ReloadPricingTable must have built before this
                    // call.
                    if (this.mAppointments[0].PricingDetails.HidePrice || !BookItApp.CurrentCompany.IsPaymentEnabled)
                    {
                        this.mBtnPay.Visibility = ViewStates.Gone;
                    }
                    else if (this.mAppointments.First().IsDelinquent)
                    {
                        this.mBtnPay.Visibility = ViewStates.Visible;
                    }
                    else if (this.mAppointments.First().IsPaymentComplete || this.mPricingAdapter.GetTotalBalance() == 0M || this.mAppointments.First().Status != AppointmentStatus.AwaitingPayment)
                    {
                        this.mBtnPay.Visibility = ViewStates.Gone;
                    }
                    // Runs after the chain above and overrides it: with NoBalancePay, only
                    // delinquent appointments keep the Pay button.
                    if (!this.mAppointments.First().IsDelinquent && BookItApp.CurrentCompany.NoBalancePay)
                    {
                        this.mBtnPay.Visibility = ViewStates.Gone;
                    }

                    // Pending approval: the approval buttons take the place of the open buttons,
                    // chat is shown, and a warning banner asks the client to review the edits.
                    if (this.mAppointments.First().Status == AppointmentStatus.PendingApproval)
                    {
                        shouldShowChatTab = true;
                        this.mllOpenButtons.Visibility = ViewStates.Gone;
                        this.mllApprovalButtons.Visibility = ViewStates.Visible;

                        this.mtvPageStatus.Visibility = ViewStates.Visible;
                        this.mtvPageStatus.SetBackgroundColor(theme.BGWarning);
                        this.mtvPageStatus.Text = AppLocalization.Messages.appt_pleaseReviewEdited;

                        if (this.mAppointments.First().PreviousSettings != null && this.mAppointments.First().AppliedDiscount != null)
                        {
                            long wc = this.mAppointments.First().PreviousSettings.WhatChangedInt;
                            // Toasts only when the discount is the single recorded change, so the
                            // client learns a discount code was added even though nothing else
                            // changed.
                            if (AppointmentChangeHelper.IsChanged(wc, AppointmentChanges.Discount) && AppointmentChangeHelper.CountChanges(wc) == 1)
                            {//client didn't change anything, but admin might have added discount
                                this.mActivity.ToastMessage(string.Format(AppLocalization.Messages.appt_discountApplied, this.mAppointments.First().AppliedDiscount.DiscountCode), ToastMessageStatus.Info, ToastLength.Short);
                            }
                        }
                    }
                    else if (this.mAppointments.First().Status == AppointmentStatus.Pending || this.mAppointments.First().Status == AppointmentStatus.DelinquentPending)
                    {
                        // Among the two pending statuses, only DelinquentPending gets the chat
                        // tab.
                        shouldShowChatTab = this.mAppointments.First().Status == AppointmentStatus.DelinquentPending;
                        this.mllOpenButtons.Visibility = ViewStates.Visible;

                        this.mtvPageStatus.Visibility = ViewStates.Visible;
                        this.mtvPageStatus.SetBackgroundColor(theme.BGPending);
                        this.mtvPageStatus.Text = AppLocalization.Labels.appt_status_pendingApproval;
                    }
                    else
                    {
                        // Every remaining status shows chat; closed statuses keep it visible but
                        // disable sending.
                        shouldShowChatTab = true;
                        if (this.mAppointments.First().Status == AppointmentStatus.ClientCompleted || this.mAppointments.First().Status == AppointmentStatus.ClientCancelled)
                        {
                            chatIsDisabled = true;
                            this.mllClosedButtons.Visibility = ViewStates.Visible;
                            this.mBtnBookAgain.Visibility = ViewStates.Visible;
                            this.mBtnReviewAppt.Visibility = ViewStates.Visible;
                            // By default, Review is the primary action and Book Again secondary.
                            // If the appointment was already reviewed or was cancelled, Review is
                            // hidden and Book Again becomes primary.
                            this.mBtnBookAgain.IsPrimary = false;
                            this.mBtnReviewAppt.IsPrimary = true;

                            // Hides Book Again even when it would be the only or primary action,
                            // so a closed appointment can end up with an empty closed-buttons bar.
                            if (!BookItApp.CurrentCompany.AllowClientBooking)
                            {
                                this.mBtnBookAgain.Visibility = ViewStates.Gone;
                            }

                            if (this.mAppointments.First().IsReviewed || this.mAppointments.First().Status == AppointmentStatus.ClientCancelled)
                            {
                                this.mBtnReviewAppt.Visibility = ViewStates.Gone;
                                this.mBtnBookAgain.IsPrimary = true;
                                this.mBtnReviewAppt.IsPrimary = false;
                            }

                            if (this.mAppointments.First().Status == AppointmentStatus.ClientCompleted)
                            {
                                // The aftercare button appears only for completed appointments
                                // that carry a non-empty message.
                                this.mBtnAftercare.Visibility = string.IsNullOrEmpty(this.mAppointments.First().AftercareMessage) ? ViewStates.Gone : ViewStates.Visible;
                                this.mtvPageStatus.Visibility = ViewStates.Visible;
                                this.mtvPageStatus.SetBackgroundColor(theme.BGSuccess);
                                this.mtvPageStatus.Text = AppLocalization.Labels.appt_status_completed;


                                // Stars fill up to the rating. For example, a rating of 3 fills
                                // stars 1–3 and dims stars 4–5. The comment label is hidden first
                                // and shown only when there is non-blank text.
                                if (this.mAppointments.First().ReviewId > 0 && this.mAppointments.First().IsReviewed)
                                {
                                    this.mtvRatingComment.Visibility = ViewStates.Gone;

                                    this.ColorInStar(this.mivStar1, this.mAppointments.First().ReviewRating >= 1);
                                    this.ColorInStar(this.mivStar2, this.mAppointments.First().ReviewRating >= 2);
                                    this.ColorInStar(this.mivStar3, this.mAppointments.First().ReviewRating >= 3);
                                    this.ColorInStar(this.mivStar4, this.mAppointments.First().ReviewRating >= 4);
                                    this.ColorInStar(this.mivStar5, this.mAppointments.First().ReviewRating == 5);

                                    if (!String.IsNullOrWhiteSpace(this.mAppointments.First().ReviewComments))
                                    {
                                        this.mtvRatingComment.Visibility = ViewStates.Visible;
                                        // The review comment is shown wrapped in literal double
                                        // quotes.
                                        this.mtvRatingComment.Text = "\"" + this.mAppointments.First().ReviewComments + "\"";
                                        this.mtvRatingComment.Type = LabelType.SubtitleText;
                                    }
                                    this.mllRatingContainer.Visibility = ViewStates.Visible;
                                }
                            }
                            else if (this.mAppointments.First().Status == AppointmentStatus.ClientCancelled)
                            {
                                this.mtvPageStatus.Visibility = ViewStates.Visible;
                                this.mtvPageStatus.SetBackgroundColor(theme.BGError);
                                this.mtvPageStatus.Text = AppLocalization.Labels.appt_status_cancelled;
                            }
                        }
                        else
                        {
                            // Other open statuses show the open buttons. Any recorded change
                            // toasts that details were edited, and a discount-only change adds a
                            // second toast naming the code.
                            this.mllOpenButtons.Visibility = ViewStates.Visible;
                            if (this.mAppointments.First().PreviousSettings != null && this.mAppointments.First().PreviousSettings.WhatChangedInt > 0)
                            {
                                this.mActivity.ToastMessage(AppLocalization.Messages.appt_apptDetailsEdited, ToastMessageStatus.Info, ToastLength.Short);

                                if (this.mAppointments.First().AppliedDiscount != null)
                                {
                                    long wc = this.mAppointments.First().PreviousSettings.WhatChangedInt;
                                    if (AppointmentChangeHelper.IsChanged(wc, AppointmentChanges.Discount) && AppointmentChangeHelper.CountChanges(wc) == 1)
                                    {
                                        this.mActivity.ToastMessage(string.Format(AppLocalization.Messages.appt_discountApplied, this.mAppointments.First().AppliedDiscount.DiscountCode), ToastMessageStatus.Info, ToastLength.Short);
                                    }
                                }
                            }
                        }
                    }

                    // The chat tab needs company in-app chat, the status flag from above and a
                    // service appointment. Send is disabled for closed statuses, and the tab icon
                    // carries the unread count.
                    if (BookItApp.CurrentCompany.HasInAppChat && shouldShowChatTab && this.mAppointments.First().IsServiceAppointment)
                    {
                        this.mllControlTabs.Visibility = ViewStates.Visible;
                        this.SetupChatWindow();
                        if (this.mChatFragment != null)
                        {
                            this.mChatFragment.SetDisableSend(chatIsDisabled);
                        }

                        this.SetChatTabIconView(this.mActivity, this.mAppointments.First().UnreadChatCount);

                        // Jumping to chat selects tab index 1 only once the chat frame has a child
                        // view, so mChatFragment.View is available for the invalidate calls.
                        if (this.mOpenOnChatWindow)
                        {
                            this.SetupChatWindow();
                            if (this.mChatFrame.ChildCount > 0)
                            {
                                this.mtlControlTabs.GetTabAt(1).Select();
                                this.SetupChatWindow();
                                this.SelectChatTab();
                                this.mChatFrame.Invalidate();
                                this.mChatFragment.View.Invalidate();
                            }
                        }
                    }

                    // Comes after the status branches so that, for a delinquent appointment that
                    // is not completed or cancelled, the payment-required banner replaces whatever
                    // status text was set earlier.
                    if (this.mAppointments.First().IsDelinquent && (this.mAppointments.First().Status != AppointmentStatus.ClientCompleted && this.mAppointments.First().Status != AppointmentStatus.ClientCancelled))
                    {
                        this.mtvPageStatus.Visibility = ViewStates.Visible;
                        this.mtvPageStatus.SetBackgroundColor(theme.BGError);
                        this.mtvPageStatus.Text = AppLocalization.Messages.appt_client_error_paymentRequired;
                    }
                }

                //Cancellation Policy
                var aptsWithCancellationPolicy = this.mAppointments.Where(x => x.CancellationOptions != null).ToList();
                // The cancellation-policy section applies in both modes and resets its own views
                // to hidden, since the reset at the top does not cover them.
                this.mllAgreeToPolicy.Visibility = ViewStates.Gone;
                this.mllPaymentWarning.Visibility = ViewStates.Gone;
                if (aptsWithCancellationPolicy.Count > 0)
                {
                    if (aptsWithCancellationPolicy.Any(x => x.CancellationOptions.CancellationToBeAgreed))
                    {
                        this.mllAgreeToPolicy.Visibility = ViewStates.Visible;
                        // In the client view the agreement checkbox is shown but disabled, so it
                        // is display-only.
                        if (this.AWController == null)//hide agree option if viewed from client portal
                        {
                            this.mCBAgreeToPolicy.Enabled = false;
                            this.mllPaymentWarning.Visibility = ViewStates.Gone;
                        }
                        else
                        {//do not hide warning here, the payment call back will hide when payment method is valid
                            if (BookItApp.CurrentCompany.IsCardPaymentEnabled)
                            {
                                // In the booking flow with card payments on, the warning shows
                                // when a policy requires acceptance with a charge above zero. It
                                // is hidden again once a payment method is already selected.
                                if (aptsWithCancellationPolicy.Any(x => x.CancellationOptions.CancellationAcceptanceRequired && x.CancellationOptions.CancellationCharge > 0))
                                {
                                    this.mllPaymentWarning.Visibility = ViewStates.Visible;
                                    if (this.mPaymentSelected != null)
                                    {
                                        this.mllPaymentWarning.Visibility = ViewStates.Gone;
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs last so it overrides every earlier button choice: externally bookable
                // appointments lose all action bars and get an info banner instead.
                if (this.mAppointments.Count > 0 && this.mAppointments.First().ExternalBookableOnly)
                {
                    this.mllOpenButtons.Visibility = ViewStates.Gone;
                    this.mllClosedButtons.Visibility = ViewStates.Gone;
                    this.mllApprovalButtons.Visibility = ViewStates.Gone;
                    
                    this.mtvPageStatus.Visibility = ViewStates.Visible;
                    this.mtvPageStatus.SetBackgroundColor(theme.BGInfo);
                    this.mtvPageStatus.Text = AppLocalization.Messages.appt_callToCancelOrReschedule;
                }
            }

            // Set even when the views were not ready and nothing was configured.
            this.mInitConfigureDone = true;
        }

        public void OpenChatTab()
        {
            // Tab index 1 is the chat tab, the same index ConfigurePage selects.
            this.mtlControlTabs.GetTabAt(1).Select();
        }

        public override async Task GetPrereqData()
        {
            // Seeds the page from the booking controller's request item on the UI thread. A
            // package being redeemed is copied onto the item, and its ids are remembered in
            // mAppliedPackageId and mAppliedPurchasedPackageId. The item then becomes the first
            // appointment, added or replaced.
            this.mActivity.RunOnUiThread(() =>
            {
                APPAppointmentItem data = this.AWController.mRequestItem;
                if (this.AWController.mRedeemFromPackage != null)
                {
                    data.PackageId = this.AWController.mRedeemFromPackage.PackageId;
                    data.PackagePurchaseId = this.AWController.mRedeemFromPackage.PackagePurchaseId;
                    data.RedeemablePackage = this.AWController.mRedeemFromPackage;
                    this.mAppliedPackageId = this.AWController.mRedeemFromPackage.PackageId;
                    this.mAppliedPurchasedPackageId = this.AWController.mRedeemFromPackage.PackagePurchaseId;
                }
                if (this.mAppointments.Count == 0)
                {
                    this.mAppointments.Add(data);
                }
                else
                {
                    this.mAppointments[0] = data;
                }

                this.mShouldRefreshOnResume = true;
            });
            // The flag is also set right after posting, so it is already true when the method
            // returns, whenever the posted action runs.
            this.mShouldRefreshOnResume = true;
        }

        private void ColorInStar(ImageView imageView, bool pShouldFillIn)
        {
            // Mutate keeps the color filter on this star's drawable instead of the state it shares
            // with other users of the same resource. Filled stars get the primary color at full
            // opacity; empty ones get BGPending at 0.2 alpha.
            var drawable = imageView.Drawable.Mutate();
            if (pShouldFillIn)
            {
                drawable.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn));
                imageView.Alpha = 1f;
            }
            else
            {
                imageView.Alpha = 0.2f;
                drawable.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.BGPending, PorterDuff.Mode.SrcIn));
            }
            imageView.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Shows an alert that prompts the user about the appointment being updated externally.
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        public void PromptRefreshAppointment(string subject, string body)
        {
            // No alert is shown on a finishing activity. Ignore does nothing, while Refresh
            // reloads through RefreshAppointment.
            if (!this.mActivity.IsFinishing)
            {
                this.mActivity.Alert(subject, body, AppLocalization.Labels.common_ignore, AppLocalization.Labels.common_refreshPage, () => { }, () => { this.RefreshAppointment(); });
            }
        }

        public void RefreshAppointment()
        {
            this.ShowLoading();
            // The request runs off the UI thread and all view work returns to it. A null result
            // means a connection error, and a failed or empty result toasts the server message. On
            // success the first returned appointment is merged into the existing first item, its
            // quote is applied and the page is rebuilt.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                BIAppointmentReturn ret = await handler.GetAppointment(BookItApp.Auth, this.mAppointments.First().AppointmentId);

                this.mActivity.RunOnUiThread(() =>
                {
                    this.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success && ret.Appointments.Count > 0)
                        {
                            this.mAppointments[0] = CopyFromReturn(this.mAppointments[0], ret.Appointments[0]);
                            this.mAppointments[0].ApplyQuoteItem(ret.AppointmentQuote);
                            this.RefreshPage();
                        }
                        else
                        {
                            this.mActivity.ToastMessage(ret.Message, ToastMessageStatus.Error, ToastLength.Short);
                        }
                    }
                    else
                    {
                        this.mActivity.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error, ToastLength.Short);
                    }
                });
            });
        }

        public void RefreshPage()
        {
            // The pricing table is rebuilt before ConfigurePage because the Pay-button logic reads
            // the new adapter's total balance.
            if (this.mViewsInitialized)
            {
                this.ReloadPricingTable();
                this.ConfigurePage();
            }
        }

        public void ReloadPricingTable()
        {
            // One pricing row per appointment, in list order. The adapter gets a new instance each
            // time with the current payment-required flag, the first appointment's status and the
            // selected payment.
            List<APPPricingDetails> pricingList = this.mAppointments.Select(x => x.PricingDetails).ToList();
            this.mPricingAdapter = new PricingAdapter(this.mActivity, pricingList, this.IsPaymentMethodRequired(), this.mAppointments.First().Status, this.mPaymentSelected, this);
            this.mListView.Adapter = this.mPricingAdapter;
            this.mPricingAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// True only when some appointment requires a card and no payment method is selected, and
        /// either a cancellation charge above zero applies, or a pricing override applies while
        /// some total is above zero. For example, card required, no selection, no charge, override
        /// true and all totals 0M returns false.
        /// </summary>
        private bool IsPaymentMethodRequired()
        {
            bool required = false;

            if (this.mAppointments != null && this.mAppointments.Count > 0)
            {
                if (this.mAppointments.Any(x => x.IsCreditCardRequired) && this.mPaymentSelected == null)
                {
                    if (this.mAppointments.Any(x => x.CancellationOptions != null && x.CancellationOptions.CancellationCharge > 0))
                    {
                        //CC is required when policy is set to have charges
                        required = true;
                    }
                    else if (this.mAppointments.Any(x => x.IsPaymentRequiredOverride(x.PricingDetails.Price, x.PricingDetails.Deposit)))
                    {
                        if (this.mAppointments.Any(x => x.PricingDetails.Total > 0M))
                        {
                            //someone tried to apply pricing and override the deposit amount to something other than 0
                            required = true;
                        }
                    }
                }
            }

            return required;
        }

        public void SetupServiceDetails()
        {
            //load the stack of add on services
            if (this.AWController != null)
            {//load up appointment data, chosen during booking
                // Booking flow: builds one detail view per appointment into mllServiceStack, in
                // list order. Each view is paired with its add-ons, and forms are loaded from the
                // first appointment.
                int i = 0;
                if (this.mllServiceStack.ChildCount > 0)
                {
                    this.mllServiceStack.RemoveAllViews();
                }

                // Recreated on each call so the list matches exactly the views just added.
                this.mServiceDetailViews = new List<ServiceDetailView>();
                foreach (var app in this.mAppointments)
                {
                    int? stackIndex = null;
                    // Stack indexes are used only for multi-service bookings. For example, two
                    // appointments get 0 and 1, while a single one gets null.
                    if (this.mAppointments.Count > 1)
                    {//multi service appointment, enabled stacking
                        stackIndex = i;
                    }

                    ViewGroup viewHolder = (ViewGroup)LayoutInflater.From(this.mActivity).Inflate(Resource.Layout.i_view_service_detail, null);
                    var serviceHolder = new ServiceDetailView(this.mActivity, viewHolder, app, this, stackIndex);
                    serviceHolder.mRedeemablesDelegate = this;

                    // serviceHolder is declared inside the loop, so each handler removes its own
                    // entry, reading StackIndex when the click happens.
                    serviceHolder.btnRemoveDetail.Click += (s, e) => {
                        this.RemoveServiceFromAppointment(serviceHolder.StackIndex);
                    };

                    // The Tag links the inflated view back to its ServiceDetailView.
                    viewHolder.Tag = serviceHolder;
                    this.mllServiceStack.AddView(viewHolder);
                    this.mServiceDetailViews.Add(serviceHolder);

                    // Index i advances with the loop, so this is the same appointment as app.
                    this.SetAddOnsStack(this.mAppointments[i]);
                    i++;
                }
                this.SetFormsList(this.mAppointments[0]);
                // Returns early so the add-on and form calls at the end run only for the client
                // view and are not repeated here.
                return;
            }
            else
            {//load up fetched data, single appointment
                // Client view: a single detail view for the fetched appointment goes into
                // mllServiceDetail with no stack index.
                if (this.mllServiceDetail.ChildCount > 0)
                {
                    this.mllServiceDetail.RemoveAllViews();
                }

                this.mServiceDetailViews = new List<ServiceDetailView>();
                ViewGroup viewHolder = (ViewGroup)LayoutInflater.From(this.mActivity).Inflate(Resource.Layout.i_view_service_detail, null);
                var serviceHolder = new ServiceDetailView(this.mActivity, viewHolder, this.mAppointments[0], this, null);
                serviceHolder.mRedeemablesDelegate = this;

                serviceHolder.btnRemoveDetail.Click += (s, e) => {
                    this.RemoveServiceFromAppointment(serviceHolder.StackIndex);
                };

                viewHolder.Tag = serviceHolder;
                this.mllServiceDetail.AddView(viewHolder);
                this.mServiceDetailViews.Add(serviceHolder);
            }

            this.SetAddOnsStack(this.mAppointments[0]);
            this.SetFormsList(this.mAppointments[0]);
        }
    }
}
