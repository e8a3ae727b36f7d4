/*
 * Shows one appointment to staff and runs the actions taken on it: approve, reject, cancel,
 * reopen, complete, check in, change add-ons, redeem coupons or packages, and chat. OnViewCreated
 * finds the views and sets mViewsInitialized. RefreshPage then maps mAppointment's status to
 * mPageStatus, rebuilds the pricing adapter and lets ConfigurePage show the matching buttons,
 * banners and rows. Most actions call WebHandler on a thread-pool thread, come back through
 * RunOnUiThread, replace or patch the shared mAppointment, then refresh and send an update
 * broadcast. Broadcast receivers and a hub subscription feed outside changes into the chat badge,
 * the sub-status row or a refresh prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Activities;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Delegates;
using TelleLio.AndroidAdmin.Domain;
using TelleLio.AndroidAdmin.Helpers;
using static TelleLio.AndroidAdmin.Helpers.ThemeHelper;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;

using static Android.Widget.AdapterView;
using AndroidColor = Android.Graphics.Color;
using AlertDialog = Android.App.AlertDialog;
using Fragment = Android.Support.V4.App.Fragment;
using BookItCore;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Implements the reselect-date-time delegate through explicit interface members further down.
    /// Passes itself to PricingAdapter, ServiceDetailView and AddOnsSelectionFragment as their
    /// collaborator, so those views work against this fragment's mAppointment and its pricing
    /// adapter.
    /// </summary>
    public class AppointmentDetailFragment : Fragment, IAppointmentReselectDateTimeDelegate, IRedeemableAppointmentDelegate
    {
        /// <summary>
        /// Request code for StartActivityForResult when the package picker opens. OnActivityResult
        /// matches on it to finish a package redemption with the chosen purchase id.
        /// </summary>
        int RESULT_SELECT_PACKAGE = 0;
        int RESULT_ADDED_SERVICE = 1;
        /// <summary>
        /// Request code that OnActivityResult treats as a finished reschedule. The updated
        /// appointment is read from the result's "data" extra.
        /// </summary>
        int RESULT_RESCHEDULED = 2;
        int RESULT_SELECT_PAYMENT = 3;

        List<APPAppointmentItem> mAppointmentPendingPaypalPayments = new List<APPAppointmentItem>();

        /// <summary>
        /// These three public ids mirror the coupon and package currently applied to mAppointment.
        /// RedeemCoupon, UnredeemCoupons, RedeemFromPackage, UnRedeemFromPackage and
        /// DownloadNeededData set or clear them together with the matching fields on mAppointment.
        /// Applying a package also clears the coupon id.
        /// </summary>
        public long? mAppliedCouponId;
        public long? mAppliedPackageId;
        public long? mAppliedPurchasedPackageId;

        /// <summary>
        /// Host activity, refreshed from Activity in OnCreate. Callbacks use it for RunOnUiThread,
        /// dialogs, toasts and the local broadcast manager.
        /// </summary>
        Activity mActivity;

        View mLayout;
        ViewGroup mParentContainer;

        public FrameLayout mChatFrame;
        ThemeTextView mtvPageStatus;
        LinearLayout mllButtonsContainer;
        ChatFragment mChatFragment;
        /// <summary>
        /// mllListView holds the pricing list and trades places with mChatFrame when tabs change.
        /// mllClientDetail is filled by SetupClientDetails and is rebuilt only while it is empty.
        /// </summary>
        LinearLayout mllListView, mllServiceDetail, mllClientDetail;
        LinearLayout mllControlTabs;
        TabLayout mtlControlTabs;
        LinearLayout mllServiceStack;

        ListView mListView;

        /// <summary>
        /// ConfigurePage hides these button groups at the start of every pass and then reveals them
        /// according to mPageStatus. The LoadingButtons inside them show a spinner while their
        /// server call runs.
        /// </summary>
        LinearLayout mllCompleteButtons, mllConfirmedButtons, mllClosedButtons, mllRequestButtons, mllEditButtons;
        /// <summary>
        /// Rebuilt in SetupServiceDetails, holding the single detail view made for the current
        /// appointment.
        /// </summary>
        List<ServiceDetailView> mServiceDetailViews;
        /// <summary>
        /// Replaced on every ReloadPricingTable call. The coupon and package methods update its
        /// source in place and mark changed rows without recreating it.
        /// </summary>
        PricingAdapter mPricingAdapter;
        LoadingButton mBtnComplete, mBtnLate, mBtnNoShow, mBtnCancel, mBtnReschedule, mBtnBookAgain, mBtnApprove, mBtnReject, mBtnEditConfirmed, mBtnEditRequest, mBtnCancelEdit, mBtnUpdateEdit;

        /// <summary>
        /// Rating footer, inflated once in OnViewCreated. It is attached to mListView only for
        /// completed appointments that have a review.
        /// </summary>
        RelativeLayout mReviewViewGroup;
        LinearLayout mllRatingContainer;
        ImageView mivStar1, mivStar2, mivStar3, mivStar4, mivStar5;
        ThemeTextView mtvRatingComment;

        /// <summary>
        /// Sub-status row: up to two status entries plus a check-in prompt. ConfigureSubStatuses
        /// fills all of them from SubstatusHelper flags.
        /// </summary>
        LinearLayout llSubStatusContainer;
        LinearLayout llSubstatus1;
        ImageView ivStatusIcon1;
        ThemeTextView tvStatusLabel1;
        ThemeTextView tvStatusDate1;
        LinearLayout llSubstatus2;
        ImageView ivStatusIcon2;
        ThemeTextView tvStatusLabel2;
        ThemeTextView tvStatusDate2;
        LinearLayout llSubstatusCheckIn;
        LoadingButton btnCheckIn;

        /// <summary>
        /// Set true at the end of every ConfigurePage pass.
        /// </summary>
        public bool mInitConfigureDone = false;
        /// <summary>
        /// When true, ConfigurePage selects the chat tab as soon as the chat tab is allowed to show
        /// and the chat frame holds its fragment.
        /// </summary>
        public bool mOpenOnChatWindow = false;

        /// <summary>
        /// Derived from mAppointment by UpdatePageStatus and read by ConfigurePage. It starts as
        /// the first enum member, NeedApproval. It keeps its previous value for statuses
        /// UpdatePageStatus does not map.
        /// </summary>
        PageStatus mPageStatus;

        /// <summary>
        /// Created on the first SetFormsList call that has forms. It is reused and re-added on
        /// later calls.
        /// </summary>
        WrappableListView mFormsListView;
        FormsAdapter mFormsAdapter;

        /// <summary>
        /// Holds only the most recent loading dialog. Each ShowLoading must be matched by
        /// HideLoading before the next ShowLoading, otherwise the earlier dialog can no longer be
        /// dismissed through this field.
        /// </summary>
        ProgressDialog mProgressDialog;

        /// <summary>
        /// Set at the end of the view lookups in OnViewCreated. RefreshPage and DownloadNeededData
        /// do nothing while it is false, which keeps them from touching view fields that are still
        /// null.
        /// </summary>
        bool mViewsInitialized = false;

        APPPaymentMethod mPaymentSelected;
        /// <summary>
        /// The appointment on screen. Server replies usually replace it with a new
        /// APPAppointmentItem rather than patching it, so data kept only on the old object is lost
        /// unless it is carried across, as CopyFromReturn does for photos and add-ons.
        /// </summary>
        public APPAppointmentItem mAppointment;
        APPAppointmentItem mAppointmentReselectDateTimeTarget;

        /// <summary>
        /// Registered in OnCreate and unregistered in OnDestroy against the same
        /// LocalBroadcastManager instance.
        /// </summary>
        ChatReceiver mChatListener;
        AppointmentNotificationReceiver mApptNotifListener;

        /// <summary>
        /// Reselection works from the appointment's full start date and time. ShouldBypassCanBook
        /// is fixed to true for this screen.
        /// </summary>
        DateTime IAppointmentReselectDateTimeDelegate.OriginalStartDate => mAppointment.FullAppointmentStartDateTime;
        APPAppointmentItem IAppointmentReselectDateTimeDelegate.ReselectRequestItem => mAppointmentReselectDateTimeTarget;
        bool IAppointmentReselectDateTimeDelegate.ShouldBypassCanBook => true;

        /// <summary>
        /// Screen states. EditMode is entered only through RefreshPage(true); the others come from
        /// the appointment status in UpdatePageStatus.
        /// </summary>
        enum PageStatus { NeedApproval, WaitingForClient, EditMode, Confirmed, Completed, Cancelled, ReadyForCompletion }
        /// <summary>
        /// Values equal the tab positions, because OnViewCreated adds the details tab first and the
        /// chat tab second.
        /// </summary>
        enum DetailsSegmentControlIndex { Details = 0, Chat = 1 }

        /// <summary>
        /// Parameterless constructor, which Android fragments need for re-creation. It leaves
        /// mAppointment unset.
        /// </summary>
        public AppointmentDetailFragment()
        {

        }

        /// <summary>
        /// Sends an AppointmentBooked local broadcast carrying this appointment's id under
        /// "appointmentId" so other screens can reload it. This fragment also listens for that
        /// action. ApointmentNotificationRecieved prompts only when a non-blank title and body
        /// reach it.
        /// </summary>
        public void TriggerUpdateBroadcast()
        {
            Intent updateBroadCastIntent = new Intent(BroadcastKeys.AppointmentBooked);
            updateBroadCastIntent.PutExtra("appointmentId", mAppointment.AppointmentId);
            LocalBroadcastManager.GetInstance(mActivity).SendBroadcast(updateBroadCastIntent);
        }
        /// <summary>
        /// Stores the appointment and whether chat should open first. All view work waits until
        /// OnViewCreated.
        /// </summary>
        public AppointmentDetailFragment(APPAppointmentItem pItem, bool pOpenChatOnLoad = false)
        {
            mActivity = Activity;
            mOpenOnChatWindow = pOpenChatOnLoad;
            mAppointment = pItem;
            try
            {
                if (mAppointment == null)
                {
                    mActivity.Finish();
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Registers the chat and appointment receivers here, paired with unregistering in
        /// OnDestroy. They therefore stay active for the fragment's whole lifetime, including
        /// periods when its view is torn down.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = Activity;

            mChatListener = new ChatReceiver(NewChatRecieved, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mChatListener, new IntentFilter(BroadcastKeys.NewChat));

            mApptNotifListener = new AppointmentNotificationReceiver(ApointmentNotificationRecieved, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mApptNotifListener, new IntentFilter(BroadcastKeys.AppointmentBooked));
        }
        public override void OnDestroy()
        {
            LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mChatListener);
            LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mApptNotifListener);
            base.OnDestroy();
        }
        /// <summary>
        /// Inflates fragment_event_details. The view returned here is the one OnViewCreated
        /// receives and searches for controls.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            mLayout = LayoutInflater.Inflate(Resource.Layout.fragment_event_details, container, false);
            mParentContainer = container;

            return inflater.Inflate(Resource.Layout.fragment_event_details, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var theme = BookItApp.Theme;

            Xamarin.Forms.Forms.Init(mActivity, null);

            mllListView = view.FindViewById<LinearLayout>(Resource.Id.llListView);
            mListView = view.FindViewById<ListView>(Resource.Id.listView);

            mListView.ItemClick += ClickedPricingList;

            mllButtonsContainer = view.FindViewById<LinearLayout>(Resource.Id.llButtonsContainer);

            mChatFrame = view.FindViewById<FrameLayout>(Resource.Id.flChatFrame);
            // The chat frame starts hidden because the details tab is the initial selection.
            mChatFrame.Visibility = ViewStates.Gone;

            //initialize view
            mtvPageStatus = view.FindViewById<ThemeTextView>(Resource.Id.tvPageStatus);
            // White subtitle text on a coloured banner. ConfigurePage and ConfigureSubStatuses set
            // the background and text per status.
            mtvPageStatus.Type = LabelType.SubtitleText;
            mtvPageStatus.SetTextColor(AndroidColor.White);

            mllServiceDetail = view.FindViewById<LinearLayout>(Resource.Id.llServiceDetail);

            mllClientDetail = view.FindViewById<LinearLayout>(Resource.Id.llClientDetail);

            mllControlTabs = view.FindViewById<LinearLayout>(Resource.Id.llControlTabs);

            mtlControlTabs = view.FindViewById<TabLayout>(Resource.Id.tlControlTabs);

            // Tabs are added in details-then-chat order, matching DetailsSegmentControlIndex, and
            // each then gets a custom black subtitle label. SetChatTabIconView later replaces the
            // chat tab's view with one that carries an unread badge.
            mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.common_details));
            mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.common_chat));

            LinearLayout.LayoutParams tabContainerParam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            var detailTabLabel = new ThemeTextView(mActivity);
            detailTabLabel.Text = AppLocalization.Labels.common_details;
            detailTabLabel.Type = LabelType.SubtitleText;
            detailTabLabel.SetTextColor(AndroidColor.Black);

            var chatTabLabel = new ThemeTextView(mActivity);
            chatTabLabel.Text = AppLocalization.Labels.common_chat;
            chatTabLabel.Type = LabelType.SubtitleText;
            chatTabLabel.SetTextColor(AndroidColor.Black);

            RelativeLayout detailsTabContainer = new RelativeLayout(mActivity);
            detailsTabContainer.LayoutParameters = tabContainerParam;
            detailTabLabel.LayoutParameters = tabContainerParam;
            detailsTabContainer.AddView(detailTabLabel);

            mtlControlTabs.GetTabAt(0).SetCustomView(detailsTabContainer);

            RelativeLayout chatTabContainer = new RelativeLayout(mActivity);
            chatTabContainer.LayoutParameters = tabContainerParam;
            chatTabLabel.LayoutParameters = tabContainerParam;
            chatTabContainer.AddView(chatTabLabel);

            mtlControlTabs.GetTabAt(1).SetCustomView(chatTabContainer);

            // Selecting a tab swaps the list and the chat frame through
            // ToggleDetailsSegmentControl. Programmatic Tab.Select calls from SwitchViewToDetails,
            // OpenChatTab and ConfigurePage raise this event as well.
            mtlControlTabs.TabSelected += ToggleDetailsSegmentControl;

            mllCompleteButtons = view.FindViewById<LinearLayout>(Resource.Id.llCompleteButtons);
            mllConfirmedButtons = view.FindViewById<LinearLayout>(Resource.Id.llConfirmedButtons);
            mllClosedButtons = view.FindViewById<LinearLayout>(Resource.Id.llClosedButtons);
            mllRequestButtons = view.FindViewById<LinearLayout>(Resource.Id.llRequestButtons);
            mllEditButtons = view.FindViewById<LinearLayout>(Resource.Id.llEditButtons);

            mBtnComplete = view.FindViewById<LoadingButton>(Resource.Id.btnComplete);
            mBtnComplete.Text = AppLocalization.Labels.common_complete.ToLower();
            mBtnComplete.IsPrimary = true;
            mBtnComplete.IsRounded = true;
            // Complete and Late both run TryCompleteAppointment. They differ only in the IsLate
            // flag and in the success toast.
            mBtnComplete.Click += MarkComplete;

            mBtnLate = view.FindViewById<LoadingButton>(Resource.Id.btnLate);
            mBtnLate.Text = AppLocalization.Labels.common_late.ToLower();
            mBtnLate.Click += MarkClientAsLate;
            mBtnLate.IsRounded = true;

            mBtnNoShow = view.FindViewById<LoadingButton>(Resource.Id.btnNoShow);
            mBtnNoShow.Text = AppLocalization.Labels.appt_noShow.ToLower();
            // No-show goes through a confirmation and a possible cancellation charge before
            // completing, whereas Late goes straight to the balance check.
            mBtnNoShow.Click += TryMarkClientAsNoShow;
            mBtnNoShow.IsRounded = true;

            mBtnCancel = view.FindViewById<LoadingButton>(Resource.Id.btnCancel);
            mBtnCancel.Click += TryCancelAppointment;
            mBtnCancel.Text = AppLocalization.Labels.common_cancelBtn.ToLower();

            mBtnReschedule = view.FindViewById<LoadingButton>(Resource.Id.btnReschedule);
            mBtnReschedule.Click += TryRescheduleAppointment;
            mBtnReschedule.Text = AppLocalization.Labels.common_reschedule.ToLower();

            mBtnEditConfirmed = view.FindViewById<LoadingButton>(Resource.Id.btnEditConfirmed);
            mBtnEditRequest = view.FindViewById<LoadingButton>(Resource.Id.btnEditRequest);
            mBtnCancelEdit = view.FindViewById<LoadingButton>(Resource.Id.btnCancelEdit);
            mBtnUpdateEdit = view.FindViewById<LoadingButton>(Resource.Id.btnUpdateEdit);

            mBtnBookAgain = view.FindViewById<LoadingButton>(Resource.Id.btnBookAgain);
            mBtnBookAgain.Click += BookAgain;
            mBtnBookAgain.IsPrimary = true;
            mBtnBookAgain.Text = AppLocalization.Labels.appt_bookAgain.ToLower();

            mBtnApprove = view.FindViewById<LoadingButton>(Resource.Id.btnApprove);
            mBtnApprove.Click += ApproveAppointment;
            mBtnApprove.IsPrimary = true;
            mBtnApprove.Text = AppLocalization.Labels.appt_accept.ToLower();

            mBtnReject = view.FindViewById<LoadingButton>(Resource.Id.btnReject);
            mBtnReject.Click += RejectAppointment;
            mBtnReject.Text = AppLocalization.Labels.appt_reject.ToLower();

            // The rating layout is inflated without a parent so it can be added to the list as a
            // footer later.
            mReviewViewGroup = (RelativeLayout)LayoutInflater.From(mActivity).Inflate(Resource.Layout.clipping_rating, null);
            mllRatingContainer = mReviewViewGroup.FindViewById<LinearLayout>(Resource.Id.llRatingContainer);
            mivStar1 = mReviewViewGroup.FindViewById<ImageView>(Resource.Id.ivStar1);
            mivStar2 = mReviewViewGroup.FindViewById<ImageView>(Resource.Id.ivStar2);
            mivStar3 = mReviewViewGroup.FindViewById<ImageView>(Resource.Id.ivStar3);
            mivStar4 = mReviewViewGroup.FindViewById<ImageView>(Resource.Id.ivStar4);
            mivStar5 = mReviewViewGroup.FindViewById<ImageView>(Resource.Id.ivStar5);
            mtvRatingComment = mReviewViewGroup.FindViewById<ThemeTextView>(Resource.Id.tvRatingComment);

            llSubStatusContainer = view.FindViewById<LinearLayout>(Resource.Id.llSubStatusContainer);
            llSubstatus1 = view.FindViewById<LinearLayout>(Resource.Id.llSubstatus1);
            ivStatusIcon1 = view.FindViewById<ImageView>(Resource.Id.ivStatusIcon1);
            tvStatusLabel1 = view.FindViewById<ThemeTextView>(Resource.Id.tvStatusLabel1);
            tvStatusDate1 = view.FindViewById<ThemeTextView>(Resource.Id.tvStatusDate1);

            llSubstatus2 = view.FindViewById<LinearLayout>(Resource.Id.llSubstatus2);
            ivStatusIcon2 = view.FindViewById<ImageView>(Resource.Id.ivStatusIcon2);
            tvStatusLabel2 = view.FindViewById<ThemeTextView>(Resource.Id.tvStatusLabel2);
            tvStatusDate2 = view.FindViewById<ThemeTextView>(Resource.Id.tvStatusDate2);

            llSubstatusCheckIn = view.FindViewById<LinearLayout>(Resource.Id.llSubstatusCheckIn);
            btnCheckIn = view.FindViewById<LoadingButton>(Resource.Id.btnCheckIn);

            // The check-in row is visible only when ConfigureSubStatuses finds PromptCheckIn set.
            btnCheckIn.Click += CheckInClientForAppointment;

            // From here on RefreshPage and DownloadNeededData are allowed to run.
            mViewsInitialized = true;

            // First render uses whatever appointment data the constructor received.
            // DownloadNeededData refreshes again once its extra data arrives.
            RefreshPage();


            // The loading dialog covers the background download and is dismissed on the UI thread
            // when the download returns.
            ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                await DownloadNeededData();
                mActivity.RunOnUiThread(() =>
                {
                    HideLoading();
                });
            });

            //setup chat
            SetupChatWindow();

            // Chat setup and the hub subscription start while the download is still running;
            // neither waits for DownloadNeededData. Because RefreshPage ran above first, the
            // initial ConfigurePage pass sees no chat fragment yet.
            InitializeAppointmentHubProxy();
        }

        /// <summary>
        /// Connects to the shared appointment hub on a thread-pool thread, then registers the
        /// broadcastMessage handler on the UI thread. The handler reacts only to messages for this
        /// company and this appointment whose activity code is 12 or higher. For those it redraws
        /// only the sub-status row, not the whole page. If the proxy is still null after
        /// connecting, no handler is registered.
        /// </summary>
        private void InitializeAppointmentHubProxy()
        {
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                await BookItApp.ConnectToAppointmentHub();
                mActivity.RunOnUiThread(() =>
                {
                    var proxy = BookItApp.AppointmentHubProxy;
                    if (proxy != null)
                    {
                        proxy.On<BIAppointment, int, string>("broadcastMessage", (appt, activity, userName) =>
                        {
                            try
                            {
                                if (mAppointment != null)
                                {
                                    // Filtering on both company and appointment id makes the
                                    // handler ignore messages about any other appointment.
                                    if (appt.CompanyId == BookItApp.Auth.CompanyId && appt.AppointmentId == mAppointment.AppointmentId)
                                    {
                                        if (activity >= 12)
                                        {
                                            ConfigureSubStatuses();
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Handler exceptions are reported to crash tracking instead of
                                // escaping the hub callback.
                                Crashes.TrackError(e);
                            }
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Marks the client as checked in on the server. On success with at least one returned
        /// appointment, only its SubStatusDates are copied into mAppointment and the sub-status row
        /// is redrawn, so the rest of the page is not rebuilt. A failed reply shows the server
        /// message; a null reply shows a generic retry alert.
        /// </summary>
        private void CheckInClientForAppointment(object sender, EventArgs e)
        {
            btnCheckIn.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.UpdateCustomerCheckedIn(BookItApp.Auth, mAppointment.AppointmentId);
                mActivity.RunOnUiThread(() =>
                {
                    btnCheckIn.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success && ret.Appointments.Count > 0)
                        {
                            APPAppointmentItem returned = new APPAppointmentItem(ret.Appointments.First());

                            // Copying just the dates leaves local state on mAppointment intact,
                            // such as photos and applied coupons.
                            mAppointment.SubStatusDates = returned.SubStatusDates;
                            ConfigureSubStatuses();
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Maps mAppointment.Status to mPageStatus, or forces EditMode when asked. Pending and
        /// requestUpdate both need approval. Confirmed becomes ReadyForCompletion when the
        /// appointment date is today or earlier, and Confirmed when it is later: a confirmed
        /// appointment dated today yields ReadyForCompletion, one dated tomorrow yields Confirmed.
        /// Unmapped statuses and a null appointment leave mPageStatus unchanged.
        /// </summary>
        private void UpdatePageStatus(bool onEditMode = false)
        {
            try
            {
                if (onEditMode)
                {
                    mPageStatus = PageStatus.EditMode;
                }
                else
                {
                    if (mAppointment != null)
                    {
                        switch (mAppointment.Status)
                        {
                            case ((int)APPAppointmentItem._Status.pending):
                            case ((int)APPAppointmentItem._Status.requestUpdate):
                                mPageStatus = PageStatus.NeedApproval;
                                break;
                            case ((int)APPAppointmentItem._Status.pendingWaitingClient):
                                mPageStatus = PageStatus.WaitingForClient;
                                break;
                            case ((int)APPAppointmentItem._Status.confirmed):
                                // Only the date parts are compared, so the time of day plays no
                                // role.
                                if (mAppointment.AppointmentDate.Date <= DateTime.Now.Date)
                                    mPageStatus = PageStatus.ReadyForCompletion;
                                else
                                    mPageStatus = PageStatus.Confirmed;
                                break;
                            case ((int)APPAppointmentItem._Status.complete):
                                mPageStatus = PageStatus.Completed;
                                break;
                            case ((int)APPAppointmentItem._Status.cancelled):
                                mPageStatus = PageStatus.Cancelled;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
        /// <summary>
        /// Creates the ChatFragment at most once and places it in flChatFrame through the child
        /// fragment manager, so it lives and dies with this fragment. Later calls do nothing, which
        /// lets ConfigurePage call this repeatedly.
        /// </summary>
        void SetupChatWindow()
        {
            if (mChatFragment == null)
            {
                // Seeds the chat with the appointment's client, the appointment id and its latest
                // chat log.
                mChatFragment = new ChatFragment(new APPUser(mAppointment.Client), mAppointment.AppointmentId, null, mAppointment.LatestChatLog);
                var fragmentManager = ChildFragmentManager;
                var fragmentTransaction = fragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.flChatFrame, mChatFragment, "ChatFragment");
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// Broadcast callback for new chat messages. It counts only messages for this appointment
        /// and redraws the chat badge with the new total, for example 3 unread becoming 4.
        /// </summary>
        public void NewChatRecieved(long pAppointmentId, long pConsultationId)
        {
            if (mAppointment != null && pAppointmentId == mAppointment.AppointmentId)
            {
                mAppointment.UnreadChatCount += 1;
                SetChatTabIconView(mActivity, mAppointment.UnreadChatCount);
            }
        }
        /// <summary>
        /// Broadcast callback for appointment notifications. Messages for other appointments, and
        /// those missing either a title or a body, are dropped without a prompt.
        /// </summary>
        public void ApointmentNotificationRecieved(long pAppointmentId, string title, string body)
        {
            if (mAppointment != null && !string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(body) && (pAppointmentId == mAppointment.AppointmentId))
            {
                PromptRefreshAppointment(title, body);
            }
        }
        /// <summary>
        /// Rebuilds the chat tab's custom view as a label plus a circular badge in the theme's
        /// primary colour. Counts above 99 show "+", zero hides the badge, and anything else shows
        /// the number: 7 shows "7" and 150 shows "+".
        /// </summary>
        public void SetChatTabIconView(Context pContext, long pBadgeNumber = 0)
        {
            var lbl = new ThemeTextView(pContext);
            lbl.Text = AppLocalization.Labels.common_chat;
            lbl.Type = LabelType.SubtitleText;
            lbl.SetTextColor(AndroidColor.Black);

            var lpLblContainer = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            var lpLabel = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            // The badge is a 15dp square turned into a circle by its oval background. It is pinned
            // to the top and shifted 40dp right so it sits beside the label text.
            var lpBadge = new RelativeLayout.LayoutParams((int)StaticHelper.ConvertDpToPixels(15, pContext), (int)StaticHelper.ConvertDpToPixels(15, pContext));
            lpBadge.AddRule(LayoutRules.AlignParentTop);

            lbl.Measure(0, 0);

            lbl.Gravity = GravityFlags.Center;
            lbl.TextAlignment = TextAlignment.Center;

            lpBadge.LeftMargin = (int)StaticHelper.ConvertDpToPixels(40, pContext);

            var chatBadge = new ThemeTextView(pContext);

            GradientDrawable shape = new GradientDrawable();
            shape.SetColor((int)BookItApp.Theme.PrimaryColor);
            shape.SetShape(ShapeType.Oval);
            chatBadge.Background = shape;
            chatBadge.SetTextColor(BookItApp.Theme.PrimaryTextColor);
            chatBadge.Type = LabelType.SubtitleText;
            chatBadge.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(8, pContext));
            chatBadge.Gravity = GravityFlags.Center;
            chatBadge.ClipToOutline = false;


            if (pBadgeNumber > 99)
            {
                chatBadge.Text = "+";
            }
            else
            {
                chatBadge.Text = pBadgeNumber.ToString();
            }

            chatBadge.TextAlignment = TextAlignment.Center;

            var labelFrame = new RelativeLayout(pContext);
            // Clipping is turned off so the badge can draw outside the label's bounds.
            labelFrame.SetClipChildren(false);
            labelFrame.LayoutParameters = lpLblContainer;
            lbl.LayoutParameters = lpLabel;
            chatBadge.LayoutParameters = lpBadge;


            labelFrame.AddView(lbl);
            labelFrame.AddView(chatBadge);

            if (pBadgeNumber == 0)
            {
                chatBadge.Visibility = ViewStates.Gone;
            }

            // Setting null first detaches the previous custom view before the new frame takes its
            // place.
            mtlControlTabs.GetTabAt(1).SetCustomView(null);
            mtlControlTabs.GetTabAt(1).SetCustomView(labelFrame);
        }

        private void ClickedPricingList(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Shows a loading dialog from StaticHelper.GetLoadingDialog and keeps it in
        /// mProgressDialog. Failures are reported to crash tracking instead of thrown.
        /// </summary>
        public void ShowLoading()
        {
            try
            {
                mProgressDialog = new ProgressDialog(mActivity);
                mProgressDialog = StaticHelper.GetLoadingDialog(mActivity);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
        /// <summary>
        /// Dismisses the dialog from the last ShowLoading. If none was ever shown, the resulting
        /// error is reported and swallowed.
        /// </summary>
        public void HideLoading()
        {
            try
            {
                mProgressDialog.Dismiss();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
        /// <summary>
        /// Tab handler. The details tab restores the pricing list and action buttons; the chat tab
        /// hands over to SelectChatTab. On either tab, the last-read marker for this appointment is
        /// updated with 0.
        /// </summary>
        private void ToggleDetailsSegmentControl(object sender, TabLayout.TabSelectedEventArgs e)
        {
            if (e.Tab.Position == (int)DetailsSegmentControlIndex.Details)
            {
                mllListView.Visibility = ViewStates.Visible;
                mChatFrame.Visibility = ViewStates.Gone;
                mllButtonsContainer.Visibility = ViewStates.Visible;

            }
            else if (e.Tab.Position == (int)DetailsSegmentControlIndex.Chat)
            {
                SelectChatTab();
            }
            Data.UpdateLastReadFor(mAppointment.AppointmentId, 0);
        }
        /// <summary>
        /// Shows the chat frame in place of the list and buttons, and resets both the badge and the
        /// unread count to zero, so NewChatRecieved counts up again from nothing.
        /// </summary>
        private void SelectChatTab()
        {
            mllListView.Visibility = ViewStates.Gone;
            mChatFrame.Visibility = ViewStates.Visible;
            mllButtonsContainer.Visibility = ViewStates.Gone;

            SetChatTabIconView(mActivity, 0);
            mAppointment.UnreadChatCount = 0;

        }
        private void BookAgain(object sender, EventArgs e)
        {
            mBtnBookAgain.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.GetService(BookItApp.Auth, mAppointment.ServiceId);
                mActivity.RunOnUiThread(() =>
                {
                    mBtnBookAgain.HideLoading();
                });
            });
        }
        private void TryRescheduleAppointment(object sender, EventArgs e)
        {
            mBtnReschedule.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var service = await SharedCore.Helpers.DataHelper.GetService(BookItApp.Auth, mAppointment.ServiceId);
                mActivity.RunOnUiThread(() =>
                {
                    mBtnReschedule.HideLoading();
                    if (service != null)
                    {
                        var copy = mAppointment;
                        copy.SpecialRequestPhotos = new List<byte[]>();
                        copy.SpecialRequestMessage = "";

                        RescheduleAppointmentDelegate delegateScheduleRequest = new RescheduleAppointmentDelegate();
                        delegateScheduleRequest.OriginalRequest = copy;
                    }
                });

            });
        }
        /// <summary>
        /// Asks for confirmation, then approves on the server; only the second callback, the "yes"
        /// button, does anything. On success the appointment is replaced by the first returned one,
        /// its first quote item is applied when a quote exists, and the page is rebuilt and an
        /// update broadcast sent.
        /// </summary>
        public void ApproveAppointment(object sender, EventArgs e)
        {
            mActivity.Alert(AppLocalization.Labels.appt_accept, AppLocalization.Messages.appt_approve_confirm, "no", "yes", () =>
            {

            }, () =>
            {
                var request = new AppointmentUpdateRequest();
                request.AppointmentId = mAppointment.AppointmentId;

                // The button spinner starts only after the user has confirmed.
                mBtnApprove.ShowLoading();
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var handler = new WebHandler();
                    var ret = await handler.ApproveAppointment(BookItApp.Auth, request);
                    mActivity.RunOnUiThread(() =>
                    {
                        mBtnApprove.HideLoading();

                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                // Rebuilding from the server reply picks up the new status, which
                                // RefreshPage then turns into a new mPageStatus and button layout.
                                mAppointment = new APPAppointmentItem(ret.Appointments.First());
                                if (ret.Appointments[0].Quote != null)
                                {
                                    mAppointment.ApplyQuoteItem(ret.Appointments[0].Quote.Items.First());
                                }

                                mActivity.ToastMessage(AppLocalization.Messages.appt_approve_success, ToastMessageStatus.Success);
                                RefreshPage();
                                TriggerUpdateBroadcast();
                            }
                            else
                            {
                                mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                            }
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater);
                        }
                    });
                });
            });
        }
        /// <summary>
        /// Same flow as ApproveAppointment, but calling RejectAppointment. On success, the
        /// replacement, refresh and broadcast happen inside the success alert's callback rather
        /// than straight away.
        /// </summary>
        public void RejectAppointment(object sender, EventArgs e)
        {
            mActivity.Alert(AppLocalization.Labels.appt_reject, AppLocalization.Messages.appt_reject_confirm, "no", "yes", () =>
            {

            }, () =>
            {
                var request = new AppointmentUpdateRequest();
                request.AppointmentId = mAppointment.AppointmentId;

                mBtnReject.ShowLoading();
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var handler = new WebHandler();
                    var ret = await handler.RejectAppointment(BookItApp.Auth, request);
                    mActivity.RunOnUiThread(() =>
                    {
                        mBtnReject.HideLoading();

                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                mActivity.Alert(AppLocalization.Labels.appt_rejected + "!", AppLocalization.Messages.appt_reject_success, () =>
                                {
                                    mAppointment = new APPAppointmentItem(ret.Appointments.First());
                                    if (ret.Appointments[0].Quote != null)
                                    {
                                        mAppointment.ApplyQuoteItem(ret.Appointments[0].Quote.Items.First());
                                    }
                                    RefreshPage();
                                    TriggerUpdateBroadcast();
                                });
                            }
                            else
                            {
                                mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                            }
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater);
                        }
                    });

                });
            });
        }
        /// <summary>
        /// Confirms, then decides whether a cancellation charge applies. A charge applies only when
        /// the options require it to be agreed and accepted and the current time is past the
        /// cutoff, which is the appointment start minus CancellationTimeHrs. For a 14:00 start with
        /// a 24-hour window, cancelling after 14:00 the day before brings up the penalty prompt.
        /// </summary>
        void TryCancelAppointment(object sender, EventArgs e)
        {
            mActivity.Alert(AppLocalization.Labels.common_areYouSure, AppLocalization.Messages.appt_cancel_prompt, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, () =>
              {

              }, () =>
              {

                  //determine if price is to be paid upon cancelling
                  var cancelOpts = mAppointment.CancellationOptions;
                  // The start time is the date part plus TimeFrom, so any time stored on
                  // AppointmentDate itself is ignored.
                  var cutoffStartTime = mAppointment.AppointmentDate.Date + mAppointment.TimeFrom;
                  if (cancelOpts.CancellationToBeAgreed && cancelOpts.CancellationAcceptanceRequired && DateTime.Now > cutoffStartTime.AddHours(-cancelOpts.CancellationTimeHrs)) //time is now beyond the cutoff time
                  {
                      var title = AppLocalization.Labels.appt_cancellationPeriod_penalty_title;
                      var message = string.Format(AppLocalization.Messages.appt_admin_cancel_cancellationPeriod_prompt, cancelOpts.CancellationTimeHrs.ToString("N0"), cancelOpts.CancellationCharge.ToString("C"));


                      // In the penalty prompt, "no" still cancels without charging, while "yes"
                      // charges first and cancels only if the payment succeeds.
                      mActivity.Alert(title, message, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, () =>
                      {
                          CancelAppointment();
                      }, () =>
                      {
                          PayForCancel(() =>
                          {
                              CancelAppointment();
                          });
                      });
                  }
                  else
                  {
                      CancelAppointment();
                  }
              });
        }

        /// <summary>
        /// Cancels on the server. It switches to the details tab first so the cancel button's
        /// loading state is visible. Success replaces the appointment, applies its first quote item
        /// if there is a quote, toasts, refreshes and broadcasts. Failure alerts with the server
        /// message, or with a connection error when the reply is null.
        /// </summary>
        void CancelAppointment()
        {
            var request = new AppointmentUpdateRequest();
            request.AppointmentId = mAppointment.AppointmentId;

            SwitchViewToDetails();

            mBtnCancel.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.CancelAppointment(BookItApp.Auth, request);
                mActivity.RunOnUiThread(() =>
                {
                    mBtnCancel.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            mAppointment = new APPAppointmentItem(ret.Appointments.First());
                            if (ret.Appointments[0].Quote != null)
                            {
                                mAppointment.ApplyQuoteItem(ret.Appointments[0].Quote.Items.First());
                            }
                            mActivity.ToastMessage(AppLocalization.Messages.appt_cancelled_success, ToastMessageStatus.Success);
                            RefreshPage();
                            TriggerUpdateBroadcast();
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Charges the cancellation fee for this appointment through WebHandler.PayForCancel, with
        /// the payment type fixed and three empty string arguments, under its own loading dialog.
        /// pCallback runs only after a successful reply, so a failed payment leaves the appointment
        /// as it was and shows why.
        /// </summary>
        void PayForCancel(Action pCallback)
        {
            var progress = StaticHelper.GetLoadingDialog(mActivity);
            WebHandler handler = new WebHandler();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var ret = await handler.PayForCancel(BookItApp.Auth, mAppointment.AppointmentId, PaymentType.Stripe, "", "", "");

                mActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            pCallback.Invoke();
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Second-stage load, started from OnViewCreated on a thread-pool thread. It first
        /// refreshes the page on the UI thread, carrying any discount already on the appointment
        /// into its pricing details and the adapter. It then blocks the worker until that UI work
        /// is done, so the photo download starts only after the page is configured. Photos arrive
        /// as base64 strings, are decoded into SpecialRequestPhotos, and the service rows are
        /// rebuilt to show them.
        /// </summary>
        private async Task DownloadNeededData()
        {
            if (!mViewsInitialized)
            {
                return;
            }

            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            var pvc = await APPPaymentMethodService.NewService();
            var defaultCard = await pvc.TryGetDefaultCard(BookItApp.Auth);
            mActivity.RunOnUiThread(() =>
            {
                // RefreshPage runs before the discount step because it creates the mPricingAdapter
                // that the step updates.
                RefreshPage();
                if (mAppointment.AppliedDiscount != null)
                {
                    mAppointment.CouponId = mAppointment.AppliedDiscount.DiscountId;
                    mAppointment.PricingDetails.AppliedDiscount = mAppointment.AppliedDiscount;
                    mAppliedCouponId = mAppointment.AppliedDiscount.DiscountId;

                    mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
                    // Marking the discount row flags it as changed in the pricing list.
                    mPricingAdapter.MarkChangedDetail(AppLocalization.Labels.common_pricing_discount);
                    mPricingAdapter.NotifyDataSetChanged();
                }
                ConfigurePage();
                tcs.TrySetResult(true);
            });

            // The wait is on a worker thread, so the UI thread stays free to run the posted block
            // and set the result.
            tcs.Task.Wait();
            var handler = new WebHandler();
            var ret = await handler.GetAppointmentPhotos(BookItApp.Auth, mAppointment.AppointmentId);
            if (ret != null && ret.Success)
            {
                // The list is replaced rather than appended to, so repeated loads do not duplicate
                // photos.
                mAppointment.SpecialRequestPhotos = new List<byte[]>();
                foreach (var x in ret.Appointments[0].Photos)
                {
                    mAppointment.SpecialRequestPhotos.Add(Convert.FromBase64String(x));
                }

                mActivity.RunOnUiThread(() =>
                {
                    SetupServiceDetails();
                });
            }
        }

        /// <summary>
        /// Builds a fresh item from a server appointment while keeping local data. The
        /// special-request photos are copied into a new list, and the available add-ons are carried
        /// over, defaulting to an empty list when pLocal has none. The first quote item is applied
        /// only when a quote with at least one item is present. pLocal.SpecialRequestPhotos must be
        /// set, since ToList is called on it.
        /// </summary>
        public APPAppointmentItem CopyFromReturn(APPAppointmentItem pLocal, BIAppointment pReturned)
        {
            APPAppointmentItem retVal = new APPAppointmentItem();
            var specialReqPhotos = pLocal.SpecialRequestPhotos.ToList();
            var availAddOns = new List<BIAddOn>();
            if (pLocal.AvailableAddOns != null)
            {
                availAddOns = pLocal.AvailableAddOns;
            }

            {
                retVal = new APPAppointmentItem(pReturned);
                if (pReturned.Quote != null)
                {
                    if (pReturned.Quote.Items.Count > 0)
                    {
                        retVal.ApplyQuoteItem(pReturned.Quote.Items.First());
                    }
                }
                retVal.SpecialRequestPhotos = specialReqPhotos;
                retVal.AvailableAddOns = availAddOns;
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds the page each time the fragment resumes, such as after returning from the
        /// add-ons or form screens. Before the views exist, RefreshPage does nothing.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            RefreshPage();
        }
        /// <summary>
        /// Applies mPageStatus and mAppointment to the view. Each pass hides the status banner, the
        /// tab bar and every button group, removes the review footer and rebuilds the service rows.
        /// It then reveals what the status and the user's permissions allow. Chat is offered in
        /// every state except EditMode and plain pending, but sending is disabled once the
        /// appointment is completed or cancelled. The pass ends by redrawing sub-statuses.
        /// </summary>
        public void ConfigurePage()
        {
            var theme = BookItApp.Theme;

            //Reset visibility
            if (mViewsInitialized)
            {
                mtvPageStatus.Visibility = ViewStates.Gone;
                mllControlTabs.Visibility = ViewStates.Gone;
                mllCompleteButtons.Visibility = ViewStates.Gone;
                mllConfirmedButtons.Visibility = ViewStates.Gone;
                mllClosedButtons.Visibility = ViewStates.Gone;
                mllRequestButtons.Visibility = ViewStates.Gone;
                mllEditButtons.Visibility = ViewStates.Gone;
                // The footer is removed on every pass and re-added further down only for a
                // completed appointment with a review.
                mListView.RemoveFooterView(mReviewViewGroup);

                // Client details are requested only while their container is still empty, because
                // SetupClientDetails fills it from a background fetch. Service details are rebuilt
                // on every pass.
                if (mllClientDetail.ChildCount == 0)
                {
                    SetupClientDetails();
                }
                SetupServiceDetails();
                bool shouldAllowChat = false;
                bool shouldDisableChatSend = false;

                //Setup for page status
                if (mPageStatus == PageStatus.EditMode)
                {
                    //Setup for edit mode
                    mllEditButtons.Visibility = ViewStates.Visible;

                }
                else
                {
                    //Setup for other status
                    mBtnCancel.Visibility = ViewStates.Gone;
                    mBtnReschedule.Visibility = ViewStates.Gone;
                    mBtnEditConfirmed.Visibility = ViewStates.Gone;
                    mBtnEditRequest.Visibility = ViewStates.Gone;

                    // Each permission check passes when CurrentUser.IsZero is set, or when
                    // Permissions is present and includes the flag. The appointment's own
                    // CanCancel or CanReschedule must also allow the action.
                    if (BookItApp.CurrentUser.Permissions != null || BookItApp.CurrentUser.IsZero)
                        if (BookItApp.CurrentUser.IsZero || (((UserPermissions)BookItApp.CurrentUser.Permissions).HasFlag(UserPermissions.CancelAppointment)))
                            if (mAppointment.CanCancel)
                                mBtnCancel.Visibility = ViewStates.Visible;

                    if (BookItApp.CurrentUser.Permissions != null || BookItApp.CurrentUser.IsZero)
                        if (BookItApp.CurrentUser.IsZero || (((UserPermissions)BookItApp.CurrentUser.Permissions).HasFlag(UserPermissions.RescheduleAppointment)))
                            if (mAppointment.CanReschedule)
                                mBtnReschedule.Visibility = ViewStates.Visible;

                    if (BookItApp.CurrentUser.Permissions != null || BookItApp.CurrentUser.IsZero)
                        if (BookItApp.CurrentUser.IsZero || (((UserPermissions)BookItApp.CurrentUser.Permissions).HasFlag(UserPermissions.EditAppointment)))
                        {
                            mBtnEditConfirmed.Visibility = ViewStates.Visible;
                            mBtnEditRequest.Visibility = ViewStates.Visible;
                        }

                    switch (mPageStatus)
                    {
                        // Pending states show accept and reject. Accept is hidden when CanApprove
                        // is false, and chat is offered only for a requestUpdate.
                        case PageStatus.NeedApproval:
                            //Pending Status

                            mllRequestButtons.Visibility = ViewStates.Visible;
                            mBtnReject.Visibility = ViewStates.Visible;
                            mBtnApprove.Visibility = ViewStates.Visible;

                            if (!mAppointment.CanApprove)
                            {
                                mBtnApprove.Visibility = ViewStates.Gone;
                            }

                            if (mAppointment.Status == (int)APPAppointmentItem._Status.requestUpdate)
                            {
                                shouldAllowChat = true;
                            }
                            break;
                        // Waiting for the client shows the normal action buttons plus a pending
                        // banner naming the client.
                        case PageStatus.WaitingForClient:
                            shouldAllowChat = true;

                            mllConfirmedButtons.Visibility = ViewStates.Visible;
                            mtvPageStatus.Visibility = ViewStates.Visible;
                            mtvPageStatus.SetBackgroundColor(theme.BGPending);
                            var message = string.Format(AppLocalization.Messages.appt_edit_sentForApproval, mAppointment.Client.FirstName);
                            mtvPageStatus.Text = message;
                            break;
                        // Confirmed, ReadyForCompletion, Completed and Cancelled share this branch
                        // and are refined below.
                        default:
                            shouldAllowChat = true;
                            mllConfirmedButtons.Visibility = ViewStates.Visible;

                            // On the appointment day both the completion and the normal action
                            // groups show. Once the date has passed, only the completion group
                            // remains: a confirmed appointment from yesterday shows completion
                            // controls but no confirmed-state or request buttons.
                            if (mPageStatus == PageStatus.ReadyForCompletion)
                            {
                                mllCompleteButtons.Visibility = ViewStates.Visible;

                                if (mAppointment.AppointmentDate.Date < DateTime.Now.Date)
                                {
                                    mllConfirmedButtons.Visibility = ViewStates.Gone;
                                    mllRequestButtons.Visibility = ViewStates.Gone;
                                }
                            }
                            else
                            {
                                mllCompleteButtons.Visibility = ViewStates.Gone;
                            }


                            if (mPageStatus == PageStatus.Completed)
                            {
                                // Completed and cancelled appointments keep the chat tab available
                                // but block sending.
                                shouldDisableChatSend = true;
                                mllClosedButtons.Visibility = ViewStates.Visible;
                                mllConfirmedButtons.Visibility = ViewStates.Gone;
                                mllRequestButtons.Visibility = ViewStates.Gone;
                                mtvPageStatus.Visibility = ViewStates.Visible;
                                mtvPageStatus.SetBackgroundColor(theme.BGSuccess);
                                var completedMessage = string.Format(AppLocalization.Messages.appt_edit_sentForApproval, mAppointment.Client.FirstName);
                                mtvPageStatus.Text = AppLocalization.Labels.appt_status_completed;


                                // The review footer is added only when a review exists and no
                                // footer is attached. Because the footer is removed at the top of
                                // each pass, it ends up attached once.
                                if (mAppointment.ReviewId > 0)
                                {
                                    if (mListView.FooterViewsCount == 0)
                                    {
                                        mtvRatingComment.Visibility = ViewStates.Gone;

                                        // Stars fill up to the rating: a rating of 3 fills stars
                                        // one to three and dims four and five. The fifth star
                                        // fills only at exactly 5.
                                        ColorInStar(mivStar1, (mAppointment.ReviewRating >= 1) ? true : false);
                                        ColorInStar(mivStar2, (mAppointment.ReviewRating >= 2) ? true : false);
                                        ColorInStar(mivStar3, (mAppointment.ReviewRating >= 3) ? true : false);
                                        ColorInStar(mivStar4, (mAppointment.ReviewRating >= 4) ? true : false);
                                        ColorInStar(mivStar5, (mAppointment.ReviewRating == 5) ? true : false);

                                        if (!string.IsNullOrWhiteSpace(mAppointment.ReviewComments))
                                        {
                                            mtvRatingComment.Visibility = ViewStates.Visible;
                                            // Review text is shown, wrapped in double quotes, only
                                            // when it has non-blank content.
                                            mtvRatingComment.Text = "\"" + mAppointment.ReviewComments + "\"";
                                            mtvRatingComment.Type = LabelType.SubtitleText;
                                        }
                                        mListView.AddFooterView(mReviewViewGroup);
                                    }
                                }

                            }
                            else if (mPageStatus == PageStatus.Cancelled)
                            {
                                shouldDisableChatSend = true;

                                mllClosedButtons.Visibility = ViewStates.Visible;
                                mllConfirmedButtons.Visibility = ViewStates.Gone;
                                mllRequestButtons.Visibility = ViewStates.Gone;

                                string statusLabel = AppLocalization.Labels.appt_status_cancelled;
                                // No-show cancellations add the no-show label to the cancelled
                                // banner.
                                if (mAppointment.IsNoShow)
                                {
                                    statusLabel = statusLabel + " - " + AppLocalization.Labels.appt_noShow;
                                }

                                mtvPageStatus.Visibility = ViewStates.Visible;
                                mtvPageStatus.SetBackgroundColor(theme.BGError);
                                var cancelledMessage = string.Format(AppLocalization.Messages.appt_edit_sentForApproval, mAppointment.Client.FirstName);
                                mtvPageStatus.Text = statusLabel;

                            }
                            break;
                    }

                    // The chat tab appears only when the company has in-app chat, the status
                    // allows chat, the appointment is a service appointment and the signed-in user
                    // is its assigned staff member.
                    if (BookItApp.CurrentUser != null && BookItApp.CurrentCompany != null)
                    {
                        if (BookItApp.CurrentCompany.HasInAppChat == true)
                        {
                            if (shouldAllowChat == true)
                            {
                                if (mAppointment.IsServiceAppointment)
                                {
                                    if (BookItApp.CurrentUser.UserId == mAppointment.Staff.EmployeeId)
                                    {
                                        mllControlTabs.Visibility = ViewStates.Visible;

                                        if (mChatFragment != null)
                                        {
                                            // On the first pass from OnViewCreated the chat
                                            // fragment does not exist yet, so its send state is
                                            // applied on later passes.
                                            mChatFragment.SetDisableSend(shouldDisableChatSend);
                                        }
                                        SetChatTabIconView(mActivity, mAppointment.UnreadChatCount);

                                        // Opening on chat selects the chat tab only once the chat
                                        // frame holds the fragment's view. Until then the details
                                        // tab stays selected.
                                        if (mOpenOnChatWindow == true)
                                        {
                                            SetupChatWindow();
                                            if (mChatFrame.ChildCount > 0)
                                            {
                                                var tab = mtlControlTabs.GetTabAt((int)DetailsSegmentControlIndex.Chat);
                                                tab.Select();
                                                SetupChatWindow();
                                                SelectChatTab();

                                                mChatFrame.Invalidate();
                                                mChatFragment.View.Invalidate();
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }



                // For appointments still open, a delinquent flag replaces any banner text set
                // above with a payment-required error.
                if (mAppointment.Status != (int)APPAppointmentItem._Status.cancelled && mAppointment.Status != (int)APPAppointmentItem._Status.complete)
                {
                    if (mAppointment.IsDelinquent == true)
                    {
                        mtvPageStatus.Visibility = ViewStates.Visible;
                        mtvPageStatus.SetBackgroundColor(theme.BGError);
                        mtvPageStatus.Text = AppLocalization.Messages.appt_client_error_paymentRequired;
                    }
                }

            }
            // These resets run after the status branches, so reschedule, both edit buttons, and
            // the closed and edit groups end up hidden whatever the branches showed.
            mBtnReschedule.Visibility = ViewStates.Gone;
            mBtnEditConfirmed.Visibility = ViewStates.Gone;
            mBtnEditRequest.Visibility = ViewStates.Gone;
            mllClosedButtons.Visibility = ViewStates.Gone;
            mllEditButtons.Visibility = ViewStates.Gone;

            // Appointments that are bookable only externally get no action groups at all.
            if (mAppointment.ExternalBookableOnly)
            {
                mllCompleteButtons.Visibility = ViewStates.Gone;
                mllConfirmedButtons.Visibility = ViewStates.Gone;
                mllClosedButtons.Visibility = ViewStates.Gone;
                mllRequestButtons.Visibility = ViewStates.Gone;
                mllEditButtons.Visibility = ViewStates.Gone;

            }
            mInitConfigureDone = true;
            // Sub-statuses are drawn last, so a client-cancelled banner from them overrides the
            // banners set above.
            ConfigureSubStatuses();
        }

        /// <summary>
        /// Redraws the sub-status row from mAppointment.SubStatusDates via SubstatusHelper. The
        /// container is hidden first and stays hidden when there are no dates or the flags say not
        /// to show. When the client cancelled, the page banner shows the cancel label instead of
        /// the row. Otherwise each status present gets its label, date and an icon found by
        /// lowercased drawable name and tinted with its hex colour, and check-in appears when
        /// prompted.
        /// </summary>
        void ConfigureSubStatuses()
        {
            try
            {
                llSubStatusContainer.Visibility = ViewStates.Gone;
                if (mAppointment.SubStatusDates == null)
                {
                    return;
                }
                ApptSubStatusFlags subFlags = SubstatusHelper.GeSubStatusFlags(mAppointment.SubStatusDates);
                if (subFlags.ShouldShowStatus)
                {
                    if (!subFlags.ClientCancelled)
                    {
                        llSubStatusContainer.Visibility = ViewStates.Visible;
                        llSubstatus1.Visibility = ViewStates.Gone;
                        llSubstatus2.Visibility = ViewStates.Gone;
                        llSubstatusCheckIn.Visibility = ViewStates.Gone;

                        if (subFlags.Status1 != null)
                        {
                            //Set Check 1
                            tvStatusLabel1.Text = subFlags.Status1.StatusLabel;
                            // GetIdentifier yields 0 for an unknown name. GetDrawable then throws,
                            // the catch below reports the error, and the row is hidden.
                            int status1ResourceIndex = mActivity.Resources.GetIdentifier(subFlags.Status1.IconName.ToLower(), "drawable", mActivity.PackageName);
                            // Mutate gives this icon its own drawable state, so the tint does not
                            // spread to other uses of the same resource.
                            var Status1Icon = mActivity.GetDrawable(status1ResourceIndex).Mutate();
                            Status1Icon.SetColorFilter(Color.ParseColor(subFlags.Status1.IconColorHex), PorterDuff.Mode.SrcIn);
                            ivStatusIcon1.SetImageDrawable(Status1Icon);
                            tvStatusDate1.Text = subFlags.Status1.StatusDateString;

                            llSubstatus1.Visibility = ViewStates.Visible;
                        }
                        if (subFlags.Status2 != null)
                        {
                            //Set Check 2
                            tvStatusLabel2.Text = subFlags.Status2.StatusLabel;
                            int status2ResourceIndex = mActivity.Resources.GetIdentifier(subFlags.Status2.IconName.ToLower(), "drawable", mActivity.PackageName);
                            var Status2Icon = mActivity.GetDrawable(status2ResourceIndex).Mutate();
                            Status2Icon.SetColorFilter(Color.ParseColor(subFlags.Status2.IconColorHex), PorterDuff.Mode.SrcIn);
                            ivStatusIcon2.SetImageDrawable(Status2Icon);
                            tvStatusDate2.Text = subFlags.Status2.StatusDateString;

                            llSubstatus2.Visibility = ViewStates.Visible;
                        }
                        if (subFlags.PromptCheckIn)
                        {
                            llSubstatusCheckIn.Visibility = ViewStates.Visible;
                            btnCheckIn.IsPrimary = true;
                            btnCheckIn.Text = subFlags.CheckInButtonText;
                        }
                    }
                    else
                    {
                        mtvPageStatus.Visibility = ViewStates.Visible;
                        mtvPageStatus.SetBackgroundColor(BookItApp.Theme.BGError);
                        mtvPageStatus.Text = subFlags.ClientCancelLabel;
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                llSubStatusContainer.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Filled stars take the theme primary colour at full opacity; empty ones take the pending
        /// colour at 20% opacity. The drawable is mutated so each star's tint stays independent.
        /// </summary>
        void ColorInStar(ImageView imageView, bool pShouldFillIn)
        {
            var tintableIcon = imageView.Drawable.Mutate();
            if (pShouldFillIn)
            {
                tintableIcon.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn));
                imageView.Alpha = 1;
            }
            else
            {
                imageView.Alpha = 0.2f;
                tintableIcon.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.BGPending, PorterDuff.Mode.SrcIn));
            }
            imageView.SetImageDrawable(tintableIcon);

        }

        /// <summary>
        /// Selecting the tab fires ToggleDetailsSegmentControl, which does the actual switching.
        /// </summary>
        public void OpenChatTab()
        {
            var tab = mtlControlTabs.GetTabAt((int)DetailsSegmentControlIndex.Chat);
            tab.Select();
        }

        /// <summary>
        /// Offers to reload the appointment after a notification, unless the activity is finishing.
        /// "Ignore" does nothing. "Refresh" fetches the appointment, rebuilds it with
        /// CopyFromReturn so local photos and add-ons survive, applies the reply's quote and
        /// rebuilds the page. Errors appear as toasts.
        /// </summary>
        public void PromptRefreshAppointment(string subject, string body)
        {
            if (!mActivity.IsFinishing)
            {
                mActivity.Alert(subject, body, AppLocalization.Labels.common_ignore, AppLocalization.Labels.common_refreshPage, () =>
                {

                }, () =>
                {
                    ShowLoading();
                    ThreadPool.QueueUserWorkItem(async (state) =>
                    {
                        var handler = new WebHandler();
                        var ret = await handler.GetAppointment(BookItApp.Auth, mAppointment.AppointmentId);
                        mActivity.RunOnUiThread(() =>
                        {
                            HideLoading();
                            if (ret != null)
                            {
                                if (ret.Success && ret.Appointments.Count > 0)
                                {
                                    mAppointment = CopyFromReturn(mAppointment, ret.Appointments[0]);
                                    mAppointment.ApplyQuoteItem(ret.AppointmentQuote);
                                    RefreshPage();
                                }
                                else
                                {
                                    mActivity.ToastMessage(ret.Message, ToastMessageStatus.Error);
                                }
                            }
                            else
                            {
                                mActivity.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                            }
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Single entry point for redrawing: status first, then a new pricing adapter, then layout.
        /// The order matters because ConfigurePage reads mPageStatus, and callers such as
        /// DownloadNeededData update mPricingAdapter right after. Before the views are initialized
        /// it does nothing.
        /// </summary>
        public void RefreshPage(bool pShouldEdit = false)
        {
            if (mViewsInitialized)
            {
                UpdatePageStatus(pShouldEdit);
                ReloadPricingTable();
                ConfigurePage();
            }
        }
        /// <summary>
        /// Creates a new adapter every time over a one-item list holding the appointment's pricing
        /// details, so the adapter always follows the current mAppointment object.
        /// </summary>
        public void ReloadPricingTable()
        {
            mPricingAdapter = new PricingAdapter(mActivity, new List<APPPricingDetails>() { mAppointment.PricingDetails }, mAppointment.Status, mAppointment.PaymentTransaction, this);
            mListView.Adapter = mPricingAdapter;
            mPricingAdapter.NotifyDataSetChanged();
        }
        /// <summary>
        /// Loads the client on a worker thread from the local user service, with children. If that
        /// throws or returns null, a minimal user is built from the appointment's client name and
        /// id. The summary is then drawn on the UI thread, replacing any existing child. The staff
        /// photo is fetched afterwards when the appointment has staff.
        /// </summary>
        public void SetupClientDetails()
        {
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var pvc = await APPUserService.NewService();
                APPUser client = null;

                try
                {
                    client = await pvc.GetWithChildren(mAppointment.ClientId, true);
                }
                catch (Exception e)
                {
                }

                if (client == null)
                {
                    client = new APPUser();
                    client.FirstName = mAppointment.Client.FirstName;
                    client.LastName = mAppointment.Client.LastName;
                    client.UserId = mAppointment.Client.UserId;
                }

                mActivity.RunOnUiThread(() =>
                {
                    if (client != null)
                    {
                        if (mllClientDetail.ChildCount > 0)
                        {
                            mllClientDetail.RemoveAllViews();
                        }

                        // The client layout is inflated without a parent and handed to
                        // ClientSummaryDetailView with the client before it is attached.
                        ViewGroup vg = (ViewGroup)LayoutInflater.From(mActivity).Inflate(Resource.Layout.clipping_client_details, null);
                        ClientSummaryDetailView clientSummaryDetailView = new ClientSummaryDetailView(mActivity, vg, client, true);
                        mllClientDetail.AddView(vg);
                    }
                });
                if (mAppointment.Staff != null)
                {
                    await TryDownloadStaffPhoto();
                }

            });
        }

        /// <summary>
        /// Downloads the assigned staff member's profile photo and, when one comes back, stores it
        /// on the local user record and in BookItApp.AllStaff. The local record is updated only if
        /// it already exists, preferring a fuller copy with children when available. In AllStaff
        /// the user replaces the entry with the same UserId or is appended; a null list is created
        /// holding just this user. Errors are swallowed.
        /// </summary>
        public async Task TryDownloadStaffPhoto()
        {
            try
            {
                WebHandler handler = new WebHandler();
                var ret = await handler.GetProfilePhotoFor(BookItApp.Auth, mAppointment.Staff.EmployeeId);
                if (ret != null && ret.Success)
                {
                    if (!string.IsNullOrEmpty(ret.Users[0].Photo))
                    {
                        byte[] userPhotoBytes = Convert.FromBase64String(ret.Users[0].Photo);

                        //Update local data in background
                        var apptUserService = await APPUserService.NewService();
                        try
                        {
                            var existingUser = await apptUserService.Get(x => x.UserId == mAppointment.Staff.EmployeeId);
                            if (existingUser != null)
                            {
                                var dwnloadedUser = await apptUserService.GetWithChildren(mAppointment.Staff.EmployeeId, true);
                                if (dwnloadedUser != null)
                                {
                                    existingUser = dwnloadedUser;
                                }

                                existingUser.Photo = userPhotoBytes;
                                await apptUserService.InsertOrUpdateUserData(existingUser, false);
                                if (BookItApp.AllStaff != null)
                                {
                                    var index = BookItApp.AllStaff.FindIndex(x => x.UserId == existingUser.UserId);
                                    if (index != -1 & BookItApp.AllStaff.Count > index)
                                    {
                                        BookItApp.AllStaff[index] = existingUser;
                                    }
                                    else
                                    {
                                        BookItApp.AllStaff.Add(existingUser);
                                    }
                                }
                                else
                                {
                                    BookItApp.AllStaff = new List<APPUser>() { existingUser };
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }

                        userPhotoBytes = null;
                        apptUserService = null;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Rebuilds the header stack above the pricing list. The stack is created and added as a
        /// list header when missing, then emptied and refilled with the service detail view, an
        /// optional reopen button, add-ons and forms. Because the stack is cleared each time, every
        /// later row must be re-added by the calls at the end.
        /// </summary>
        public void SetupServiceDetails()
        {
            // A header count of zero means the stack is not attached to this list view, so a new
            // stack is created and added.
            if (mllServiceStack == null || mListView.HeaderViewsCount == 0)
            {
                mllServiceStack = new LinearLayout(mActivity);
                mllServiceStack.SetPadding(0, 0, 0, 0);
                mllServiceStack.Orientation = Orientation.Vertical;
                mListView.AddHeaderView(mllServiceStack);
            }

            if (mllServiceStack.ChildCount > 0)
            {
                mllServiceStack.RemoveAllViews();
            }

            mServiceDetailViews = new List<ServiceDetailView>();

            ViewGroup vg = (ViewGroup)LayoutInflater.From(mActivity).Inflate(Resource.Layout.clipping_service_details, null);
            // The detail view is kept in the row's Tag and in mServiceDetailViews; both are
            // rebuilt on every call.
            var serviceDetail = new ServiceDetailView(mActivity, vg, mAppointment, null, this);
            vg.Tag = serviceDetail;
            mllServiceStack.AddView(vg);
            mServiceDetailViews.Add(serviceDetail);

            // Cancelled appointments get a reopen button for users allowed to cancel, unless the
            // appointment is bookable only externally. Reopening happens only after a
            // confirmation.
            if (mAppointment.Status == (int)APPAppointmentItem._Status.cancelled)
            {
                if (BookItApp.CurrentUser.Permissions != null || BookItApp.CurrentUser.IsZero)
                    if (BookItApp.CurrentUser.IsZero || (((UserPermissions)BookItApp.CurrentUser.Permissions).HasFlag(UserPermissions.CancelAppointment)))
                        if (!mAppointment.ExternalBookableOnly)
                        {
                            LinearLayout.LayoutParams clippingStackLp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            int buttonContainerPadding = (int)StaticHelper.ConvertDpToPixels(16, mActivity);
                            // 16dp side and bottom margins and a 40dp gap above separate the
                            // button from the service details.
                            clippingStackLp.SetMargins(buttonContainerPadding, (int)StaticHelper.ConvertDpToPixels(40, mActivity), buttonContainerPadding, buttonContainerPadding);

                            LoadingButton button = new LoadingButton(mActivity);
                            button.LayoutParameters = clippingStackLp;
                            button.SetLannenixPrimary();
                            button.Text = AppLocalization.Labels.appt_reopen_appt;

                            button.Click += (s, e) =>
                            {
                                mActivity.Alert(AppLocalization.Labels.appt_reopen_appt, AppLocalization.Messages.appt_reopen_appt_prompt, AppLocalization.Labels.common_cancel, AppLocalization.Labels.common_confirmBtn, () =>
                                {

                                }, () =>
                                {
                                    ReopenCancelledAppointment(button);
                                });
                            };
                            mllServiceStack.AddView(button);
                        }
            }

            SetAddOnsStack(mAppointment);
            SetFormsList();
        }
        /// <summary>
        /// Selects the details tab if another tab is showing. Through the tab handler, this brings
        /// back the list and the action buttons; actions call it before showing a loading button.
        /// </summary>
        void SwitchViewToDetails()
        {
            if (mtlControlTabs.SelectedTabPosition != (int)DetailsSegmentControlIndex.Details)
            {
                TabLayout.Tab chatOption = mtlControlTabs.GetTabAt((int)DetailsSegmentControlIndex.Details);
                chatOption.Select();
            }
        }
        /// <summary>
        /// Reopens a cancelled appointment on the server, using the button from SetupServiceDetails
        /// as the loading indicator. Success replaces the appointment, applies its first quote item
        /// when a quote came back, toasts, refreshes and broadcasts. Failures alert with the server
        /// message or a connection error.
        /// </summary>
        void ReopenCancelledAppointment(LoadingButton pBtn)
        {
            SwitchViewToDetails();
            var request = new AppointmentUpdateRequest();
            request.AppointmentId = mAppointment.AppointmentId;
            pBtn.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.ReopenCancelledAppointment(BookItApp.Auth, mAppointment.AppointmentId);
                mActivity.RunOnUiThread(() =>
                {
                    pBtn.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            mAppointment = new APPAppointmentItem(ret.Appointments.First());
                            if (ret.Appointments[0].Quote != null)
                            {
                                mAppointment.ApplyQuoteItem(ret.Appointments[0].Quote.Items.First());
                            }
                            mActivity.ToastMessage(AppLocalization.Messages.appt_appointment_reopened_success, ToastMessageStatus.Success);
                            RefreshPage();
                            TriggerUpdateBroadcast();

                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }
        /// <summary>
        /// Appends add-on rows to mllServiceStack after a 16dp spacer. Each selected add-on becomes
        /// a row with its name, price, optional photo, and a grey quantity badge when quantity is
        /// above zero. For appointments neither complete nor cancelled that have available add-ons,
        /// a choose-add-ons link is added that opens AddOnsSelectionFragment on the back stack.
        /// </summary>
        public void SetAddOnsStack(APPAppointmentItem pItem)
        {
            var inflater = LayoutInflater.From(mActivity);
            int cellPadding = (int)StaticHelper.ConvertDpToPixels(16, mActivity);

            var blankCell = new View(mActivity);
            blankCell.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, cellPadding);
            // The spacer is added null-conditionally. SetupServiceDetails creates the stack before
            // calling this, and the rows below add to it directly.
            mllServiceStack?.AddView(blankCell);

            if (pItem.SelectedAddOns != null)
            {
                int packId = 0;
                foreach (var x in pItem.SelectedAddOns)
                {
                    ViewGroup savedPackageView = (ViewGroup)inflater.Inflate(Resource.Layout.clipping_service_with_info, null);

                    var ivPhoto = savedPackageView.FindViewById<ImageView>(Resource.Id.ivPhoto);
                    var tvServiceName = savedPackageView.FindViewById<ThemeTextView>(Resource.Id.tvServiceName);
                    var tvServiceTotal = savedPackageView.FindViewById<ThemeTextView>(Resource.Id.tvServiceTotal);
                    var tvChange = savedPackageView.FindViewById<Button>(Resource.Id.tvChange);



                    tvServiceName.Type = LabelType.TitleText;
                    tvServiceTotal.Type = LabelType.SubtitleText;

                    tvServiceName.Text = x.Name;
                    tvServiceTotal.Text = x.Price.GetCurrency();
                    tvChange.Visibility = ViewStates.Gone;
                    savedPackageView.FindViewById<View>(Resource.Id.vViewCenter).Visibility = ViewStates.Gone;

                    if (!string.IsNullOrEmpty(x.Photo))
                    {
                        ivPhoto.Visibility = ViewStates.Visible;
                        // Base64 decoding happens here on the UI thread. The bitmap decode runs on
                        // a new thread and posts its result back; a null bitmap leaves the image
                        // empty.
                        var imageBitmap = Convert.FromBase64String(x.Photo);

                        new Thread(new ThreadStart(() =>
                        {
                            Bitmap localBmp = BitmapFactory.DecodeByteArray(imageBitmap, 0, imageBitmap.Length);
                            mActivity.RunOnUiThread(() =>
                            {
                                if (localBmp != null)
                                {
                                    ivPhoto.SetImageBitmap(localBmp);
                                }

                            });
                        })).Start();
                    }
                    else
                    {
                        ivPhoto.Visibility = ViewStates.Gone;
                    }

                    var tvQuantity = savedPackageView.FindViewById<ThemeTextView>(Resource.Id.tvQuantity);
                    tvQuantity.Visibility = ViewStates.Gone;
                    if (x.QuantityPurchased > 0)
                    {
                        tvQuantity.Visibility = ViewStates.Visible;
                        tvQuantity.Text = x.QuantityPurchased.ToString();
                        GradientDrawable shape = new GradientDrawable();
                        shape.SetColor((int)AndroidColor.ParseColor("#F1F1F1"));
                        shape.SetShape(ShapeType.Oval);
                        tvQuantity.Background = shape;
                        tvQuantity.SetTextColor(AndroidColor.Black);
                        tvQuantity.Type = LabelType.SubtitleText;
                        tvQuantity.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(12, mActivity));
                    }
                    mllServiceStack.AddView(savedPackageView);
                    packId++;
                }
            }
            if (pItem.Status != (int)APPAppointmentItem._Status.complete && pItem.Status != (int)APPAppointmentItem._Status.cancelled)
            {
                if (pItem.AvailableAddOns != null)
                {
                    // Available add-ons are copied into a new list. Entries that are also selected
                    // take the selected name, price and quantity, matched by AddOnId, so the
                    // selection screen starts from the current choices.
                    List<BIAddOn> availableAddOns = new List<BIAddOn>();
                    if (pItem.AvailableAddOns.Count > 0)
                    {
                        availableAddOns = pItem.AvailableAddOns.ToList();
                        if (pItem.SelectedAddOns != null)
                        {
                            foreach (var availAddOn in availableAddOns)
                            {
                                var idInSelectedAddOns = pItem.SelectedAddOns.FindIndex(x => x.AddOnId == availAddOn.AddOnId);

                                if (idInSelectedAddOns >= 0)
                                {
                                    availAddOn.Name = pItem.SelectedAddOns[idInSelectedAddOns].Name;
                                    availAddOn.Price = pItem.SelectedAddOns[idInSelectedAddOns].Price;
                                    availAddOn.QuantityPurchased = pItem.SelectedAddOns[idInSelectedAddOns].QuantityPurchased;
                                }
                            }
                        }

                    }

                    if (availableAddOns.Count > 0)
                    {
                        LinearLayout.LayoutParams addOnLp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        addOnLp.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, mActivity));

                        SpannableStringBuilder str = new SpannableStringBuilder();

                        string addOnLabel = "+ " + AppLocalization.Labels.appt_ChooseAddOns;
                        // Label choice: with nothing selected the choose label shows. With
                        // selections, an existing appointment (id above zero) shows the reselect
                        // label; otherwise the add-more-or-change text shows.
                        if (pItem.SelectedAddOns != null && pItem.SelectedAddOns.Count > 0)
                        {
                            if (pItem.AppointmentId > 0)
                            {
                                addOnLabel = "+ " + AppLocalization.Labels.appt_reselectAddOns;
                            }
                            else
                            {
                                addOnLabel = "+ " + AppLocalization.Labels.common_addMore + " / Change";
                            }
                        }

                        // The whole label is black and set in the theme subtitle font, through
                        // spans covering its full length.
                        SpannableString bookAddOnStr = new SpannableString(@addOnLabel);
                        bookAddOnStr.SetSpan(new ForegroundColorSpan(AndroidColor.Black), 0, bookAddOnStr.Length(), 0);
                        bookAddOnStr.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, bookAddOnStr.Length(), 0);

                        str.Append(bookAddOnStr);

                        var addOnButton = new TextView(mActivity);
                        addOnButton.LayoutParameters = addOnLp;

                        addOnButton.SetPadding(cellPadding, cellPadding, cellPadding, cellPadding);
                        addOnButton.TextFormatted = str;
                        addOnButton.Clickable = true;
                        addOnButton.Enabled = true;

                        LocalOnClickListener addOnButtonClick = new LocalOnClickListener();
                        addOnButtonClick.HandleOnClick = () =>
                        {
                            var transaction = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                            var fragment = new AddOnsSelectionFragment(this, pItem, availableAddOns);
                            transaction.Replace(Resource.Id.flScheduleActivity, fragment);
                            // Added to the back stack so pressing back returns to this screen.
                            transaction.AddToBackStack("addOnsFragment");
                            transaction.Commit();
                        };

                        addOnButton.SetOnClickListener(addOnButtonClick);

                        mllServiceStack.AddView(addOnButton);

                        View dividerView = new View(mActivity);
                        dividerView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1);
                        dividerView.Alpha = 0.5f;
                        dividerView.SetBackgroundColor(AndroidColor.LightGray);
                        mllServiceStack.AddView(dividerView);
                    }
                }
            }
        }

        /// <summary>
        /// Sends add-on changes from the selection screen to the server in a fixed order: added,
        /// then changed, then deleted, skipping empty lists. With all three empty nothing happens.
        /// Each reply is applied to mAppointment on the UI thread while the worker waits on a reset
        /// event, so the next request starts only after the previous result is in place. A later
        /// failure overwrites an earlier message, so only the last error shows. One added and two
        /// deleted items make two calls.
        /// </summary>
        public void SelectAddOnsForExistingAppointment(List<BIAddOn> added, List<BIAddOn> deleted, List<BIAddOn> changed)
        {
            if (mAppointment.SelectedAddOns == null)
            {
                mAppointment.SelectedAddOns = new List<BIAddOn>();
            }

            if (added.Count > 0 || changed.Count > 0 || deleted.Count > 0)
            {
                var errorMessage = "";
                ProgressDialog progressDialog = new ProgressDialog(mActivity);
                progressDialog = StaticHelper.GetLoadingDialog(mActivity);
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    WebHandler handler = new WebHandler();

                    if (added.Count > 0)
                    {
                        ManualResetEventSlim mreOne = new ManualResetEventSlim(false);
                        var addedRet = await handler.AppendAddOnToAppointment(BookItApp.Auth, mAppointment.AppointmentId, added);

                        mActivity.RunOnUiThread(() =>
                        {
                            if (addedRet != null)
                            {
                                if (addedRet.Success)
                                {
                                    var returned = addedRet.Appointments[0];
                                    mAppointment = CopyFromReturn(mAppointment, returned);
                                    // The reply's quote is applied only when present, after
                                    // CopyFromReturn has kept the local photos and add-ons.
                                    if (addedRet.AppointmentQuote != null)
                                    {
                                        mAppointment.ApplyQuoteItem(addedRet.AppointmentQuote);
                                    }
                                    TriggerUpdateBroadcast();
                                }
                                else
                                {
                                    errorMessage = addedRet.Message;
                                }
                            }
                            else
                            {
                                errorMessage = AppLocalization.Labels.common_connectionError;
                            }
                            mreOne.Set();
                        });
                        mreOne.Wait();
                    }
                    if (changed.Count > 0)
                    {
                        ManualResetEventSlim mreTwo = new ManualResetEventSlim(false);
                        var changedRet = await handler.ChangeAppointmentAddOns(BookItApp.Auth, mAppointment.AppointmentId, changed);


                        mActivity.RunOnUiThread(() =>
                        {
                            if (changedRet != null)
                            {
                                if (changedRet.Success)
                                {
                                    var returned = changedRet.Appointments[0];
                                    mAppointment = CopyFromReturn(mAppointment, returned);
                                    if (changedRet.AppointmentQuote != null)
                                    {
                                        mAppointment.ApplyQuoteItem(changedRet.AppointmentQuote);
                                    }
                                    TriggerUpdateBroadcast();
                                }
                                else
                                {
                                    errorMessage = changedRet.Message;
                                }
                            }
                            else
                            {
                                errorMessage = AppLocalization.Labels.common_connectionError;
                            }

                            mreTwo.Set();
                        });

                        mreTwo.Wait();
                    }

                    if (deleted.Count > 0)
                    {
                        ManualResetEventSlim mreThree = new ManualResetEventSlim(false);
                        var deletedRet = await handler.RemoveAddOnFromAppointment(BookItApp.Auth, mAppointment.AppointmentId, deleted);
                        mActivity.RunOnUiThread(() =>
                        {
                            if (deletedRet != null)
                            {
                                if (deletedRet.Success)
                                {
                                    var returned = deletedRet.Appointments[0];
                                    mAppointment = CopyFromReturn(mAppointment, returned);
                                    if (deletedRet.AppointmentQuote != null)
                                    {
                                        mAppointment.ApplyQuoteItem(deletedRet.AppointmentQuote);
                                    }
                                }
                                else
                                {
                                    errorMessage = deletedRet.Message;
                                }
                            }
                            else
                            {
                                errorMessage = AppLocalization.Labels.common_connectionError;
                            }

                            mreThree.Set();
                        });
                        mreThree.Wait();
                    }

                    // The page is rebuilt whether or not a step failed, so partial successes still
                    // show.
                    mActivity.RunOnUiThread(() =>
                    {
                        progressDialog.Dismiss();
                        RefreshPage();

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            mActivity.Alert(AppLocalization.Labels.common_error, errorMessage);
                        }
                        else
                        {
                            mActivity.ToastMessage(AppLocalization.Messages.appt_update_success, ToastMessageStatus.Success);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Adds the forms list to mllServiceStack and, when the company has the forms designer, an
        /// assign-form pill. The list view and adapter are created once and then reused: later
        /// calls update the adapter's source and re-add the same list view. This works because
        /// SetupServiceDetails has just emptied the stack. Nothing is added when the appointment
        /// has no forms.
        /// </summary>
        public void SetFormsList()
        {
            if (mAppointment.Forms != null)
            {
                if (mAppointment.Forms.Count > 0)
                {


                    if (mFormsListView == null || mFormsAdapter == null)
                    {
                        mFormsListView = new WrappableListView(mActivity);
                        LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        mFormsListView.LayoutParameters = lp;
                        mFormsAdapter = new FormsAdapter(mActivity, mAppointment.Forms, AppLocalization.Labels.form_forms_required);
                        mFormsListView.Adapter = mFormsAdapter;

                        mllServiceStack.AddView(mFormsListView);
                    }
                    else
                    {
                        mFormsAdapter.SetSource(mAppointment.Forms, AppLocalization.Labels.form_forms_required);
                        mFormsAdapter.NotifyDataSetChanged();
                        mllServiceStack.AddView(mFormsListView);
                    }

                    LinearLayout buttonFrame = new LinearLayout(mActivity);
                    buttonFrame.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);


                    if (BookItApp.CurrentCompany.HasFormsDesigner)
                    {
                        var btnAssignForm = new Button(mActivity);
                        btnAssignForm.Text = "+ " + AppLocalization.Labels.form_assign_form.ToLower();
                        btnAssignForm.StyleAsPill(mActivity);
                        var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, (int)StaticHelper.ConvertDpToPixels(40, mActivity));
                        lp.MarginStart = (int)StaticHelper.ConvertDpToPixels(16, mActivity);
                        btnAssignForm.LayoutParameters = lp;
                        btnAssignForm.Click += (s, e) =>
                        {
                            // Opens the assign-form screen for this client and appointment,
                            // passing the client's first and last name joined by a space.
                            AssignFormActivity.OpenActivity(mActivity, mAppointment.ClientId, mAppointment.Client.FirstName + " " + mAppointment.Client.LastName, mAppointment.AppointmentId, true);
                        };
                        buttonFrame.AddView(btnAssignForm);

                        mllServiceStack.AddView(buttonFrame);
                    }
                    // Requests a new layout so the list header grows to fit the rows just added.
                    View.RequestLayout();
                    View.Invalidate();
                    mllServiceStack.Invalidate();
                }
            }
        }
        /// <summary>
        /// Late completion runs the same balance check and payment choices as a normal completion,
        /// with IsLate set.
        /// </summary>
        void MarkClientAsLate(object sender, EventArgs e)
        {
            TryCompleteAppointment(mBtnLate, true, false, () =>
            {
                mActivity.ToastMessage(AppLocalization.Messages.appt_complete_late, ToastMessageStatus.Success);
                // The toast and refresh run from CompleteAppointment's success path, after
                // mAppointment already holds the reply.
                RefreshPage();
            });
        }
        void MarkComplete(object sender, EventArgs e)
        {
            TryCompleteAppointment(mBtnComplete, false, false, () =>
            {
                mActivity.ToastMessage(AppLocalization.Messages.appt_complete_success, ToastMessageStatus.Success);
                RefreshPage();
            });
        }
        /// <summary>
        /// Confirms a no-show, then applies the same cancellation-charge rule as
        /// TryCancelAppointment: past the cutoff with an agreed and required charge, "no" closes
        /// without charging and "yes" charges first. The no-show itself skips the balance check and
        /// completes directly with IsNoShow set.
        /// </summary>
        void TryMarkClientAsNoShow(object sender, EventArgs e)
        {
            var message = AppLocalization.Messages.appt_closeNoShow_prompt;

            mActivity.Alert(AppLocalization.Labels.common_areYouSure, message, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, () =>
            {

            }, () =>
            {
                //determine if price is to be paid upon cancelling
                var cancelOpts = mAppointment.CancellationOptions;
                var cutoffStartTime = mAppointment.AppointmentDate.Date + mAppointment.TimeFrom;
                if (cancelOpts.CancellationToBeAgreed && cancelOpts.CancellationAcceptanceRequired && DateTime.Now > cutoffStartTime.AddHours(-cancelOpts.CancellationTimeHrs)) //time is now beyond the cutoff time
                {
                    var title = AppLocalization.Labels.appt_cancellationPeriod_penalty_title;
                    var m = string.Format(AppLocalization.Messages.appt_admin_cancel_cancellationPeriod_prompt, cancelOpts.CancellationTimeHrs.ToString("N0"), cancelOpts.CancellationCharge.ToString("C"));

                    mActivity.Alert(title, m, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, () =>
                    {
                        MarkClientAsNoShow();
                    }, () =>
                    {
                        PayForCancel(() =>
                        {
                            MarkClientAsNoShow();
                        });
                    });
                }
                else
                {
                    MarkClientAsNoShow();
                }
            });
        }
        void MarkClientAsNoShow()
        {
            CompleteAppointment(mBtnNoShow, false, true, () =>
            {
                mActivity.ToastMessage(AppLocalization.Messages.appt_closed_noShow, ToastMessageStatus.Success);
                RefreshPage();
            });
        }
        /// <summary>
        /// Checks the outstanding balance before completing. With no balance, the user confirms and
        /// completion runs with no payment details. With a balance, a dialog offers to abandon, to
        /// record a payment made elsewhere, or, when the client has stored payment methods, to
        /// charge a card on file. The returned balance is written into PricingDetails so the card
        /// path can show and charge it.
        /// </summary>
        void TryCompleteAppointment(LoadingButton pButton, bool pIsLate, bool pIsNoShow, Action pSuccessHandler)
        {
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.HasBalance(BookItApp.Auth, mAppointment.AppointmentId);
                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            if (ret.HasBalance)
                            {
                                // The balance captured here is passed unchanged to each
                                // paid-elsewhere choice as the external amount.
                                var balance = ret.Balance;
                                mAppointment.PricingDetails.Balance = balance;
                                var msg = AppLocalization.Messages.appt_complete_prompt + " ";
                                msg += string.Format(AppLocalization.Messages.appt_comple_clientNotPaid, mAppointment.Client.FirstName + " " + mAppointment.Client.LastName,
                                    mAppointment.PricingDetails.Balance.GetCurrency());
                                var dialog = new AlertDialog.Builder(mActivity);
                                var alert = dialog.Create();
                                alert.SetTitle(AppLocalization.Labels.appt_complete_clientNotPaid);
                                alert.SetMessage(msg);
                                alert.SetButton(AppLocalization.Labels.appt_complete_nevermind, (c, ev) =>
                                {

                                });

                                // Paid-elsewhere list: positions 0 to 5 map, in the same order, to
                                // the external payment methods, each completing with the full
                                // balance as the external amount. Position 6 is cancel and does
                                // nothing.
                                alert.SetButton2(AppLocalization.Labels.appt_payment_clientPaidElsewhere, (c, ev) =>
                                {
                                    var methodDialog = new AlertDialog.Builder(mActivity);
                                    methodDialog.SetTitle(AppLocalization.Messages.appt_complete_howClientPaid_prompt + " " + balance.GetCurrency());
                                    var itms = new List<string>() {
AppLocalization.Labels.appt_payment_cash,
"Visa",
"Mastercard",
"Amex",
"Debit",
AppLocalization.Labels.appt_payment_payApp,
AppLocalization.Labels.common_cancel};
                                    EventHandler<DialogClickEventArgs> OnClick = (s, o) =>
                                    {
                                        switch (o.Which)
                                        {
                                            case 0:
                                                //Cash
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.Cash, balance);
                                                }
                                                break;
                                            case 1:
                                                //Visa
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.Visa, balance);
                                                }
                                                break;
                                            case 2:
                                                //Mastercard
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.Mastercard, balance);
                                                }
                                                break;
                                            case 3:
                                                //Amex
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.Amex, balance);
                                                }
                                                break;
                                            case 4:
                                                //Debit
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.Debit, balance);
                                                }
                                                break;
                                            case 5:
                                                //PayApp
                                                {
                                                    CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", ExternalPaymentMethods.PayApp, balance);
                                                }
                                                break;
                                            case 6:
                                                {

                                                }
                                                break;
                                        }
                                    };
                                    methodDialog.SetItems(itms.ToArray(), OnClick);
                                    var methodAlert = methodDialog.Create();
                                    methodAlert.Show();


                                });

                                EventHandler<DialogClickEventArgs> OnClickBtn3 = (c, ev) =>
                                {
                                    GetCustomerCardsForCompletion(pButton, pIsLate, pIsNoShow, pSuccessHandler);
                                };
                                // The card-on-file button appears only when stored methods exist.
                                // Its label is singular for exactly one method and becomes a
                                // selection prompt for more.
                                if (mAppointment.NumberOfPaymentMethods > 0)
                                {
                                    var btn3Title = "";
                                    if (mAppointment.NumberOfPaymentMethods == 1)
                                    {
                                        btn3Title = AppLocalization.Labels.appt_payment_cardOnFile;
                                    }
                                    else
                                    {
                                        btn3Title = AppLocalization.Labels.appt_payment_selectACardOnFile;
                                    }
                                    alert.SetButton3(btn3Title, OnClickBtn3);
                                }
                                alert.Show();

                            }
                            else
                            {
                                var msg = AppLocalization.Messages.appt_complete_prompt;
                                mActivity.Alert(AppLocalization.Labels.common_areYouSure, msg, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, () =>
                                {

                                }, () =>
                            {
                                // No balance means no payment details: method 0 and no external
                                // amount.
                                CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, false, "", 0, null);
                            });
                            }

                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }


        /// <summary>
        /// Sends the completion request built from the flags and payment details, then handles the
        /// reply. The defaults mean no card, no external method (0) and no external amount. On
        /// success, the appointment is rebuilt from the reply and the reply-level quote applied.
        /// The first item of the appointment's own quote is then applied on top, before
        /// pSuccessHandler and the update broadcast run; callers' handlers do the toast and
        /// refresh.
        /// </summary>
        void CompleteAppointment(LoadingButton pButton, bool pIsLate, bool pIsNoShow, Action pSuccessHandler, bool pPayUsingCardOnFile = false, string pPayUsingCardId = "", long pPaymentMethod = 0, decimal? pPaidElseWhereAmt = null)
        {
            // Switches to details so the loading button stays visible while the request runs.
            SwitchViewToDetails();

            var request = new AppointmentUpdateRequest();
            request.AppointmentId = mAppointment.AppointmentId;
            request.IsLate = pIsLate;
            request.IsNoShow = pIsNoShow;
            request.ExternalPaymenetAmt = pPaidElseWhereAmt;
            request.PaymentMethod = pPaymentMethod;
            request.PayUsingCardOnFile = pPayUsingCardOnFile;
            request.PayUsingCard = pPayUsingCardId;
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                WebHandler handler = new WebHandler();
                var ret = await handler.CompleteAppointment(BookItApp.Auth, request);
                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();

                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            var apptReturned = ret.Appointments.First();
                            mAppointment = new APPAppointmentItem(apptReturned);
                            if (ret.AppointmentQuote != null)
                            {
                                mAppointment.ApplyQuoteItem(ret.AppointmentQuote);
                            }

                            if (ret.Appointments[0].Quote != null)
                            {
                                if (ret.Appointments[0].Quote.Items.Count > 0)
                                {
                                    mAppointment.ApplyQuoteItem(ret.Appointments[0].Quote.Items.First());
                                }
                            }
                            pSuccessHandler();
                            TriggerUpdateBroadcast();

                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }

        /// <summary>
        /// Fetches the client's stored cards and asks which one to charge for the current balance.
        /// A single card gets a confirm dialog showing its brand and last four digits. Several
        /// cards get a list with a cancel entry appended. A reply with no users or no cards shows a
        /// could-not-retrieve error.
        /// </summary>
        void GetCustomerCardsForCompletion(LoadingButton pButton, bool pIsLate, bool pIsNoShow, Action pSuccessHandler)
        {
            ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.GetCustomerPaymentMFor(BookItApp.Auth, mAppointment.ClientId);
                mActivity.RunOnUiThread(() =>
                {
                    HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            List<BIUserPayment> cards = new List<BIUserPayment>();
                            if (ret.Users.Count > 0)
                            {
                                var usr = ret.Users.First();
                                if (usr.PaymentMethods != null)
                                {
                                    cards = usr.PaymentMethods;
                                }
                            }

                            if (cards.Count > 0)
                            {
                                if (cards.Count == 1)
                                {
                                    var card = cards.First();
                                    // The balance comes from PricingDetails, which
                                    // TryCompleteAppointment filled from its balance check.
                                    var balance = mAppointment.PricingDetails.Balance;
                                    var msg = string.Format(AppLocalization.Messages.appt_payment_confirmUseCardOnFile, balance.GetCurrency());
                                    var dialog = new AlertDialog.Builder(mActivity);
                                    var alert = dialog.Create();
                                    alert.SetTitle(cards.First().Brand + " ••••" + cards.First().Last4);
                                    alert.SetMessage(msg);
                                    alert.SetButton(AppLocalization.Labels.common_cancel, (c, ev) =>
                                    {

                                    });

                                    alert.SetButton2(AppLocalization.Labels.common_confirmBtn, (c, ev) =>
                                    {
                                        // Card-on-file completion sends the chosen CardId with
                                        // PayUsingCardOnFile set, and the current balance as the
                                        // amount.
                                        CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, true, card.CardId, ExternalPaymentMethods.Lannenix, balance);
                                    });
                                    alert.Show();
                                }
                                else
                                {
                                    var balance = mAppointment.PricingDetails.Balance;
                                    var msg = string.Format(AppLocalization.Messages.appt_payment_selectACardOnFile_prompt, balance.GetCurrency());
                                    var dialog = new AlertDialog.Builder(mActivity);
                                    dialog.SetTitle(msg);
                                    var itms = new List<string>();
                                    foreach (var ct in cards)
                                    {
                                        itms.Add(ct.Brand + " ••••" + ct.Last4);
                                    }
                                    itms.Add(AppLocalization.Labels.common_cancel);
                                    EventHandler<DialogClickEventArgs> OnClick = (s, o) =>
                                    {
                                        // The index check skips the appended cancel entry. With
                                        // two cards the list is card, card, cancel; tapping
                                        // position 2 fails 2 > 2, so nothing happens.
                                        if (cards.Count > o.Which)
                                        {
                                            var dt = cards[o.Which];
                                            CompleteAppointment(pButton, pIsLate, pIsNoShow, pSuccessHandler, true, dt.CardId, ExternalPaymentMethods.Lannenix, balance);
                                        }
                                    };
                                    dialog.SetItems(itms.ToArray(), OnClick);
                                    var alert = dialog.Create();
                                    alert.Show();
                                }
                            }
                            else
                            {
                                mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.appt_payment_couldNotRetrieveCards);
                            }
                        }
                        else
                        {
                            mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }
        /// <summary>
        /// Applies a coupon locally, with no server call. If its DiscountId is among the pricing
        /// details' available coupons, it is set on the appointment, on its pricing details and in
        /// mAppliedCouponId. The adapter then gets the updated details with the discount and total
        /// rows marked as changed, and a toast names the code.
        /// </summary>
        public void RedeemCoupon(BIServiceDiscount pDiscount, LoadingButton pButton)
        {
            pButton.ShowLoading();
            bool appliedReserved = false;
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                if (mAppointment.PricingDetails.AvailableCoupons.Any(x => x.DiscountId == pDiscount.DiscountId))
                {
                    mAppointment.CouponId = pDiscount.DiscountId;
                    mAppointment.PricingDetails.AppliedDiscount = pDiscount;
                    mAppliedCouponId = pDiscount.DiscountId;

                    if (!appliedReserved)
                    {
                        appliedReserved = true;
                    }

                }

                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();

                    mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
                    mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
                    mPricingAdapter.MarkChangedDetail("DISCOUNT");
                    mPricingAdapter.MarkChangedDetail("TOTAL");

                    mListView.Invalidate();
                    mPricingAdapter.NotifyDataSetChanged();

                    var msg = string.Format(AppLocalization.Messages.appt_discount_appliedCode, pDiscount.DiscountCode);
                    mActivity.ToastMessage(msg, ToastMessageStatus.Success);
                });
            });
        }

        /// <summary>
        /// Clears the applied coupon from the appointment, its pricing details and
        /// mAppliedCouponId, then redraws pricing and shows an info toast. Only local state
        /// changes.
        /// </summary>
        public void UnredeemCoupons(LoadingButton pButton)
        {
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                mAppointment.CouponId = null;
                mAppointment.PricingDetails.AppliedDiscount = null;
                mAppliedCouponId = null;

                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();

                    mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
                    mListView.Invalidate();
                    mPricingAdapter.NotifyDataSetChanged();

                    var msg = String.Format(AppLocalization.Messages.appt_discount_removeCode);
                    mActivity.ToastMessage(msg, ToastMessageStatus.Info);
                });
            });
        }

        /// <summary>
        /// Chooses which purchased package pays for the appointment. With more than one candidate,
        /// a given package is matched by PackagePurchaseId; with none given, SelectListActivity
        /// lists them by purchase id and name, and the appointment is stored on the button for
        /// OnActivityResult. A single candidate is used directly, and the list must not be empty
        /// since First is called. Applying a package clears any coupon on the appointment and in
        /// mAppliedCouponId.
        /// </summary>
        public void RedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton, bool pAnimate, APPUserPackages pRedeemSpecificPackage)
        {

            if (pAppt.PackagesAvailableIn.Count > 1)
            {

                if (pRedeemSpecificPackage != null)
                {
                    if (pAnimate)
                    {
                        pButton.ShowLoading();
                    }
                    var packageUsing = pAppt.PackagesAvailableIn.Where((x) => x.PackagePurchaseId == pRedeemSpecificPackage.PackagePurchaseId).FirstOrDefault();
                    if (!packageUsing.PackageOptions.IsRedeemable)
                    {
                        mActivity.RunOnUiThread(() =>
                        {
                            mActivity.Alert(AppLocalization.Labels.package_cannotRedeem, AppLocalization.Messages.package_redeem_unavailableForApptDate);
                            pButton.HideLoading();
                        });
                    }
                    // The appointment's package fields and the mirrored ids are set together, so
                    // the pricing adapter and later requests see the same package.
                    mAppointment.PackageId = packageUsing.PackageId;
                    mAppointment.PackagePurchaseId = packageUsing.PackagePurchaseId;
                    mAppointment.RedeemablePackage = pRedeemSpecificPackage;
                    mAppointment.CouponId = null;
                    mAppointment.PricingDetails.AppliedDiscount = null;
                    mAppliedCouponId = null;
                    mAppliedPackageId = packageUsing.PackageId;
                    mAppliedPurchasedPackageId = packageUsing.PackagePurchaseId;
                    ThreadPool.QueueUserWorkItem(async (state) =>
                    {
                        mActivity.RunOnUiThread(() =>
                        {
                            pButton.HideLoading();
                            ShowRedeemPackageChanges(pButton, pAnimate);
                        });
                    });
                }
                else
                {
                    //Show Select Package Dialog
                    var intent = new Intent(mActivity, typeof(SelectListActivity));

                    // Items are keyed by PackagePurchaseId, which OnActivityResult uses to find
                    // the chosen package again.
                    var items = pAppt.PackagesAvailableIn.Select((x) => new SelectListItem(x.PackagePurchaseId, x.PackageName)).ToList();
                    intent.PutExtra("items", JsonConvert.SerializeObject(items));
                    intent.PutExtra("instructions", AppLocalization.Messages.package_redeem_choosePackage);

                    pButton.mObject = pAppt;

                    intent.PutExtra("sender", JsonConvert.SerializeObject(pButton));
                    StartActivityForResult(intent, RESULT_SELECT_PACKAGE);
                }

            }
            else
            {
                if (pAnimate)
                {
                    pButton.ShowLoading();
                }
                var packageUsing = pAppt.PackagesAvailableIn.First();
                if (!packageUsing.PackageOptions.IsRedeemable)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        pButton.HideLoading();
                        mActivity.Alert(AppLocalization.Labels.package_cannotRedeem, AppLocalization.Messages.package_redeem_unavailableForApptDate);
                    });
                }
                mAppointment.PackageId = packageUsing.PackageId;
                mAppointment.PackagePurchaseId = packageUsing.PackagePurchaseId;
                mAppointment.RedeemablePackage = pRedeemSpecificPackage;
                mAppointment.CouponId = null;
                mAppointment.PricingDetails.AppliedDiscount = null;
                mAppliedCouponId = null;
                mAppliedPackageId = packageUsing.PackageId;
                mAppliedPurchasedPackageId = packageUsing.PackagePurchaseId;
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var myPackages = await SharedCore.Helpers.DataHelper.GetMyPackages(BookItApp.Auth);
                    mActivity.RunOnUiThread(() =>
                    {
                        pButton.HideLoading();
                        ShowRedeemPackageChanges(pButton, pAnimate);
                    });
                });
            }
        }

        /// <summary>
        /// Removes the package redemption from the appointment and the mirrored ids. It then
        /// redraws pricing and returns the button to its unredeemed text, with no icon and a
        /// non-primary style.
        /// </summary>
        public void UnRedeemFromPackage(APPAppointmentItem pAppt, LoadingButton pButton)
        {
            var theme = BookItApp.Theme;
            mAppointment.PackageId = null;
            mAppointment.PackagePurchaseId = null;
            mAppointment.RedeemablePackage = null;
            mAppliedPackageId = null;
            mAppliedPurchasedPackageId = null;
            pButton.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                mActivity.RunOnUiThread(() =>
                {
                    pButton.HideLoading();

                    mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
                    mPricingAdapter.NotifyDataSetChanged();
                    pButton.Text = AppLocalization.Labels.package_redeemFromPackage.ToLower();
                    pButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, null, null);
                    pButton.IsPrimary = false;

                    mActivity.ToastMessage(AppLocalization.Messages.package_unredeem_success, ToastMessageStatus.Info);
                });
            });
        }

        /// <summary>
        /// Redraws pricing with the total and redeemed rows marked, and switches the button to its
        /// redeemed text on the theme's success background. The toast shows only when pAnimate is
        /// set.
        /// </summary>
        private void ShowRedeemPackageChanges(LoadingButton pButton, bool pAnimate)
        {
            var theme = BookItApp.Theme;
            mPricingAdapter.UpdateSource(new List<APPPricingDetails>() { mAppointment.PricingDetails });
            mPricingAdapter.MarkChangedDetail("TOTAL");
            mPricingAdapter.MarkChangedDetail("REDEEMED");
            mPricingAdapter.NotifyDataSetChanged();
            pButton.Text = AppLocalization.Labels.package_redeemedBtn.ToLower();
            pButton.SetBackgroundColor(theme.BGSuccess);
            pButton.SetTextColor(AndroidColor.White);

            if (pAnimate)
            {
                mActivity.ToastMessage(AppLocalization.Messages.package_redeem_success, ToastMessageStatus.Success);
            }
        }

        /// <summary>
        /// Handles picker and reschedule results. Anything other than Result.Ok is ignored,
        /// including a cancelled picker.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            if (requestCode == RESULT_SELECT_PACKAGE)
            {
                // The chosen item's Id is a PackagePurchaseId, which is matched against a fresh
                // download of the user's packages before redeeming.
                var item = JsonConvert.DeserializeObject<SelectListItem>(data.Extras.GetString("data"));
                var sender = JsonConvert.DeserializeObject<object>(data.Extras.GetString("sender"));
                if (sender is LoadingButton)
                {
                    var btn = sender as LoadingButton;
                    btn.ShowLoading();
                    ThreadPool.QueueUserWorkItem(async (state) =>
                    {
                        var packages = await SharedCore.Helpers.DataHelper.DownloadMyPackages(BookItApp.Auth);
                        var userPackage = packages.Where((x) => x.PackagePurchaseId == item.Id).FirstOrDefault();
                        mActivity.RunOnUiThread(() =>
                        {
                            btn.HideLoading();
                            RedeemFromPackage(btn.mObject as APPAppointmentItem, btn, true, userPackage);
                        });
                    });
                }
            }
            else if (requestCode == RESULT_RESCHEDULED)
            {
                // The rescheduled appointment comes back as JSON in the "data" extra. Local photos
                // are copied across because the returned item replaces mAppointment.
                var returned = JsonConvert.DeserializeObject<APPAppointmentItem>(data.Extras.GetString("data"));
                var photos = mAppointment.SpecialRequestPhotos.ToList();
                returned.SpecialRequestPhotos = photos;
                mAppointment = returned;
                RefreshPage();
                mActivity.ToastMessage(AppLocalization.Messages.appt_reschedule_requestSentSuccess, ToastMessageStatus.Success);
            }
        }

        void IAppointmentReselectDateTimeDelegate.ReselectedAvailability(DateTime pDate, BIAvailability pTime)
        {
            mAppointmentReselectDateTimeTarget.AppointmentDate = pDate;
            mAppointmentReselectDateTimeTarget.TimeFrom = pTime.StartTime;
            mAppointmentReselectDateTimeTarget.TimeTo = pTime.EndTime;

            ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {

            });
        }
    }
}
