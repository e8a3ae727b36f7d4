/*
 * Serves two pages from one partial fragment. Built with a WizardActivity, which sets
 * AWController, it reviews and books the quoted services; built from a list of appointments, it
 * shows booked ones and acts on them. OnViewCreated binds every view and wires its buttons, and
 * when mAppointments is not empty it draws the page and loads payment methods and packages on a
 * worker thread. Each server action follows one path: a LoadingButton shows progress, a WebHandler
 * call runs on the thread pool, and the result is posted back with RunOnUiThread to update
 * mAppointments through CopyFromReturn and redraw with RefreshPage. Most handlers check
 * AWController to choose between the wizard path and the booked path, and they act on
 * mAppointments[0].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The fields, constructors and views of the appointment page: the wizard's review and pay
    /// page (with AWController) and the detail of a booked appointment (without).
    /// </summary>
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate,
        WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        /// <summary>
        /// Set by the wizard constructor and again in OnCreate. Every dialog, toast and
        /// RunOnUiThread call goes through it, so it is null before OnCreate.
        /// </summary>
        public FragmentActivity mActivity;

        /// <summary>
        /// The first item leads the page and is the one that cancel, reschedule, approve, rate and
        /// chat use. Worker threads in PayForAppointment replace items by index, and
        /// AddAppointmentToQuote appends to it on the UI thread.
        /// </summary>
        public List<APPAppointmentItem> mAppointments = new List<APPAppointmentItem>();
        /// <summary>
        /// Filled just before a PayPal checkout starts, by PromptPayment, TryCancel and
        /// PromptForDelinquentAppointment, with the appointments that checkout pays for.
        /// </summary>
        List<APPAppointmentItem> mAppointmentsPendingPaypalPayments = new List<APPAppointmentItem>();
        /// <summary>
        /// The reselect-delegate members below dereference it without a null check, so it must be
        /// set before they are read.
        /// </summary>
        APPAppointmentItem mAppointmentReselectDateTimeTarget;

        public long? mAppliedCouponId;
        public long? mAppliedPackageId;
        public long? mAppliedPurchasedPackageId;

        /// <summary>
        /// Null means no method has been chosen yet. In that case PromptPayment opens the card
        /// chooser instead of paying.
        /// </summary>
        APPPaymentMethod mPaymentSelected;
        List<APPPaymentMethod> mUserPaymentMethods = new List<APPPaymentMethod>();
        List<APPUserPackages> mCurrentUserPackages = new List<APPUserPackages>();
        decimal mPaymentToBePaid;

        double mCurrentUploadProgress;
        double mCompletedUploadProgress;
        long mTotalBytesToStream;

        /// <summary>
        /// Becomes true only at the end of OnViewCreated. UpdateBookButtons does nothing before
        /// that, because the buttons are not bound yet.
        /// </summary>
        bool mViewsInitialized;
        bool mNotifiedDelinquencyDone;
        bool mShouldRefreshOnResume;
        public bool mInitConfigureDone;
        public bool mOpenOnChatWindow;
        bool mPageHasForm;

        PricingAdapter mPricingAdapter;
        List<ServiceDetailView> mServiceDetailViews = new List<ServiceDetailView>();
        ListView mListView;
        WrappableListView mFormsListView;
        FormsAdapter mFormsAdapter;
        ProgressBar pbFormsLoader;
        RelativeLayout mllFormsContainer;

        LinearLayout mllServiceStack, mllServiceDetail, mllPaymentWarning, mllControlTabs, mllOpenButtons,
            mllClosedButtons, mllApprovalButtons, mllRatingContainer, mllAgreeToPolicy;
        ThemeTextView mtvPageStatus, mtvRatingComment;
        TabLayout mtlControlTabs;
        FrameLayout mChatFrame;
        ChatFragment mChatFragment;
        ImageView mivStar1, mivStar2, mivStar3, mivStar4, mivStar5;
        ImageButton mIbConfirmIcon;
        LoadingButton mBtnCancel, mBtnPay, mBtnReschedule, mBtnBookAgain, mBtnReviewAppt, mBtnAftercare, mAddServiceBtn, mBookBtn, mBookAndPayBtn;
        View mbBookAppointment;
        CheckBox mCBAgreeToPolicy, mCbIAgree;

        /// <summary>
        /// The single loading dialog shared by ShowLoading and HideLoading. ShowProgressDialog's
        /// dialogs are separate and are not tracked here.
        /// </summary>
        ProgressDialog mProgressDialog;

        public override string Identifier => "AWReview";

        /// <summary>
        /// The original start is the appointment's date at midnight plus TimeFrom. For example, a
        /// date of the 3rd with TimeFrom 14:30 gives the 3rd at 14:30.
        /// </summary>
        DateTime IAppointmentReselectDateTimeDelegate.OriginalStartDate => mAppointmentReselectDateTimeTarget.AppointmentDate.Date.Add(mAppointmentReselectDateTimeTarget.TimeFrom);
        APPAppointmentItem IAppointmentReselectDateTimeDelegate.ReselectRequestItem => mAppointmentReselectDateTimeTarget;
        /// <summary>
        /// The can-book check is never bypassed for reselecting from this page.
        /// </summary>
        bool IAppointmentReselectDateTimeDelegate.ShouldBypassCanBook => false;

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor. Built this way,
        /// mAppointments is empty, so OnViewCreated draws nothing and downloads nothing.
        /// </summary>
        public AppointmentDetailFragment() { }

        /// <summary>
        /// A non-null AWController puts the page in review-and-book mode: the book buttons are
        /// shown, and Pay and Reschedule take their wizard branches.
        /// </summary>
        public AppointmentDetailFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            mActivity = pInstanceActivity;
            WizardTitle = AppLocalization.Labels.appt_wizard_bookAppointment;
        }

        /// <summary>The detail of booked appointments (the first one leads the page).</summary>
        public AppointmentDetailFragment(List<APPAppointmentItem> pAppointments)
        {
            // The list is stored by reference, so later changes made here are seen by whoever
            // passed it in.
            mAppointments = pAppointments;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Covers the list constructor, which never sets mActivity.
            mActivity = Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            return inflater.Inflate(Resource.Layout.fragment_appointment_detail, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mtvPageStatus = view.FindViewById<ThemeTextView>(Resource.Id.tvPageStatus);
            mtvPageStatus.Type = LabelType.SubtitleText;
            mllControlTabs = view.FindViewById<LinearLayout>(Resource.Id.llControlTabs);
            mtlControlTabs = view.FindViewById<TabLayout>(Resource.Id.tlControlTabs);
            mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.common_details));
            mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.common_chat));
            // This handler runs only on a later tab change, and by then mChatFrame, which is bound
            // just below, is assigned.
            mtlControlTabs.TabSelected += (s, e) =>
            {
                // Tab 0 shows the details, tab 1 the chat.
                bool chat = e.Tab.Position == 1;
                mChatFrame.Visibility = chat ? ViewStates.Visible : ViewStates.Gone;
                view.FindViewById<View>(Resource.Id.svDetails).Visibility = chat ? ViewStates.Gone : ViewStates.Visible;
            };
            mChatFrame = view.FindViewById<FrameLayout>(Resource.Id.flChatFrame);

            mllServiceDetail = view.FindViewById<LinearLayout>(Resource.Id.llServiceDetail);
            mllServiceStack = view.FindViewById<LinearLayout>(Resource.Id.llServiceStack);
            pbFormsLoader = view.FindViewById<ProgressBar>(Resource.Id.pbFormsLoader);
            pbFormsLoader.Visibility = ViewStates.Gone;
            mllFormsContainer = view.FindViewById<RelativeLayout>(Resource.Id.llFormsContainer);

            mllRatingContainer = view.FindViewById<LinearLayout>(Resource.Id.llRatingContainer);
            mivStar1 = view.FindViewById<ImageView>(Resource.Id.ivStar1);
            mivStar2 = view.FindViewById<ImageView>(Resource.Id.ivStar2);
            mivStar3 = view.FindViewById<ImageView>(Resource.Id.ivStar3);
            mivStar4 = view.FindViewById<ImageView>(Resource.Id.ivStar4);
            mivStar5 = view.FindViewById<ImageView>(Resource.Id.ivStar5);
            mtvRatingComment = view.FindViewById<ThemeTextView>(Resource.Id.tvRatingComment);

            mListView = view.FindViewById<ListView>(Resource.Id.lvAppointmentPricing);
            mListView.ItemClick += (s, e) =>
            {
                // The payment row of the pricing list is recognised by its item id, not its
                // position. Tapping any other row does nothing.
                if (e.Id == PricingAdapter.mPaymentCellIdentifier)
                {
                    ChoosePaymentCard();
                }
            };

            mllPaymentWarning = view.FindViewById<LinearLayout>(Resource.Id.llPaymentWarning);
            view.FindViewById<ThemeTextView>(Resource.Id.tvPaymentWarning).Text = AppLocalization.Messages.common_paymentRequired_prompt;
            mllAgreeToPolicy = view.FindViewById<LinearLayout>(Resource.Id.llAgreeToPolicy);
            mCBAgreeToPolicy = view.FindViewById<CheckBox>(Resource.Id.cbAgreeToPolicy);
            // Ticking or unticking the policy box re-evaluates whether booking is allowed.
            mCBAgreeToPolicy.CheckedChange += (s, e) => CheckEnableBookButton();
            var tvPolicy = view.FindViewById<ThemeTextView>(Resource.Id.tvViewCancellationPolicy);
            tvPolicy.Text = AppLocalization.Labels.appt_cancellationPolicy_title;
            tvPolicy.Click += ViewCancellationPolicy;
            mbBookAppointment = view.FindViewById<View>(Resource.Id.llFormAgree);
            mCbIAgree = view.FindViewById<CheckBox>(Resource.Id.cbIAgree);
            mIbConfirmIcon = view.FindViewById<ImageButton>(Resource.Id.ibConfirmIcon);

            var llBookButtons = view.FindViewById<LinearLayout>(Resource.Id.llBookButtons);
            // The book, book-and-pay and add-service buttons exist only in the wizard.
            llBookButtons.Visibility = AWController != null ? ViewStates.Visible : ViewStates.Gone;
            mAddServiceBtn = view.FindViewById<LoadingButton>(Resource.Id.btnAddService);
            mAddServiceBtn.Text = AppLocalization.Labels.appt_addService;
            mAddServiceBtn.IsTextLink = true;
            mAddServiceBtn.Click += AddServiceInit;
            mBookBtn = view.FindViewById<LoadingButton>(Resource.Id.btnBook);
            mBookBtn.Text = AppLocalization.Labels.appt_book;
            mBookBtn.Click += (s, e) => BookAppointment(false);
            mBookAndPayBtn = view.FindViewById<LoadingButton>(Resource.Id.btnBookAndPay);
            mBookAndPayBtn.Text = AppLocalization.Labels.appt_bookAndpay;
            mBookAndPayBtn.Click += BookAndPay;

            mllOpenButtons = view.FindViewById<LinearLayout>(Resource.Id.llOpenButtons);
            mBtnPay = view.FindViewById<LoadingButton>(Resource.Id.btnPay);
            mBtnPay.Text = AppLocalization.Labels.common_pay;
            mBtnPay.IsPrimary = true;
            mBtnPay.Click += (s, e) => PromptPayment();
            mBtnReschedule = view.FindViewById<LoadingButton>(Resource.Id.btnReschedule);
            mBtnReschedule.Text = AppLocalization.Labels.common_reschedule;
            mBtnReschedule.Click += Reschedule;
            mBtnCancel = view.FindViewById<LoadingButton>(Resource.Id.btnCancel);
            mBtnCancel.Text = AppLocalization.Labels.common_cancelBtn;
            mBtnCancel.Click += TryCancel;

            mllApprovalButtons = view.FindViewById<LinearLayout>(Resource.Id.llApprovalButtons);
            var btnApprove = view.FindViewById<LoadingButton>(Resource.Id.btnApprove);
            btnApprove.Text = AppLocalization.Labels.appt_accept;
            btnApprove.IsPrimary = true;
            btnApprove.Click += (s, e) => AnswerChanges(btnApprove, true);
            var btnReject = view.FindViewById<LoadingButton>(Resource.Id.btnReject);
            btnReject.Text = AppLocalization.Labels.appt_reject;
            btnReject.Click += (s, e) => AnswerChanges(btnReject, false);

            mllClosedButtons = view.FindViewById<LinearLayout>(Resource.Id.llClosedButtons);
            mBtnBookAgain = view.FindViewById<LoadingButton>(Resource.Id.btnBookAgain);
            mBtnBookAgain.Text = AppLocalization.Labels.appt_bookAgain;
            mBtnBookAgain.Click += BookAgain;
            mBtnReviewAppt = view.FindViewById<LoadingButton>(Resource.Id.btnReviewAppt);
            mBtnReviewAppt.Text = AppLocalization.Labels.appt_rateAppointment;
            mBtnReviewAppt.Click += (s, e) =>
            {
                // Rating uses the first appointment's id, its staff member's first name, its start
                // (date plus TimeFrom), its payment id and its total.
                var appt = mAppointments.First();
                RateAppointmentActivity.OpenActivity(mActivity, appt.AppointmentId, "", appt.Staff?.FirstName, appt.AppointmentDate.Date.Add(appt.TimeFrom), appt.PaymentId, appt.PricingDetails.Total);
            };
            // The aftercare of a completed appointment (shown by UpdateUI when there is one).
            mBtnAftercare = view.FindViewById<LoadingButton>(Resource.Id.btnAftercare);
            mBtnAftercare.Text = AppLocalization.Labels.appt_aftercare;
            mBtnAftercare.Visibility = ViewStates.Gone;
            // The aftercare title and message both come from the first appointment.
            mBtnAftercare.Click += (s, e) => AftercareActivity.OpenActivity(mActivity, mAppointments.First().AftercareTitle, mAppointments.First().AftercareMessage);

            mViewsInitialized = true;

            // With no appointments, nothing is drawn or downloaded here.
            if (mAppointments.Count > 0)
            {
                // The page is drawn at once with what is known. The loading dialog then covers the
                // download, which redraws the page before HideLoading is posted, because both are
                // queued to the UI thread in that order.
                RefreshPage();
                ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    await DownloadNeededData();
                    mActivity.RunOnUiThread(HideLoading);
                });
                // A booked appointment whose state the add-ons change cleared is loaded again.
                if (mAppointments[0].AppointmentId > 0 && mAppointments[0].ServiceId == 0)
                {
                    RefreshAppointment();
                }
            }
        }

        /// <summary>The book buttons follow the forms, policy and payment state (see ToggleBookButtons).</summary>
        public void UpdateBookButtons()
        {
            if (mViewsInitialized)
            {
                ToggleBookButtons();
            }
        }

        public void ShowLoading()
        {
            // Dismisses any open dialog first, so repeated calls never leave an earlier dialog on
            // screen.
            HideLoading();
            mProgressDialog = StaticHelper.GetLoadingDialog(mActivity);
        }

        public void HideLoading()
        {
            if (mProgressDialog != null)
            {
                mProgressDialog.Dismiss();
                // Cleared after dismissal, so a second HideLoading does nothing.
                mProgressDialog = null;
            }
        }

        /// <summary>
        /// Unlike ShowLoading, this dialog belongs to the caller, who must dismiss it.
        /// SetCancelable(false) keeps the back button from closing it.
        /// </summary>
        public ProgressDialog ShowProgressDialog(string pMessage)
        {
            var dialog = new ProgressDialog(mActivity);
            dialog.SetMessage(pMessage);
            dialog.SetCancelable(false);
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Loads what the page needs besides the appointments: the user's payment methods (and the
        /// one to preselect) and the user's packages, then redraws the page.
        /// </summary>
        public async Task DownloadNeededData()
        {
            // Finishes before the packages are requested, so the two downloads never overlap.
            await PrepareAppointmentData();

            var packages = await DataHelper.GetMyPackages(BookItApp.Auth);
            // A null reply leaves the packages already held unchanged.
            if (packages != null)
            {
                mCurrentUserPackages = packages;
            }

            // This runs on the worker thread, so the redraw must be posted to the UI thread.
            mActivity.RunOnUiThread(RefreshPage);
        }

        /// <summary>A deposit is paid when one is required and it is less than the full price.</summary>
        public bool IsDepositBeingPaid(APPAppointmentItem pAppt)
        {
            // For example, a deposit of 20 on a total of 80 is a deposit payment. A deposit of 0,
            // or of 80 on a total of 80, is not, and the full total is paid instead.
            return pAppt.IsDepositRequired && pAppt.PricingDetails.Deposit > 0 && pAppt.PricingDetails.Deposit < pAppt.PricingDetails.Total;
        }

        /// <summary>What booking this appointment charges now: its deposit when a deposit is paid, else its total.</summary>
        public decimal PaymentToBePaidByApptForBooking(APPAppointmentItem pAppt)
        {
            // With a deposit of 20 on a total of 80 this returns 20. When no deposit is required
            // it returns 80.
            return IsDepositBeingPaid(pAppt) ? pAppt.PricingDetails.Deposit : pAppt.PricingDetails.Total;
        }

        /// <summary>After a coupon or package change: new totals, amount to pay and buttons.</summary>
        public void RefreshDiscountPayLayout(Android.App.Activity pActivity, BIServiceDiscount pDiscount, LoadingButton pButton)
        {
            // pButton may be null when no button started the change.
            pButton?.HideLoading();
            ReloadPricingTable();
            // Each service view re-reads the coupon and package now applied, so its prices match
            // the reloaded table.
            foreach (var view in mServiceDetailViews)
            {
                view.ReEvaluateAppliedValues();
            }
            // Outside the wizard there are no book buttons to toggle.
            if (AWController != null)
            {
                ToggleBookButtons();
            }
        }

        /// <summary>
        /// Adds a service chosen in the add-service wizard: it is reserved on the current quote
        /// and joins the appointments of the page.
        /// </summary>
        public async void AddAppointmentToQuote(APPAppointmentItem pItem)
        {
            // The appointment joins the page only when the reservation on the quote succeeds. On
            // failure only the wizard's loading indicator is hidden.
            var reserved = await AWController.ReserveQuote(pItem, true, null, null, null, () => { });
            mActivity.RunOnUiThread(() =>
            {
                AWController.HideLoading();
                if (reserved)
                {
                    mAppointments.Add(pItem);
                    RefreshPage();
                }
            });
        }

        /// <summary>
        /// Pays what is owed. In the wizard that is booking with payment; for a booked
        /// appointment its balance is paid with the chosen method (PayPal goes through checkout
        /// first and comes back through PayForAppointment).
        /// </summary>
        public void PromptPayment()
        {
            // With no method chosen, this call pays nothing and opens the card chooser instead.
            if (mPaymentSelected == null)
            {
                ChoosePaymentCard();
                return;
            }
            // In the wizard, paying means booking with payment, which covers every quoted
            // appointment.
            if (AWController != null)
            {
                BookAndPay(null, EventArgs.Empty);
                return;
            }

            // The prompt shows the balance computed by the pricing table, not the sum of
            // PaymentToBePaidByApptForBooking.
            var balance = mPricingAdapter.GetTotalBalance();
            mActivity.Alert(AppLocalization.Labels.common_pay,
                string.Format(AppLocalization.Messages.appt_book_paymentPrompt, StringFormatHelper.GetCurrency(balance)),
                AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, null, () =>
                {
                    if (mPaymentSelected.Type == PaymentType.PayPal)
                    {
                        // ToList takes a snapshot, so later changes to mAppointments do not change
                        // what the checkout pays for.
                        mAppointmentsPendingPaypalPayments = mAppointments.ToList();
                        PayByPayPal();
                    }
                    else
                    {
                        // Empty PayPal ids make PayForAppointment charge the chosen card.
                        PayForAppointment(mAppointments, "", "");
                    }
                });
        }

        /// <summary>
        /// Pays for appointments: in the wizard by booking them with payment, otherwise each
        /// booked appointment's balance is charged (a PayPal payment when ids are given).
        /// </summary>
        public void PayForAppointment(List<APPAppointmentItem> pItems, string pPaypalPaymentId, string pPaypalPayerId)
        {
            // The wizard ignores pItems here, because booking with payment covers the whole quote.
            if (AWController != null)
            {
                BookAppointment(true, pPaypalPaymentId, pPaypalPayerId);
                return;
            }

            mBtnPay.ShowLoading();
            // The method is chosen by whether a PayPal payment id is present. Without one, the
            // payment is sent as Stripe with the chosen card's id.
            bool byPayPal = !string.IsNullOrEmpty(pPaypalPaymentId);
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var handler = new WebHandler();
                var errors = new List<string>();
                // Iterates a copy because matching items of mAppointments are replaced inside the
                // loop. When pItems is that same list, changing it would invalidate a direct
                // enumeration.
                foreach (var item in pItems.ToList())
                {
                    // One request per appointment, each sending its own deposit flag. One failure
                    // does not stop the rest.
                    var ret = await handler.PayForAppointment(BookItApp.Auth, item.AppointmentId,
                        (byPayPal ? PaymentType.PayPal : PaymentType.Stripe), byPayPal ? "" : mPaymentSelected.CardId,
                        pPaypalPaymentId, pPaypalPayerId, IsDepositBeingPaid(item));
                    // A null reply is reported as a connection error. A reply without an
                    // appointment also counts as a failure. Each failure adds a line of the form
                    // "service - message".
                    if (ret == null || !ret.Success || ret.Appointments.Count == 0)
                    {
                        errors.Add($"{item.ServiceName} - {ret?.Message ?? AppLocalization.Labels.common_connectionError}");
                    }
                    else
                    {
                        // Items that are not on the page (index -1) are still charged but are not
                        // replaced.
                        var index = mAppointments.IndexOf(item);
                        if (index > -1)
                        {
                            mAppointments[index] = CopyFromReturn(item, ret.Appointments[0]);
                        }
                    }
                }

                mActivity.RunOnUiThread(() =>
                {
                    mBtnPay.HideLoading();
                    if (errors.Count > 0)
                    {
                        // All failures appear in one alert, one per line.
                        mActivity.Alert(AppLocalization.Labels.pay_paymentFailed, string.Join("\n", errors));
                    }
                    else
                    {
                        mActivity.ToastMessage(AppLocalization.Labels.common_thankYou, ToastMessageStatus.Success, ToastLength.Short);
                    }
                    // The page is redrawn even after a failure, so the appointments that were paid
                    // show their new state.
                    RefreshPage();
                });
            });
        }

        /// <summary>Pays the cancellation charge (PayPal ids or the chosen card); the server then cancels the appointment.</summary>
        public void PayForCancel(string pPaypalPaymentId, string pPaypalPayerId)
        {
            bool byPayPal = !string.IsNullOrEmpty(pPaypalPaymentId);
            mBtnCancel.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var handler = new WebHandler();
                // The cancellation charge is always for the first appointment.
                var appt = mAppointments.First();
                var ret = await handler.PayForCancel(BookItApp.Auth, appt.AppointmentId,
                    (byPayPal ? PaymentType.PayPal : PaymentType.Stripe), byPayPal ? "" : mPaymentSelected?.CardId,
                    pPaypalPaymentId, pPaypalPayerId);

                // ShowCancelled stops the cancel button's loading and shows either the result or
                // the failure.
                mActivity.RunOnUiThread(() => ShowCancelled(appt, ret, AppLocalization.Labels.pay_paymentFailed));
            });
        }

        /// <summary>The server's reply to a cancellation: the cancelled appointment leaves the cached schedule, else the failure is shown.</summary>
        void ShowCancelled(APPAppointmentItem appt, BIAppointmentReturn ret, string pFailureTitle)
        {
            mBtnCancel.HideLoading();
            // Success needs a reply, a success flag and at least one returned appointment.
            if (ret != null && ret.Success && ret.Appointments.Count > 0)
            {
                mAppointments[0] = CopyFromReturn(appt, ret.Appointments[0]);
                // Removing it from the cached schedule keeps schedule lists from still showing the
                // appointment.
                Data.RemoveScheduledItemFromCache(BookItApp.Auth, new APPScheduleListItem(ret.Appointments[0], ScheduleItemType.Appointment));
                RefreshPage();
            }
            else
            {
                mActivity.Alert(pFailureTitle, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
            }
        }

        /// <summary>An appointment could not be cancelled because it is unpaid: the user is asked to pay it.</summary>
        public void PromptForDelinquentAppointment(APPAppointmentItem pAppt)
        {
            mActivity.Alert(AppLocalization.Labels.common_paymentRequired, AppLocalization.Messages.appt_paymentRequired_booked,
                AppLocalization.Labels.common_close, AppLocalization.Labels.common_pay, () => { }, () =>
                {
                    // The pending PayPal list then holds only this appointment, in case the chosen
                    // method is PayPal.
                    mAppointmentsPendingPaypalPayments = new List<APPAppointmentItem> { pAppt };
                    PromptPayment();
                });
        }

        /// <summary>Booked appointments whose payment failed are cancelled again, after telling the user.</summary>
        public void TryCancelBecauseOfNonPayment(List<APPAppointmentItem> pItems)
        {
            // With an empty list, no alert is shown and nothing is cancelled.
            if (pItems.Count == 0)
            {
                return;
            }
            mActivity.Alert(AppLocalization.Labels.pay_paymentFailed, AppLocalization.Messages.appt_paymentRequired_notBooked, () =>
            {
                // Cancelling starts only after the user dismisses the alert.
                CancelAppointments(pItems);
            });
        }

        void TryCancel(object sender, EventArgs e)
        {
            var appt = mAppointments.First();
            // For example, with a start of 15:00 and CancellationTimeHrs 24, the fee is asked from
            // 15:00 the day before onwards. Before that, the plain cancel prompt below is used.
            var cancelOpts = appt.CancellationOptions;
            // The fee is asked only when both cancellation flags are set and now is inside the window before the start.
            if (cancelOpts != null && cancelOpts.CancellationCharge > 0 && cancelOpts.CancellationToBeAgreed && cancelOpts.CancellationAcceptanceRequired
                && DateTime.Now > (appt.AppointmentDate.Date + appt.TimeFrom).AddHours(-cancelOpts.CancellationTimeHrs))
            {
                string msg = string.Format(AppLocalization.Messages.appt_book_paymentPrompt, StringFormatHelper.GetCurrency(cancelOpts.CancellationCharge));
                mActivity.AlertPrompt(AppLocalization.Labels.common_cancelBtn, msg, () =>
                {
                    // A chosen PayPal method goes through checkout first. Any other choice, or
                    // none, pays the charge directly through PayForCancel with empty PayPal ids.
                    if (mPaymentSelected != null && mPaymentSelected.Type == PaymentType.PayPal)
                    {
                        mAppointmentsPendingPaypalPayments = new List<APPAppointmentItem> { appt };
                        PayByPayPal(true);
                    }
                    else
                    {
                        PayForCancel("", "");
                    }
                });
                return;
            }

            mActivity.AlertPrompt(AppLocalization.Labels.common_cancelBtn, AppLocalization.Messages.appt_cancel_prompt, () =>
            {
                mBtnCancel.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    // The request sends only the id, with a single space as note and title.
                    var request = new AppointmentUpdateRequest { AppointmentId = appt.AppointmentId, AppointmentNote = " ", NoteTitle = " " };
                    var ret = await new WebHandler().CancelAppointment(BookItApp.Auth, request);
                    mActivity.RunOnUiThread(() => ShowCancelled(appt, ret, AppLocalization.Labels.common_requestFailed));
                });
            });
        }

        /// <summary>
        /// Opens the wizard with the appointment's service to pick a new time for this appointment;
        /// in the wizard, the new time reserved on the quote is stored on the appointment.
        /// </summary>
        void Reschedule(object sender, EventArgs e)
        {
            // In the wizard, the button stores the new time reserved on the quote instead of
            // opening another wizard.
            if (AWController != null)
            {
                StoreRescheduledTime();
                return;
            }

            mBtnReschedule.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                // The service is fetched again so the reschedule wizard starts from its current
                // data.
                var ret = await new WebHandler().GetService(BookItApp.Auth, mAppointments.First().ServiceId);
                mActivity.RunOnUiThread(() =>
                {
                    mBtnReschedule.HideLoading();
                    if (ret != null && ret.Success && ret.Services.Count > 0)
                    {
                        // The original appointment goes to the wizard through the delegate as the
                        // request being rescheduled.
                        AWHelper.OpenWizard(mActivity, new WizardBundle
                        {
                            State = AWStates.RescheduleServiceAppointment,
                            PreSelectedService = ret.Services.First(),
                            RescheduleDelegate = new RescheduleAppointmentDelegate { OriginalRequest = mAppointments.First() }
                        });
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        void StoreRescheduledTime()
        {
            var appt = mAppointments.First();
            mBtnReschedule.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                // The request is built from the wizard's current quote, which holds the newly
                // reserved time.
                var ret = await new WebHandler().UpdateAppointment(BookItApp.Auth, appt.CreateRescheduleRequest(AWController.mCurrentQuote));
                mActivity.RunOnUiThread(() =>
                {
                    mBtnReschedule.HideLoading();
                    if (ret != null && ret.Success && ret.Appointments.Count > 0)
                    {
                        var item = new APPScheduleListItem(ret.Appointments[0], ScheduleItemType.Appointment);
                        // Removing and then adding replaces the cached schedule item with the
                        // updated one.
                        Data.RemoveScheduledItemFromCache(BookItApp.Auth, item);
                        Data.AddScheduledItemToCache(BookItApp.Auth, item);
                        // The quote is cleared and the booking time ended before the success page
                        // opens and the wizard activity finishes.
                        AWController.mCurrentQuote = null;
                        AWController.EndBookingTime();
                        ResultActivity.OpenActivity(mActivity, AppLocalization.Labels.common_thankYou, AppLocalization.Messages.appt_reschedule_requestSentSuccess);
                        mActivity.Finish();
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        void BookAgain(object sender, EventArgs e)
        {
            mBtnBookAgain.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().GetService(BookItApp.Auth, mAppointments.First().ServiceId);
                mActivity.RunOnUiThread(() =>
                {
                    mBtnBookAgain.HideLoading();
                    if (ret != null && ret.Success && ret.Services.Count > 0)
                    {
                        // TryBookingService decides whether booking may go ahead. The wizard opens
                        // only through the callback it is given.
                        AWHelper.TryBookingService(ret.Services.First(), mActivity, () =>
                        {
                            AWHelper.OpenWizard(mActivity, new WizardBundle
                            {
                                State = AWStates.CreateServiceAppointment,
                                PreSelectedService = ret.Services.First()
                            });
                        }, false);
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>Accepts or rejects the changes the business made to the appointment.</summary>
        void AnswerChanges(LoadingButton pButton, bool pAccept)
        {
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var request = new AppointmentUpdateRequest { AppointmentId = mAppointments.First().AppointmentId };
                var handler = new WebHandler();
                // A single request either approves or rejects, as chosen by the button that was
                // pressed.
                var ret = pAccept ? await handler.ApproveAppointment(BookItApp.Auth, request) : await handler.RejectAppointment(BookItApp.Auth, request);
                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();
                    if (ret != null && ret.Success && ret.Appointments.Count > 0)
                    {
                        // The first appointment is replaced with the server's version, merged
                        // through CopyFromReturn.
                        mAppointments[0] = CopyFromReturn(mAppointments[0], ret.Appointments[0]);
                        RefreshPage();
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>Puts the chat with the appointment's staff member into the chat tab (once).</summary>
        public void SetupChatWindow()
        {
            // Runs once. An existing chat fragment, or no appointment, makes the call do nothing.
            if (mChatFragment != null || mAppointments.Count == 0)
            {
                return;
            }
            var appt = mAppointments.First();
            // The recipient is the staff member from the app's staff list when found. Otherwise a
            // user is built from the appointment's staff fields, with id 0 when there is no staff
            // member.
            var recipient = BookItApp.AllStaff?.FirstOrDefault(x => x.UserId == appt.Staff?.EmployeeId)
                ?? new APPUser { UserId = appt.Staff?.EmployeeId ?? 0, FirstName = appt.Staff?.FirstName, LastName = appt.Staff?.LastName };
            mChatFragment = new ChatFragment(recipient, appt.AppointmentId, null, null, false);
            // Replaces whatever the chat frame holds, under the tag "chat".
            ChildFragmentManager.BeginTransaction().Replace(Resource.Id.flChatFrame, mChatFragment, "chat").Commit();
        }

        public void SelectChatTab()
        {
            // Only visibility changes here. The tab strip's selected tab stays as it was.
            mChatFrame.Visibility = ViewStates.Visible;
            View.FindViewById<View>(Resource.Id.svDetails).Visibility = ViewStates.Gone;
        }

        /// <summary>Shows the number of unread messages on the chat tab.</summary>
        public void SetChatTabIconView(Android.App.Activity pActivity, long pUnread)
        {
            // Tab 1 is the chat tab. For example, 3 unread messages give "Chat (3)", and 0
            // restores the plain label.
            var tab = mtlControlTabs.GetTabAt(1);
            tab.SetText(pUnread > 0 ? $"{AppLocalization.Labels.common_chat} ({pUnread})" : AppLocalization.Labels.common_chat);
        }
    }
}
