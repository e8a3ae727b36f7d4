/*
 * Runs the in-app consultation screen in one of two modes, chosen by whether AWController is set.
 * With the wizard controller it builds a new pending consultation from the wizard's request item,
 * shows empty photo slots and a chat, and submits the request before uploading the photos. Without
 * it, the screen shows an existing consultation, fetches its stored photos in the background, and
 * lets the user book the approved or suggested service or upload more photos. The slot views,
 * mPhotos and mPhotosToUpload share one index: a slot's tag minus one. Network work runs on the
 * thread pool and hands results back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using TelleLio.AndroidNS.Animations;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;
using TelleLio.AndroidNS.Subclasses;
using BookItCore;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helper;
using SharedCore.Helpers;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.WebServices;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Newtonsoft.Json;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.fragments
{
    public class AppConsultFragment : AWFragment, WebServiceUploadCallbacks
    {
        /// <summary>
        /// Serves as both the camera permission request code and the camera activity request code,
        /// so OnRequestPermissionsResult and OnActivityResult share it.
        /// </summary>
        private const int RESULT_CAPTURE_CAMERA = 0;
        private const int RESULT_PICK_IMAGE = 1;

        private Activity mActivity;
        private ViewGroup mParentContainer;
        private LinearLayout llDetailContainer;
        private ThemeTextView tvService;
        private ThemeTextView tvLocation;
        private ThemeTextView tvInstructions;
        private LoadingButton btnBook;
        private LinearLayout llPhotosStack;
        private LinearLayout llFloatingView;
        private ImageView ivToggleView;
        private FrameLayout flChat;
        /// <summary>
        /// Holds the 1-based tag of the slot the user tapped, so a later activity result knows
        /// which array entry and which child view to fill.
        /// </summary>
        private int mCurrentPickingViewTag;
        /// <summary>
        /// Holds the bitmaps shown in the slots: newly picked photos and, for an existing
        /// consultation, photos decoded from the server.
        /// </summary>
        private Bitmap[] mPhotos;
        /// <summary>
        /// Holds the JPEG bytes of newly picked photos only, at the same indexes as mPhotos; null
        /// entries are skipped at upload.
        /// </summary>
        private byte[][] mPhotosToUpload;
        /// <summary>
        /// Set when a photo is added to an existing non-pending consultation, which makes the main
        /// button upload photos instead of booking.
        /// </summary>
        private bool mResumingUpload;
        /// <summary>
        /// Sets the number of photo slots and the number of filled slots needed before the button
        /// enables.
        /// </summary>
        private long mRequestPhotosAllowed;
        private ChatFragment mChatFragment;
        public BIServiceConsultation mConsultation;
        public APPAddress mForAppointmentAddress;
        private Android.Net.Uri mCurrentPicURI;
        private bool mInitLoadDone = false;

        /// <summary>
        /// Android recreates fragments through a parameterless constructor; this one sets neither
        /// AWController nor mConsultation.
        /// </summary>
        public AppConsultFragment()
        {
        }

        /// <summary>
        /// Selects the new-request mode: AWController is assigned only here, and StartSetup,
        /// ClickContinue and SetChatWindow branch on it.
        /// </summary>
        public AppConsultFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            mActivity = pInstanceActivity;
            WizardTitle = AppLocalization.Labels.menu_consultation;
        }

        /// <summary>
        /// Selects the existing-consultation mode, which works from the given consultation;
        /// AWController is not assigned here.
        /// </summary>
        public AppConsultFragment(BIServiceConsultation pConsultation)
        {
            mConsultation = pConsultation;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The container is kept as the parent for the floating list's touch listener.
            var view = inflater.Inflate(Resource.Layout.frag_app_consult, container, false);
            // The floating list's touch listener is given this container in OnViewCreated, so it
            // has to be stored before that runs.
            mParentContainer = container;
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            llProgressContainer = view.FindViewById<LinearLayout>(Resource.Id.llProgressContainer);
            llDetailContainer = view.FindViewById<LinearLayout>(Resource.Id.llDetailContainer);
            tvService = view.FindViewById<ThemeTextView>(Resource.Id.tvService);
            tvLocation = view.FindViewById<ThemeTextView>(Resource.Id.tvLocation);
            tvInstructions = view.FindViewById<ThemeTextView>(Resource.Id.tvInstructions);

            btnBook = view.FindViewById<LoadingButton>(Resource.Id.btnBook);
            btnBook.IsPrimary = true;
            btnBook.Click += ClickContinue;

            llPhotosStack = view.FindViewById<LinearLayout>(Resource.Id.llPhotosStack);

            llFloatingView = view.FindViewById<LinearLayout>(Resource.Id.llFloatingView);
            var llFloatingViewOnTouchListener = new FloatingListOnTouchListener(mParentContainer);
            llFloatingView.SetOnTouchListener(llFloatingViewOnTouchListener);
            // One animation object is reused by PanListUp and PanListDown; each call only resets
            // its targets through Set before it starts.
            mFloatingViewAnimation = new ViewMarginAnimation(llFloatingView);

            ivToggleView = view.FindViewById<ImageView>(Resource.Id.ivToggleView);
            ivToggleView.Clickable = true;
            ivToggleView.Click += IvToggleView_Click;

            flChat = view.FindViewById<FrameLayout>(Resource.Id.flChat);
            mProgressView = new ProgressContainerView(mActivity);
            
            // StartSetup writes to the button and the other views, so setup runs only when the
            // layout supplied the button.
            if (btnBook != null)
            {
                StartSetup();
            }
        }

        /// <summary>
        /// In wizard mode the button submits a new request; otherwise it uploads extra photos or
        /// books the service, depending on mResumingUpload.
        /// </summary>
        private void ClickContinue(object sender, EventArgs e)
        {
            if (AWController != null) { SubmitRequest(); }
            else
            {
                if (mResumingUpload) { ReuploadPhotos(); }
                else { BookService(); }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The detail container may have changed height while the fragment was hidden, so the
            // floating panel is placed again.
            PanListDown();
        }

        /// <summary>
        /// Prepares mConsultation, the address and the photo arrays for the current mode, then
        /// rebuilds the chat and the text. OnViewCreated calls it, and OnResumeFragment calls it
        /// again on each resume.
        /// </summary>
        public void StartSetup()
        {
            //Setup Booking with StartFlow Data
            if (AWController != null)
            {
                // Without a request item, mConsultation and the photo arrays stay as they were.
                if (AWController.mRequestItem != null)
                {
                    if (mConsultation == null) { mConsultation = new BIServiceConsultation(); }
                    // A mobile address takes precedence over the store location; if neither
                    // exists, the address is left as it was.
                    if (AWController.mRequestItem.IsMobile && AWController.mRequestItem.MobileAddress != null)
                    {
                        mForAppointmentAddress = AWController.mRequestItem.MobileAddress;
                        mConsultation.Address = AWController.mRequestItem.MobileAddress.ToBIAddress();
                    }
                    else if (AWController.mRequestItem.StoreLocation != null)
                    {
                        mForAppointmentAddress = new APPAddress(AWController.mRequestItem.StoreLocation.Address);
                        mConsultation.Address = AWController.mRequestItem.StoreLocation.Address;
                    }
                    mConsultation.ServiceConsultationId = 0;
                    mConsultation.Status = Models.Enums.ConsultationStatus.Pending;
                    mConsultation.Service = AWController.mService;
                    mConsultation.Location = AWController.mRequestItem.StoreLocation;
                    mConsultation.CompanyId = BookItApp.Auth.CompanyId;
                    mConsultation.IsMobileService = AWController.mRequestItem.IsMobile;
                    // A service with no photo count gets zero slots; SetEmptyPhotoViews then hides
                    // the photo strip.
                    mRequestPhotosAllowed = AWController.mService.InAppConsultationOption.NumberOfPhotos ?? 0;
                    // The arrays are reallocated only when the allowed count changes, so photos
                    // picked on an earlier visit survive; for example, with 3 allowed and arrays
                    // of length 3, nothing is cleared.
                    if (mPhotos == null || mPhotosToUpload == null || mPhotos.Length != mRequestPhotosAllowed)
                    {
                        mPhotos = new Bitmap[mRequestPhotosAllowed];
                        mPhotosToUpload = new byte[mRequestPhotosAllowed][];
                    }
                }
                // Stays disabled until CheckIfAllowNext finds every slot filled; photos kept from
                // an earlier visit of this page count.
                btnBook.DisableButton();
                if (mPhotosToUpload != null && mPhotosToUpload.Any(x => x != null)) { CheckIfAllowNext(); }
            }
            else if (mConsultation != null)
            {
                // In existing mode the arrays are sized from the service option, but
                // mRequestPhotosAllowed is not set here. The slot views are built later by the
                // background photo fetch.
                mForAppointmentAddress = new APPAddress(mConsultation.Address);
                if (mConsultation.Service != null && mConsultation.Service.InAppConsultationOption != null)
                {
                    if(mConsultation.Service.InAppConsultationOption.NumberOfPhotos != null)
                    {
                        long numPhotosAllowed = mConsultation.Service.InAppConsultationOption.NumberOfPhotos.Value;
                        mPhotos = new Bitmap[numPhotosAllowed];
                        mPhotosToUpload = new byte[numPhotosAllowed][];
                    }
                }
            }

            // Only wizard mode builds slot views synchronously; existing mode builds them once the
            // server photos arrive.
            if(AWController != null)
            {
                SetEmptyPhotoViews();
            }
            
            SetChatWindow();
            SetData();
            // Once OnResumeFragment has finished a full pass and set mInitLoadDone, later calls
            // skip the photo fetch and the alerting availability check.
            if(AWController == null && !mInitLoadDone)
            {
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var handler = new WebHandler();
                    var ret = await handler.GetInAppConsultPhotos(BookItApp.Auth, mConsultation.ServiceConsultationId);
                    if (ret != null && ret.Success && ret.Consultations.Count > 0)
                    {
                        mConsultation.Photos = new List<BIServiceConsultationPhoto>();
                        // An empty Consultations list is skipped.
                        foreach (var consultPhoto in ret.Consultations[0].Photos)
                        {
                            mConsultation.Photos.Add(consultPhoto);
                        }

                        mActivity.RunOnUiThread(() =>
                        {
                            // The slot count starts as the number of stored photos and is replaced
                            // by the service's photo count unless the consultation is Rejected.
                            // For example, a rejected consultation with 2 stored photos shows 2
                            // slots whatever the service allows.
                            mRequestPhotosAllowed = mConsultation.Photos.Count;
                            if (mConsultation.Status != Models.Enums.ConsultationStatus.Rejected && mConsultation.Service != null && mConsultation.Service.InAppConsultationOption != null)
                            {
                                if (mConsultation.Service.InAppConsultationOption.NumberOfPhotos != null)
                                {
                                    mRequestPhotosAllowed = mConsultation.Service.InAppConsultationOption.NumberOfPhotos.Value;
                                }
                            }
                            // Slots are rebuilt only after the count is known; SetEmptyPhotoViews
                            // fills mPhotos with the decoded server photos.
                            mPhotos = new Bitmap[mRequestPhotosAllowed];
                            SetEmptyPhotoViews();
                            PanListDown();
                        });
                    }
                });
                // The true flag makes an approved or edited consultation alert the user when its
                // service cannot be booked.
                CheckServiceForEnableBookButton(true);
            }
            PanListDown();
        }

        /// <summary>
        /// On each return to this page, setup runs again and the location and chat are refreshed
        /// from the wizard's request item, which earlier pages may have changed.
        /// </summary>
        public override void OnResumeFragment()
        {
            base.OnResumeFragment();
            if (btnBook != null)
            {
                StartSetup();

                if (AWController != null)
                {
                    // The chat is rebuilt only when the chosen staff member differs from the
                    // current chat recipient.
                    if (AWController.mRequestItem != null && AWController.mRequestItem.Staff != null && mChatFragment != null && AWController.mRequestItem.Staff.EmployeeId != mChatFragment.mRecipient.UserId)
                    {
                        if (mChatFragment.mRecipient != null)
                            SetChatWindow();
                    }
                    if (AWController.mRequestItem != null)
                    {
                        if (AWController.mRequestItem.IsMobile && AWController.mRequestItem.MobileAddress != null)
                        {
                            mForAppointmentAddress = AWController.mRequestItem.MobileAddress;
                            mConsultation.Address = AWController.mRequestItem.MobileAddress.ToBIAddress();
                            tvLocation.Text = mForAppointmentAddress.ToString();
                        }
                        else if (AWController.mRequestItem.StoreLocation != null)
                        {
                            mForAppointmentAddress = new APPAddress(AWController.mRequestItem.StoreLocation.Address);
                            mConsultation.Address = AWController.mRequestItem.StoreLocation.Address;
                            tvLocation.Text = mForAppointmentAddress.ToString();
                        }
                    }
                }

                if (mConsultation != null)
                {
                    // Marks the consultation's messages as read up to now; OnPause does the same
                    // when the user leaves.
                    TelleLio.AndroidNS.Helpers.Data.UpdateLastReadFor(0, mConsultation.ServiceConsultationId);
                }
                // The text may have changed height, so the panel is placed again before
                // mInitLoadDone is set.
                PanListDown();
                mInitLoadDone = true;
            }
        }

        private bool mIsListUp = false;
        private ViewMarginAnimation mFloatingViewAnimation;

        /// <summary>
        /// Moves the floating panel up and shows the close icon, so the next toggle click calls
        /// PanListDown. Any exception is written to the console and the flag stays unchanged.
        /// </summary>
        private void PanListUp()
        {
            try
            {
                mFloatingViewAnimation.Set(null, 20, null, null, 500);
                llFloatingView.StartAnimation(mFloatingViewAnimation);
                ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.cancel_selected));
                mIsListUp = true;
            }
            catch (System.Exception ex) { Console.WriteLine(ex); }
        }

        /// <summary>
        /// Places the floating panel just below the detail content, but never lower than 175dp
        /// above the bottom of the screen. For example, on a 1920px screen at density 3 the
        /// threshold is 1920-450=1470px. A 1600px list then goes to 1920-525=1395px, and a 900px
        /// list goes to 900px.
        /// </summary>
        private void PanListDown()
        {
            try
            {
                DisplayMetrics displaymetrics = Resources.DisplayMetrics;
                // MeasuredHeight is zero until layout has run, so calls made before the first
                // layout pass use offset zero.
                var listHeight = llDetailContainer.MeasuredHeight;
                var screenHeight = displaymetrics.HeightPixels;
                if (listHeight > (screenHeight - StaticHelper.ConvertDpToPixels(150, mActivity)))
                {
                    mFloatingViewAnimation.Set(null, (int)(screenHeight - StaticHelper.ConvertDpToPixels(175, mActivity)), null, null, 500);
                }
                else
                {
                    mFloatingViewAnimation.Set(null, llDetailContainer.MeasuredHeight, null, null, 500);
                }
                llFloatingView.StartAnimation(mFloatingViewAnimation);

                ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.dots_3));
                mIsListUp = false;
            }
            catch (System.Exception ex) { Console.WriteLine(ex); }
        }

        /// <summary>
        /// The mIsListUp flag, kept by the two pan methods, decides the direction of the toggle.
        /// </summary>
        private void IvToggleView_Click(object sender, EventArgs e)
        {
            if (mIsListUp) { this.PanListDown(); }
            else { this.PanListUp(); }
        }

        /// <summary>
        /// Fills the service, instructions and location text, then sets the button label or state
        /// for the consultation's status. mConsultation and its Service must be non-null, because
        /// they are read before any check.
        /// </summary>
        public void SetData()
        {
            tvInstructions.Text = mConsultation.Service.InAppConsultationOption.Message;
            tvService.Text = mConsultation.Service.ServiceName;
            tvService.Type = LabelType.TitleText;
            // The location line is built as the styled label, a space, then the optional location
            // name followed by " - ", then the address. Each part gets its own color and style
            // spans.
            var spannableStringBuilder = new Android.Text.SpannableStringBuilder();
            var locationText = new Android.Text.SpannableString(AppLocalization.Labels.common_locationLabel);
            locationText.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, locationText.Length(), 0);
            locationText.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.SubtitleFont.Style), 0, locationText.Length(), 0);
            spannableStringBuilder.Append(locationText);
            spannableStringBuilder.Append(new Android.Text.SpannableString(" "));

            if (mConsultation != null && mConsultation.Location != null)
            {
                if (!string.IsNullOrEmpty(mConsultation.Location.LocationName))
                {
                    Android.Text.SpannableString locationNameType = new Android.Text.SpannableString(mConsultation.Location.LocationName);
                    locationNameType.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, locationNameType.Length(), 0);
                    locationNameType.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.TextFont.Style), 0, locationNameType.Length(), 0);
                    spannableStringBuilder.Append(locationNameType);
                    spannableStringBuilder.Append(new Android.Text.SpannableString(" - "));
                }
            }
            if(mForAppointmentAddress != null)
            {
                Android.Text.SpannableString appointmentAddress = new Android.Text.SpannableString(mForAppointmentAddress.ToString());
                appointmentAddress.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, appointmentAddress.Length(), 0);
                spannableStringBuilder.Append(appointmentAddress);
            }
            tvLocation.TextFormatted = spannableStringBuilder;

            // A pending consultation is new and only needs Submit; any other status is an existing
            // one, whose button is set by SetButtonForExistingConsult.
            if(mConsultation.Status == Models.Enums.ConsultationStatus.Pending)
            {
                btnBook.Text = AppLocalization.Labels.common_submitBtn;
            }
            else
            {
                // When an edited consultation carries a suggested service, the service line
                // becomes two lines, old name then new name, each with a styled label.
                if(mConsultation.Status == Models.Enums.ConsultationStatus.Edited && mConsultation.SuggestedService != null)
                {
                    Android.Text.SpannableStringBuilder serviceBookingText = new Android.Text.SpannableStringBuilder();

                    Android.Text.SpannableString serviceBookingLabel = new Android.Text.SpannableString(AppLocalization.Labels.common_old);
                    serviceBookingLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, serviceBookingLabel.Length(), 0);
                    serviceBookingLabel.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.SubtitleFont.Style), 0, serviceBookingLabel.Length(), 0);
                    serviceBookingText.Append(serviceBookingLabel);
                    serviceBookingText.Append(new Android.Text.SpannableString(": "));

                    Android.Text.SpannableString bookedServiceName = new Android.Text.SpannableString(mConsultation.Service.ServiceName);
                    bookedServiceName.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, bookedServiceName.Length(), 0);
                    bookedServiceName.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.TextFont.Style), 0, bookedServiceName.Length(), 0);
                    serviceBookingText.Append(bookedServiceName);
                    serviceBookingText.Append(new Android.Text.SpannableString("\n"));

                    Android.Text.SpannableString suggestedServiceLabel = new Android.Text.SpannableString(AppLocalization.Labels.common_new);
                    suggestedServiceLabel.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, suggestedServiceLabel.Length(), 0);
                    suggestedServiceLabel.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.SubtitleFont.Style), 0, suggestedServiceLabel.Length(), 0);
                    serviceBookingText.Append(suggestedServiceLabel);
                    serviceBookingText.Append(new Android.Text.SpannableString(": "));

                    Android.Text.SpannableString suggestedServiceName = new Android.Text.SpannableString(mConsultation.SuggestedService.ServiceName);
                    suggestedServiceName.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(this.mActivity, Resource.Color.fieldLabelFontColor))), 0, suggestedServiceName.Length(), 0);
                    suggestedServiceName.SetSpan(new Android.Text.Style.StyleSpan(BookItApp.Theme.TextFont.Style), 0, suggestedServiceName.Length(), 0);
                    serviceBookingText.Append(suggestedServiceName);

                    tvService.TextFormatted = serviceBookingText;
                }

                SetButtonForExistingConsult();
            }
            PanListDown();
        }

        /// <summary>
        /// Sets the booking button for an existing consultation. Approved, or Edited with a
        /// suggestion, defers to the availability check; Rejected hides the button; any other
        /// status disables it.
        /// </summary>
        public void SetButtonForExistingConsult()
        {
            btnBook.Text = AppLocalization.Labels.appt_book;
            if (mConsultation.Status == Models.Enums.ConsultationStatus.Approved ||
                (mConsultation.Status == Models.Enums.ConsultationStatus.Edited && mConsultation.SuggestedService != null))
            {
                CheckServiceForEnableBookButton();
            }
            else if (mConsultation.Status == Models.Enums.ConsultationStatus.Rejected)
            {
                btnBook.DisableButton();
                btnBook.Visibility = ViewStates.Gone;
            }
            else
            {
                btnBook.DisableButton();
            }
        }

        /// <summary>
        /// Enables the button only for Approved, or Edited with a suggestion, and only when that
        /// service's CanBeBooked result is null or successful. With pShowMessage, a failed result
        /// also shows its message in an alert.
        /// </summary>
        public void CheckServiceForEnableBookButton(bool pShowMessage = false)
        {
            bool canBook = mConsultation.Status == Models.Enums.ConsultationStatus.Approved ||
                (mConsultation.Status == Models.Enums.ConsultationStatus.Edited && mConsultation.SuggestedService != null);

            if(mConsultation.Status == Models.Enums.ConsultationStatus.Approved)
            {
                if (mConsultation.Service.CanBeBooked != null && !mConsultation.Service.CanBeBooked.Success)
                {
                    canBook = false;
                    if (pShowMessage) { mActivity.Alert(AppLocalization.Labels.appt_unableToBook, mConsultation.Service.CanBeBooked.Message); }
                }
            }
            else if(mConsultation.Status == Models.Enums.ConsultationStatus.Edited && mConsultation.SuggestedService != null)
            {
                // Relabels the button so the user knows the suggested service, not the original
                // one, is booked.
                btnBook.Text = AppLocalization.Labels.svc_bookSuggestedService;
                if (mConsultation.SuggestedService.CanBeBooked != null && !mConsultation.SuggestedService.CanBeBooked.Success)
                {
                    canBook = false;
                    if (pShowMessage) { mActivity.Alert(AppLocalization.Labels.appt_unableToBook, mConsultation.SuggestedService.CanBeBooked.Message); }
                }
            }

            if (canBook)
            {
                btnBook.EnableButton();
            }
            else
            {
                btnBook.DisableButton();
            }
        }

        /// <summary>
        /// Follows the same routing as the non-wizard branch of ClickContinue.
        /// </summary>
        public void ClickBookBtnForExistingConsultation(object sender, EventArgs e)
        {
            if (mResumingUpload) { ReuploadPhotos(); }
            else { BookService(); }
        }

        /// <summary>
        /// Shows an alert offering Ignore or Refresh. Refresh reloads the consultation by id in the
        /// background and redraws it through SetData; failures give an error toast instead.
        /// </summary>
        public void PromptRefreshConsultation(string pSubject, string pBody)
        {
            mActivity.Alert(pSubject, pBody, AppLocalization.Labels.common_ignore, AppLocalization.Labels.common_refreshPage, () => { }, () =>
            {
                var progress = StaticHelper.GetLoadingDialog(mActivity);
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var handler = new WebHandler();
                    var ret = await handler.GetInAppConsultation(BookItApp.Auth, mConsultation.ServiceConsultationId);

                    mActivity.RunOnUiThread(() =>
                    {
                        // The loading dialog is dismissed first so that it closes whichever branch
                        // follows.
                        progress.Dismiss();
                        if (ret != null)
                        {
                            if (ret.Success && ret.Consultations.Count > 0)
                            {
                                mConsultation = ret.Consultations[0];
                                SetData();
                            }
                            else
                            {
                                ActivityExtensions.ToastMessage(mActivity, ret.Message, ToastMessageStatus.Error, ToastLength.Short);
                            }
                        }
                        else
                        {
                            ActivityExtensions.ToastMessage(mActivity, AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error, ToastLength.Short);
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Fetches the current version of the service to book, then restarts the booking wizard
        /// preset with it, the consultation's location or mobile address, and the consultation id.
        /// </summary>
        private void BookService()
        {
            btnBook.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var bookService = mConsultation.Service;
                // An edited consultation with a suggestion books the suggested service instead of
                // the original.
                if (mConsultation.Status == Models.Enums.ConsultationStatus.Edited && mConsultation.SuggestedService != null)
                {
                    bookService = mConsultation.SuggestedService;
                }
                var handler = new WebHandler();
                var ret = await handler.GetService(BookItApp.Auth, bookService.ServiceId);

                mActivity.RunOnUiThread(() =>
                {
                    btnBook.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success && ret.Services.Count > 0)
                        {
                            var bundle = new WizardBundle()
                            {
                                State = AWStates.CreateServiceAppointment,
                                PreSelectedService = ret.Services.First(),
                                BookFromConsultId = mConsultation.ServiceConsultationId,
                                PreSelectedAppointment = new APPAppointmentItem(ret.Services.First())
                                {
                                    IsMobile = mConsultation.IsMobileService,
                                    StoreLocation = mConsultation.IsMobileService ? null : mConsultation.Location,
                                    MobileAddress = mConsultation.IsMobileService ? new APPAddress(mConsultation.Address) : null
                                },
                                SkipPages = new List<Type>()
                            };
                            // The category, service and location pages are skipped because the
                            // bundle already supplies those choices.
                            bundle.SkipPages.Add(typeof(CategoriesFragment));
                            bundle.SkipPages.Add(typeof(ServicesFragment));
                            bundle.SkipPages.Add(typeof(AWLocationFragment));
                            // The application context is taken before Finish so the wizard can
                            // still be opened after this activity ends.
                            Context context = Android.App.Application.Context;
                            mActivity.Finish();
                            AWHelper.OpenWizard(context, bundle);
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
        /// Builds the request on the UI thread, since it reads the chat's displayed messages, then
        /// submits it in the background. After success the photos are uploaded against the new
        /// consultation id.
        /// </summary>
        private void SubmitRequest()
        {
            // Notifications are held while submitting. They are released once the submission
            // ends, whether it succeeds or fails.
            BookItApp.ShouldHoldNotications = true;
            btnBook.ShowLoading();
            var request = CreateRequest();
            request.CustomerId = BookItApp.Auth.UserId;
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.SubmitInAppConsultation(BookItApp.Auth, request);
                if (ret != null && ret.Success && ret.Consultations.Count > 0)
                {
                    // The server's consultation replaces the local one, so QueueUpload tags
                    // uploads with the newly assigned ServiceConsultationId.
                    mConsultation = ret.Consultations[0];
                    if (mPhotosToUpload != null && mPhotosToUpload.Length > 0)
                    {
                        await QueueUpload();
                    }
                }

                mActivity.RunOnUiThread(() =>
                {
                    btnBook.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            if(ret.Consultations.Count > 0)
                            {
                                // The new consultation is added to the cached schedule so it
                                // appears without a reload.
                                var scheduleItem = new APPScheduleListItem(ret.Consultations[0]);
                                TelleLio.AndroidNS.Helpers.Data.AddScheduledItemToCache(BookItApp.Auth, scheduleItem);
                            }

                            ResultActivity.OpenActivity(this.mActivity, AppLocalization.Labels.consult_submitted_title, AppLocalization.Messages.consult_submitted_successMessage);
                            mActivity.Finish();
                            BookItApp.ShouldHoldNotications = false;
                        }
                        else { BookItApp.ShouldHoldNotications = false; mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret.Message); }
                    }
                    else { BookItApp.ShouldHoldNotications = false; mActivity.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater); }
                });
            });
        }

        /// <summary>
        /// Uploads the photos held in mPhotosToUpload to the existing consultation, then leaves
        /// upload mode and restores the booking button for the current status.
        /// </summary>
        private void ReuploadPhotos()
        {
            BookItApp.ShouldHoldNotications = true;
            btnBook.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var hander = new WebHandler();
                if (mPhotosToUpload != null && mPhotosToUpload.Length > 0)
                {
                    await QueueUpload();
                }

                mActivity.RunOnUiThread(() =>
                {
                    btnBook.HideLoading();
                    mResumingUpload = false;
                    BookItApp.ShouldHoldNotications = false;
                    SetButtonForExistingConsult();
                });
            });
        }

        /// <summary>
        /// Enables the button only when the number of new photos equals the slot count; for
        /// example, 3 slots with 2 photos leaves it disabled. In upload mode, the count over
        /// mPhotos, which includes server photos, can enable it instead: 2 stored plus 1 new photo
        /// in 3 slots does.
        /// </summary>
        private void CheckIfAllowNext()
        {
            if (mPhotosToUpload.Where(x => x != null).Count() != mRequestPhotosAllowed)
            {
                btnBook.DisableButton();
            }
            else
            {
                btnBook.EnableButton();
            }

            if (mResumingUpload)
            {
                if(mPhotos.Where(x => x != null).Count() == mRequestPhotosAllowed)
                {
                    btnBook.EnableButton();
                }
            }
        }

        /// <summary>
        /// Remembers the tapped slot's tag, then offers camera, library or cancel. Both capture
        /// paths report back through OnActivityResult.
        /// </summary>
        private void SetRequestPhoto(object sender, EventArgs e)
        {
            mCurrentPickingViewTag = (int)(sender as ImageView).Tag;
            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(mActivity).Create();
            alert.SetTitle(AppLocalization.Labels.common_sendAPhoto);
            alert.SetMessage(AppLocalization.Labels.common_selectAnOption);
            alert.SetButton(AppLocalization.Labels.common_takeAPhoto, (c, ev) =>
            {
                // Without camera permission, the request code routes the permission answer to
                // OnRequestPermissionsResult.
                if (ContextCompat.CheckSelfPermission(mActivity, Android.Manifest.Permission.Camera) == Permission.Granted) { StartCameraIntent(); }
                else { RequestPermissions(new string[] { Android.Manifest.Permission.Camera }, RESULT_CAPTURE_CAMERA); }
            });
            alert.SetButton2(AppLocalization.Labels.common_sendFromLibrary, (c, ev) => 
            {
                Intent intent = new Intent();
                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                this.StartActivityForResult(Intent.CreateChooser(intent, AppLocalization.Labels.common_sendFromLibrary), RESULT_PICK_IMAGE);
            });
            alert.SetButton3(AppLocalization.Labels.common_cancelBtn, (c, ev) => { });
            alert.Show();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // A camera request goes straight to StartCameraIntent, whose catch shows an alert that
            // opens the app's settings page if the camera cannot start.
            if(requestCode == RESULT_CAPTURE_CAMERA) { StartCameraIntent(); }
        }

        /// <summary>
        /// Creates an empty uniquely named JPEG file in a folder under external storage and asks
        /// the camera app to write into it. The file path is kept in mCurrentPicURI for
        /// OnActivityResult.
        /// </summary>
        public void StartCameraIntent()
        {
            try
            {
                Intent intent = new Intent(MediaStore.ActionImageCapture);

                global::Java.IO.File mediaDir = new global::Java.IO.File(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/" + TelleLio.Models.Utils.BrandProperties.CompanyName);
                mediaDir.Mkdir();
                global::Java.IO.File capturedPhoto = new global::Java.IO.File(mediaDir, System.Guid.NewGuid() + ".jpg");
                capturedPhoto.CreateNewFile();
                mCurrentPicURI = Android.Net.Uri.FromFile(capturedPhoto);
                // The camera app receives a FileProvider content URI, while the plain file URI is
                // kept for reading the path back afterwards.
                var uri = FileProvider.GetUriForFile(mActivity, mActivity.PackageName + ".FileProvider", capturedPhoto);

                intent.PutExtra(MediaStore.ExtraOutput, uri);
                // At API level 19 or below, read access is granted to each app that can handle the
                // intent; newer levels use the grant flag on the intent.
                if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
                {
                    var resolvedIntentActivities = this.Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                    foreach (ResolveInfo resolvedIntentInfo in resolvedIntentActivities)
                    {
                        String packageName = resolvedIntentInfo.ActivityInfo.PackageName;

                        this.Context.GrantUriPermission(packageName, uri, ActivityFlags.GrantReadUriPermission);
                    }
                }
                else
                {
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                }

                // The activity starts only if some app can handle the capture intent; otherwise
                // nothing happens.
                if (intent.ResolveActivity(this.Activity.PackageManager) != null)
                {
                    StartActivityForResult(intent, RESULT_CAPTURE_CAMERA);
                }
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg(e);
                mActivity.Alert(AppLocalization.Labels.common_could_not_start_camera, AppLocalization.Messages.common_allow_camera_storage_permission, () =>
                {
                    mActivity.StartActivity(new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + global::Android.App.Application.Context.PackageName)));
                });
            }
        }

        /// <summary>
        /// Places a captured or picked photo into the remembered slot and stores its bitmap and
        /// 50%-quality JPEG bytes at index tag minus one. For example, slot tag 2 fills index 1 and
        /// child view 1.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == (int)global::Android.App.Result.Ok)
            {
                // Camera photos are loaded from the saved file, already resized to the screen
                // size.
                if (requestCode == RESULT_CAPTURE_CAMERA)
                {
                    int height = Resources.DisplayMetrics.HeightPixels;
                    int width = Resources.DisplayMetrics.WidthPixels;
                    // The bitmap stays referenced in mPhotos and is shown in the ImageView, so it
                    // is kept alive after this block.
                    Bitmap bitmap = StaticHelper.LoadAndResizeBitmap(this.mCurrentPicURI.Path, width, height);
                    {
                        ImageView iv = (ImageView)llPhotosStack.GetChildAt(mCurrentPickingViewTag - 1);
                        iv.SetScaleType(ImageView.ScaleType.CenterCrop);
                        iv.SetImageBitmap(bitmap);

                        byte[] bitmapData;
                        using (var stream = new MemoryStream())
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
                            bitmapData = stream.ToArray();
                        }

                        mPhotos[mCurrentPickingViewTag - 1] = bitmap;
                        mPhotosToUpload[mCurrentPickingViewTag - 1] = bitmapData;
                    }
                }
                else
                {
                    // Library photos are decoded at full size; only the displayed copy is scaled
                    // down, and mPhotos keeps the full bitmap.
                    global::Android.Net.Uri targetUri = data.Data;
                    using (var stream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(targetUri))
                    {
                        var bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(stream);
                        byte[] bitmapData;
                        using (var stream2 = new MemoryStream())
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream2);
                            bitmapData = stream2.ToArray();
                        }

                        ImageView iv = (ImageView)llPhotosStack.GetChildAt(mCurrentPickingViewTag - 1);
                        iv.SetScaleType(ImageView.ScaleType.CenterCrop);
                        int height = Resources.DisplayMetrics.HeightPixels;
                        int width = Resources.DisplayMetrics.WidthPixels;
                        iv.SetImageBitmap(ImageHelper.ScaleDownBitmap(bitmap, width, height));

                        mPhotos[mCurrentPickingViewTag - 1] = bitmap;
                        mPhotosToUpload[mCurrentPickingViewTag - 1] = bitmapData;
                    }
                }

                // Adding a photo to a non-pending consultation outside the wizard switches the
                // button into photo-upload mode.
                if(mConsultation.Status != Models.Enums.ConsultationStatus.Pending)
                {
                    if(AWController == null)
                    {
                        mResumingUpload = true;
                        btnBook.Text = AppLocalization.Labels.common_uploadPhotosBtn;
                        btnBook.EnableButton();
                    }
                }
            }

            // Runs on every result, including cancels, so the button state always reflects the
            // current photo counts.
            CheckIfAllowNext();
            UpdateRequest();
        }

        /// <summary>
        /// Rebuilds one weighted slot view per allowed photo, tagged 1 to N. Each slot shows a
        /// picked bitmap or, for non-pending consultations, the matching server photo decoded from
        /// Base64 into mPhotos.
        /// </summary>
        private void SetEmptyPhotoViews()
        {
            if (llPhotosStack.ChildCount > 0)
            {
                llPhotosStack.RemoveAllViews();
            }

            var approvedConsultPhotos = 0;
            for (var i = 1; i <= mRequestPhotosAllowed; i++)
            {
                ImageView imageView = new ImageView(mActivity);
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                lp.SetMargins(5, 0, 5, 0);
                lp.Weight = 1.0f;
                imageView.LayoutParameters = lp;
                imageView.Background = mActivity.GetDrawable(Resource.Drawable.upload_photo_icon);
                imageView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.camera_alt));
                imageView.SetScaleType(ImageView.ScaleType.Center);
                imageView.Tag = i;
                imageView.Enabled = true;
                imageView.Clickable = true;
                //If mPhotos not null (a new photo has been picked since creation) set an bitmap in the view
                if (mPhotos != null && mPhotos.ElementAtOrDefault(i - 1) != null)
                {
                    imageView.SetImageBitmap(mPhotos.ElementAt(i - 1));
                }
                var isPhotoEmpty = true;
                //If request is complete to some extent, meaning the request was submitted however some photos were in the middle of being uploaded set the bitmap of the downloaded photo
                if (mConsultation != null && mConsultation.Status != Models.Enums.ConsultationStatus.Pending && mConsultation.Photos != null && i <= mConsultation.Photos.Count)
                {
                    isPhotoEmpty = false;
                    approvedConsultPhotos++;
                    // The server photo's text is Base64-decoded into bytes before it is turned
                    // into a bitmap.
                    var bytes = Convert.FromBase64String(mConsultation.Photos[i - 1].Photo);
                    var options = new BitmapFactory.Options();
                    var viewSize = imageView.MeasuredWidth;
                    options.OutHeight = imageView.MeasuredHeight;
                    options.OutWidth = imageView.MeasuredWidth;
                    options.InSampleSize = StaticHelper.CalculateInSampleSize(options, viewSize, viewSize);
                    Bitmap decodedBitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, options);
                    imageView.SetImageBitmap(decodedBitmap);
                    mPhotos[i - 1] = decodedBitmap;
                }

                // isPhotoEmpty is declared inside the loop, so each slot's handler keeps its own
                // value. In wizard mode, or on a slot without a server photo, a tap picks a photo;
                // otherwise it opens the preview.
                imageView.Click += (s, e) => 
                {
                    if (AWController != null || isPhotoEmpty) { SetRequestPhoto(imageView, null); }
                    else { ViewPhoto(imageView); }
                };
                llPhotosStack.AddView(imageView);
            }

            // Warns when the consultation holds fewer server photos than slots; for example, 1
            // stored photo with 3 slots shows the incomplete warning.
            if (mConsultation.Status != Models.Enums.ConsultationStatus.Pending && mConsultation.Photos != null)
            {
                if (approvedConsultPhotos < mRequestPhotosAllowed)
                {
                    ActivityExtensions.ToastMessage(mActivity, AppLocalization.Messages.consult_incomplete_warning, ToastMessageStatus.Warning, ToastLength.Long);
                }
            }

            if (mRequestPhotosAllowed == 0)
            {
                llPhotosStack.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Opens the preview over the secondary container at the tapped slot, with all bitmaps
        /// including empty entries. It is added to the back stack, so Back returns here.
        /// </summary>
        private void ViewPhoto(ImageView pImageView)
        {
            int selectedIndex = (int)pImageView.Tag;
            if (mPhotos != null)
            {
                var ft = this.Activity.SupportFragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.llSecondaryContainer, new PreviewPhotosFragment(mPhotos.ToList(), selectedIndex - 1), "Preview");
                ft.AddToBackStack("photoPreviewFragment");
                ft.Commit();
            }
        }

        /// <summary>
        /// Picks the chat recipient, which is the wizard's chosen staff member with a nonzero id or
        /// the consultation's selected employee, otherwise an empty user. It then replaces any chat
        /// fragment in flChat.
        /// </summary>
        private void SetChatWindow()
        {
            APPUser recipient = new APPUser();
            if (AWController != null)
            {
                if (AWController.mRequestItem != null
                    && AWController.mRequestItem.Staff != null
                    && AWController.mRequestItem.Staff.EmployeeId != 0)
                {
                    recipient = new APPUser(AWController.mRequestItem.Staff);
                }
            }
            else
            {
                if (mConsultation.SelectedEmployee != null)
                {
                    recipient = new APPUser(mConsultation.SelectedEmployee);
                }
            }
            
            mChatFragment = new ChatFragment(recipient, null, mConsultation.ServiceConsultationId, mConsultation.Messages, false);
            var ft = this.ChildFragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.flChat, mChatFragment, "ChatFragment");
            ft.Commit();
        }

        /// <summary>
        /// Called after each activity result; it only re-checks the button state.
        /// </summary>
        private void UpdateRequest()
        {
            CheckIfAllowNext();
        }

        #region Public requests

        /// <summary>
        /// Builds the submit request from mConsultation and the chat's messages. LocationId is 0
        /// when there is no location.
        /// </summary>
        public SubmitInAppConsultationRequest CreateRequest()
        {
            var request = new SubmitInAppConsultationRequest();
            request.ServiceId = mConsultation.Service.ServiceId;
            request.LocationId = mConsultation.Location != null ? mConsultation.Location.LocationId : 0;
            request.Address = mConsultation.Address;
            request.IsMobile = mConsultation.IsMobileService;
            if(mChatFragment != null)
            {
                request.Messages = mChatFragment.GetDisplayedMessages();
            }

            if (AWController != null)
            {
                if (AWController.mRequestItem != null)
                {
                    // A staff member with id 0 falls back to the service's first consultation
                    // employee; with no staff member at all, no employee is set.
                    if (AWController.mRequestItem.Staff != null)
                    {
                        if (AWController.mRequestItem.Staff.EmployeeId != 0)
                        {
                            request.SelectedEmployeeId = AWController.mRequestItem.Staff.EmployeeId;
                        }
                        else
                        {
                            if (AWController.mService.ConsultationEmployees != null && AWController.mService.ConsultationEmployees.Count > 0)
                            {
                                request.SelectedEmployeeId = AWController.mService.ConsultationEmployees.First().EmployeeId;
                            }
                        }
                    }
                }
            }
            return request;
        }

        #endregion

        #region Progress Dialog

        public ProgressContainerView mProgressView;
        private LinearLayout llProgressContainer;

        /// <summary>
        /// The progress view is removed before being added again because an Android view can have
        /// only one parent.
        /// </summary>
        public void ShowProgressBar()
        {
            if (llProgressContainer.ChildCount > 0)
            {
                llProgressContainer.RemoveAllViews();
            }
            llProgressContainer.AddView(mProgressView);
            llProgressContainer.Visibility = ViewStates.Visible;
        }

        public void RemoveProgressBar()
        {
            if (llProgressContainer.ChildCount > 0)
            {
                llProgressContainer.RemoveAllViews();
            }
            llProgressContainer.Visibility = ViewStates.Gone;
        }

        #endregion

        /// <summary>
        /// Totals the bytes of all new photos, counting null slots as zero; for example, 200 000 +
        /// null + 300 000 gives 500 000. UploadProgress uses it as the denominator.
        /// </summary>
        public long mTotalBytesToStream => mPhotosToUpload?.Sum(z => z?.Length ?? 0) ?? 0;
        private double mCurrentUploadProgress = 0;
        private double mCompletedUploadProgress = 0;

        /// <summary>
        /// Runs off the UI thread. It shows the progress view, uploads each non-null photo one
        /// after another against mConsultation's id, then hides the view. Each UI step is posted
        /// and waited on, so the steps stay in order with the uploads.
        /// </summary>
        public async Task QueueUpload()
        {
            try
            {
                mCurrentUploadProgress = 0;
                mCompletedUploadProgress = 0;
                var handler = new WebHandler();
                var tcs1 = new TaskCompletionSource<bool>();
                mActivity.RunOnUiThread(() =>
                {
                    if (AWController != null) { AWController.ShowProgressBar(); AWController.mProgressView.ShowProgress(AppLocalization.Labels.common_preparingToSend); }
                    else { ShowProgressBar(); mProgressView.ShowProgress(AppLocalization.Labels.common_preparingToSend); }

                    tcs1.TrySetResult(true);
                });
                // Blocking here ensures the progress view exists before the first upload reports
                // progress through UploadProgress.
                tcs1.Task.Wait();

                var uploadSuccessCount = 0;
                var actualUploadAttempt = 0;
                var tcs2 = new TaskCompletionSource<bool>();
                mActivity.RunOnUiThread(() =>
                {
                    if (AWController != null) { AWController.mProgressView.ShowProgress(AppLocalization.Labels.common_uploadPhotos); }
                    else { mProgressView.ShowProgress(AppLocalization.Labels.common_uploadPhotos); }
                    tcs2.TrySetResult(true);
                });
                tcs2.Task.Wait();
                foreach (var pImage in mPhotosToUpload)
                {
                    if(pImage != null)
                    {
                        actualUploadAttempt++;
                        var pName = "Lannenix_Appointment_" + string.Format("{0}.png", DateTime.Now.Ticks);
                        var pType = "image/png";
                        // Passing this as the callback routes byte progress for each file to
                        // UploadProgress.
                        var ret = await handler.UploadPhotoFor(BookItApp.Auth, this, pName, pType, pImage, null, mConsultation.ServiceConsultationId);
                        if (ret != null && ret.Success) { uploadSuccessCount++; }
                    }
                }

                var tcs3 = new TaskCompletionSource<bool>();
                mActivity.RunOnUiThread(() =>
                {
                    if (AWController != null) { AWController.mProgressView.FinishProgress(); AWController.RemoveProgressBar(); }
                    else { mProgressView.FinishProgress(); RemoveProgressBar(); }

                    // Only upload mode reports success or failure in a toast; a fresh submission
                    // goes straight to its result page.
                    if (mResumingUpload)
                    {
                        if (actualUploadAttempt == uploadSuccessCount) { ActivityExtensions.ToastMessage(mActivity, AppLocalization.Labels.common_uploadComplete, ToastMessageStatus.Success, ToastLength.Short); }
                        else { ActivityExtensions.ToastMessage(mActivity, AppLocalization.Labels.common_uploadFailed, ToastMessageStatus.Error, ToastLength.Short); }
                    }
                    tcs3.TrySetResult(true);
                });
                tcs3.Task.Wait();
            }
            catch (Exception)
            {
                if(mActivity != null)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        var message = "An error occurred attempting to upload your photos. Please try again later. ";
                        mActivity.Alert("Error", message);
                    });
                }
            }
        }

        /// <summary>
        /// Turns per-file byte counts into overall progress across all photos. When a new file
        /// starts, its smaller byte count no longer raises the total, so the value reached so far
        /// is banked in mCompletedUploadProgress. For example, with 500 000 total bytes, the first
        /// file's 200 000 gives 0.4; then 150 000 of the second gives 0.4+0.3=0.7, shown as 70.
        /// </summary>
        public void UploadProgress(long bytesUploaded, long totalBytes)
        {
            double currentSingleImageProgress = (bytesUploaded) / (mTotalBytesToStream * 1.0);
            currentSingleImageProgress += mCompletedUploadProgress;
            if (currentSingleImageProgress > mCurrentUploadProgress)
            {
                mCurrentUploadProgress += (currentSingleImageProgress - mCurrentUploadProgress);
            }
            else { mCompletedUploadProgress = mCurrentUploadProgress; }

            var tcs = new TaskCompletionSource<bool>();
            mActivity.RunOnUiThread(() =>
            {
                if (AWController != null) { AWController.mProgressView.SetProgress((int)(mCurrentUploadProgress * 100), true); }
                else { mProgressView.SetProgress((int)(mCurrentUploadProgress * 100), true); }
                tcs.TrySetResult(true);
            });
            // The calling upload thread waits until the progress bar has been updated.
            tcs.Task.Wait();
        }

		public override void OnPause()
		{
			base.OnPause();
            // Leaving the screen marks the consultation's messages as read, as OnResumeFragment
            // does.
            TelleLio.AndroidNS.Helpers.Data.UpdateLastReadFor(0, mConsultation.ServiceConsultationId);
		}
	}
}
