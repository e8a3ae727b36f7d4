/*
 * Runs a multi-page booking wizard. It reads its starting inputs from intent extras and from
 * cached entries stored for the signed-in user, builds the appointment request, and fills a
 * ViewPager with AWFragment pages supplied by AWHelper, dropping leading pages that should not be
 * shown. GoNext and GoBack hand the current page to the helper on a pool thread and then refresh
 * the title on the UI thread. Reserving a time creates or updates a server quote held in
 * mCurrentQuote, applies the matching quote item to the appointment and lists the quote's forms.
 * For non-class bookings it also runs a one-second countdown until the quote expires, when the
 * user can extend the quote or close. Leaving from the first page, or confirming the close button,
 * releases the quote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.AndroidNS.Subclasses.materialCalendar.views;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using BookItCore;
using Java.Lang;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helper;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Wizard", Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme",
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, MainLauncher = false)]
    public partial class WizardActivity : BaseActivity
    {
        object mBookingTimerLock = new object();
        /// <summary>
        /// One entry per form URL of the current quote, rebuilt by SetupQuoteForms. While it is
        /// empty, CheckIfFormsValid and CheckIfFormsSubmitted both return true.
        /// </summary>
        public List<FormValidationItem> mQuoteForms = new List<FormValidationItem>();
        /// <summary>
        /// Page types passed as JSON in the "skip" extra. It stays empty when the extra is missing
        /// or holds the text "null".
        /// </summary>
        public List<Type> mSkipPages = new List<Type>();

        /** Common Booking Parameters and Variables **/
        public APPAppointmentItem mRequestItem;
        /// <summary>
        /// Wizard mode from the "state" extra. It chooses the close prompt, whether a successful
        /// reservation starts the countdown, and whether the wizard hands an added service back to
        /// its caller.
        /// </summary>
        public AWStates mState;
        /// <summary>
        /// Built in OnCreate from this activity, the pager and its adapter, and used to get the
        /// initial pages and to move forward and back. OnDestroy sets it to null, after which
        /// queued navigation work does nothing.
        /// </summary>
        AWHelper mAWHelper;
        ViewPager mViewPager;
        ThemeTextView tvBookingTimer;
        LinearLayout llBookingTimer;
        LinearLayout llProgressContainer;
        ProgressBar pbLoader;
        /// <summary>
        /// Holds the wizard pages. Its mFragmentList is searched by identifier or by fragment type
        /// to reach the date-time page and the appointment detail page.
        /// </summary>
        MainPagerAdapter mPageAdapter;
        /// <summary>
        /// Quote reserved on the server for this booking. Its id and reference go into every later
        /// reserve, extend and release call. Null means no quote is held.
        /// </summary>
        public BIQuote mCurrentQuote;
        public Dictionary<long, FrameLayout> mFormWebViewContainers;

        /// <summary>
        /// Looks up the page at the pager's current index each time it is read, so after
        /// ProcessNext or ProcessBack it gives the page the pager now shows.
        /// </summary>
        public AWFragment mCurrentPage => (AWFragment) mPageAdapter.GetItem(mViewPager.CurrentItem);

        // For Category Flow
        public long mCategoryId;
        /// <summary>
        /// Taken from mPreSelectedService in OnCreate when still unset. Together with
        /// mRedeemFromPackage it decides the store location in PreAssignRequestProperties.
        /// </summary>
        public BIService mService;
        public BIService mPreSelectedService;
        public long mPreSelectedClassId;
        public BIClass mPreSelectedClass;
        public APPClassSchedule mPreSelectedClassSchedule;
        /// <summary>
        /// Service list read from the "wizardBundle_servicesSelection" cache entry, or null when
        /// that entry is missing.
        /// </summary>
        public List<APPService> mPreSelectedServicesList;
        /// <summary>
        /// Set only when the "preSelectedDate" extra holds a JSON date; otherwise null.
        /// </summary>
        public DateTime? mPreSelectedBookingDate;
        /// <summary>
        /// Set only when the "preSelectedCouponId" extra is positive, so an absent extra or 0
        /// leaves it null.
        /// </summary>
        public long? mPreSelectedCouponId;
        public APPCompanyLocation mPreSelectedBookingLocation;
        /// <summary>
        /// Package to redeem. The cached entry is read first and the intent extra only when no
        /// cached entry exists.
        /// </summary>
        public APPUserPackages mRedeemFromPackage;
        /// <summary>
        /// Id from the "fromConsultId" extra. 0 means none, and a positive value is copied into
        /// every reserve request.
        /// </summary>
        public long mBookFromConsultationId;
        ThemeTextView tvNavTitle;

        /// <summary>
        /// Gives the original appointment's mobile flag, address and store location when the wizard
        /// adds a service to an existing appointment.
        /// </summary>
        public AddAppointmentServiceDelegate mAddMultiServiceDelegate;
        public RescheduleAppointmentDelegate mRescheduleApptDelegate;

        /// <summary>
        /// Dialog shown while a quote extension is in progress; HideLoading dismisses it.
        /// </summary>
        private ProgressDialog mProgressDialog;

        /// <summary>
        /// One-second countdown for the current quote. StartBookingTimer disposes any previous
        /// instance before creating a new one.
        /// </summary>
        System.Timers.Timer mBookingTimer;
        /// <summary>
        /// Fills the wizard inputs from the intent or from cached data keyed by "wizardBundle_"
        /// names and the current user id. Every cached entry that is found gets deleted after
        /// reading, even when its Data is null. For the appointment, the location and the
        /// multi-service delegate, the intent extra wins and the cache is read only when the extra
        /// is missing. For the package the cache wins. String extras count as missing when empty or
        /// equal to the text "null", which is what a serialized null produces. savedInstanceState
        /// is not read.
        /// </summary>
        private void CheckExtras(Bundle savedInstanceState)
        {
            /** Get Extras that have been passed **/
            var state = Intent.GetIntExtra("state", 1);
            // The extra defaults to 1 and is cast straight to AWStates.
            mState = (AWStates) state;
            var categoryId = Intent.GetLongExtra("categoryId", 0L);
            mCategoryId = categoryId;

            var strskip = Intent.GetStringExtra("skip");

            if (!string.IsNullOrEmpty(strskip) && strskip != "null")
            {
                // Newtonsoft resolves each JSON entry to a Type object.
                mSkipPages = JsonConvert.DeserializeObject<List<Type>>(strskip);
            }

            // get details from from cached
            var cachedSelectedService =
                DataHelper.GetCachedData<BIService>("wizardBundle_preSelectedService", BookItApp.Auth.UserId);
            // An entry that exists but has null Data leaves the field unset but is still deleted.
            if (cachedSelectedService != null)
            {
                if (cachedSelectedService.Data != null)
                {
                    mPreSelectedService = cachedSelectedService.Data;
                }

                DataHelper.DeleteCachedData("wizardBundle_preSelectedService", BookItApp.Auth.UserId);
            }
            
            var cachedSelectedServices =
                DataHelper.GetCachedData<List<APPService>>("wizardBundle_servicesSelection", BookItApp.Auth.UserId);
            if (cachedSelectedServices != null)
            {
                if (cachedSelectedServices.Data != null)
                {
                    mPreSelectedServicesList = cachedSelectedServices.Data;
                }

                DataHelper.DeleteCachedData("wizardBundle_servicesSelection", BookItApp.Auth.UserId);
            }

            var cachedClass = DataHelper.GetCachedData<BIClass>("wizardBundle_preSelectedClass", BookItApp.Auth.UserId);

            if (cachedClass != null)
            {
                if (cachedClass.Data != null)
                {
                    mPreSelectedClass = cachedClass.Data;
                }
                DataHelper.DeleteCachedData("wizardBundle_preSelectedClass", BookItApp.Auth.UserId);
            }

            var classSchedule = Intent.GetStringExtra("classSchedule");
            if (!string.IsNullOrEmpty(classSchedule) && classSchedule != "null")
            {
                mPreSelectedClassSchedule = JsonConvert.DeserializeObject<APPClassSchedule>(classSchedule);
            }

            // Because the cache takes precedence, an existing cached entry with null Data also
            // stops the intent extra from being read.
            var redeemFromPackageCached =
                DataHelper.GetCachedData<APPUserPackages>("wizardBundle_redeemFromPackage", BookItApp.Auth.UserId);
            if (redeemFromPackageCached != null)
            {
                if (redeemFromPackageCached.Data != null)
                {
                    mRedeemFromPackage = redeemFromPackageCached.Data;
                }
                
                DataHelper.DeleteCachedData("wizardBundle_redeemFromPackage", BookItApp.Auth.UserId);
            }
            else
            {
                var redeemFromPackage = Intent.GetStringExtra("redeemFromPackage");
                if (!string.IsNullOrEmpty(redeemFromPackage) && redeemFromPackage != "null")
                {
                                mRedeemFromPackage = JsonConvert.DeserializeObject<APPUserPackages>(redeemFromPackage);
                }
            }

            // When this extra is present, the cache is not touched and any cached appointment
            // stays stored.
            var req = Intent.GetStringExtra("appointment");
            if (!string.IsNullOrEmpty(req) && req != "null")
            {
                mRequestItem = JsonConvert.DeserializeObject<APPAppointmentItem>(req);
            }
            else
            {
                var cachedReq = DataHelper.GetCachedData<APPAppointmentItem>("wizardBundle_appointment", BookItApp.Auth.UserId);

                if (cachedReq != null)
                    {
                    if (cachedReq.Data != null)
                    {
                        mRequestItem = cachedReq.Data;
                    }
                    DataHelper.DeleteCachedData("wizardBundle_appointment", BookItApp.Auth.UserId);
                }
            }

            var location = Intent.GetStringExtra("location");
            if (!string.IsNullOrEmpty(location) && location != "null")
            {
                mPreSelectedBookingLocation = JsonConvert.DeserializeObject<APPCompanyLocation>(location);
            }
            else
            {
                var cachedLocation = DataHelper.GetCachedData<APPCompanyLocation>("wizardBundle_location", BookItApp.Auth.UserId);

                if (cachedLocation != null)
                {
                    if (cachedLocation.Data != null)
                    {
                        mPreSelectedBookingLocation = cachedLocation.Data;
                    }
                    DataHelper.DeleteCachedData("wizardBundle_location", BookItApp.Auth.UserId);
                }
            }

            // This runs after the appointment was read, so a reschedule delegate's OriginalRequest
            // replaces whatever the extra or the cache supplied.
            var apptDelegate =
                DataHelper.GetCachedData<RescheduleAppointmentDelegate>("wizardBundle_rescheduleDelegate", BookItApp.Auth.UserId);

            if (apptDelegate != null)
            {
                var del = apptDelegate.Data;
                if (del != null)
                {
                    mRequestItem = del.OriginalRequest;

                }
                DataHelper.DeleteCachedData("wizardBundle_rescheduleDelegate", BookItApp.Auth.UserId);
            }

            var multiServiceDelegate = Intent.GetStringExtra("multiServiceDelegate");
            if (!string.IsNullOrEmpty(multiServiceDelegate) && multiServiceDelegate != "null")
            {
                mAddMultiServiceDelegate =
                    JsonConvert.DeserializeObject<AddAppointmentServiceDelegate>(multiServiceDelegate);
            }
            else
            {
                var cachedMultiServiceDelegate =
                    DataHelper.GetCachedData<AddAppointmentServiceDelegate>("wizardBundle_multiServiceDelegate",
                        BookItApp.Auth.UserId);

                if (cachedMultiServiceDelegate != null)
                {
                    if (cachedMultiServiceDelegate.Data != null)
                    {
                        mAddMultiServiceDelegate = cachedMultiServiceDelegate.Data;
                    }
                    DataHelper.DeleteCachedData("wizardBundle_multiServiceDelegate", BookItApp.Auth.UserId);
                }
            }

            var consultId = Intent.GetLongExtra("fromConsultId", 0L);
            mBookFromConsultationId = consultId;

            // Only a positive id is kept; 0 is the default for a missing extra.
            var couponId = Intent.GetLongExtra("preSelectedCouponId", 0L);
            if (couponId > 0)
            {
                mPreSelectedCouponId = couponId;
            }

            var date = Intent.GetStringExtra("preSelectedDate");

            if (!string.IsNullOrEmpty(date) && date != "null")
            {
                // The extra is expected to be a JSON-serialized DateTime, quotes included.
                mPreSelectedBookingDate = JsonConvert.DeserializeObject<DateTime>(date);
            }
        }

        /// <summary>
        /// Order matters. CheckExtras must fill the preselected fields before the request item is
        /// built. The views must be found before SetupViewPager, which writes tvNavTitle.
        /// PreAssignRequestProperties sets the location before any page loads its data.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.layout_wizard);
            
            CheckExtras(savedInstanceState);
            var theme = BookItApp.Theme;

            // Navbar
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tv_toolbar_title);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = AppLocalization.Labels.appt_wizard_bookAppointment;
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            var btnClose = FindViewById<ImageView>(Resource.Id.iv_close_wizard);
            btnClose.Clickable = true;
            btnClose.Enabled = true;
            // Opens a confirmation whose text depends on mState before closing.
            btnClose.Click += CloseWizard;

            // Booking Timer
            tvBookingTimer = FindViewById<ThemeTextView>(Resource.Id.tv_booking_timer);
            tvBookingTimer.Type = LabelType.SubtitleText;
            llBookingTimer = FindViewById<LinearLayout>(Resource.Id.ll_bookingTimer);

            llProgressContainer = FindViewById<LinearLayout>(Resource.Id.ll_progress_container);

            pbLoader = FindViewById<ProgressBar>(Resource.Id.pb_loader_next);

            mViewPager = FindViewById<ViewPager>(Resource.Id.vp_wizard);

            // The adapter starts empty. SetupViewPager adds pages on a pool thread and attaches
            // the adapter to the pager only afterwards, on the UI thread.
            mPageAdapter = new MainPagerAdapter(SupportFragmentManager);
            mViewPager.AddOnPageChangeListener(new FragmentPageListener(mPageAdapter));

            mAWHelper = new AWHelper(this, mViewPager, mPageAdapter);

            // A new request is built only when no appointment came from the extras, the cache or a
            // reschedule delegate. A preselected class is checked last, so it wins over a
            // preselected service; with both cached the item is built from the class and its
            // schedule, and the schedule may be null.
            if (mRequestItem == null)
            {
                mRequestItem = new APPAppointmentItem();

                if (mPreSelectedService != null)
                {
                    mRequestItem = new APPAppointmentItem(mPreSelectedService);
                }

                if (mPreSelectedClass != null)
                {
                    mRequestItem = new APPAppointmentItem(mPreSelectedClass, mPreSelectedClassSchedule);
                }
            }

            // Keeps any service already set and only falls back to the preselected one.
            if (mPreSelectedService != null && mService == null)
            {
                mService = mPreSelectedService;
            }

            PreAssignRequestProperties();
            SetupViewPager();
        }

        /// <summary>
        /// Checked on every resume. If the company disallows client booking, an alert appears and
        /// the wizard finishes when it is dismissed; class bookings get their own message.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!BookItApp.CurrentCompany.AllowClientBooking)
            {
                var message = AppLocalization.Messages.cmpy_noBooking_prompt;

                if (mState == AWStates.CreateClassApointment)
                {
                    message = AppLocalization.Messages.cmpy_noBooking_class_prompt;
                }

                this.Alert(AppLocalization.Labels.common_sorry, message, () =>
                {
                    Finish();
                });
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Picks the confirmation title and text for the current mode. Modes without a case keep
        /// both as empty strings. On confirmation the activity finishes and the quote is released
        /// in the background.
        /// </summary>
        void CloseWizard(object sender, EventArgs e)
        {
            string header = "";
            string prompt = "";
            switch (mState)
            {
                case AWStates.CreateServiceAppointment:
                    header = AppLocalization.Labels.appt_closeBooking;
                    prompt = AppLocalization.Messages.appt_closeBooking_prompt;
                    break;

                case AWStates.CreateAddServiceAppointment:
                    header = AppLocalization.Labels.appt_closeAddService;
                    prompt = AppLocalization.Messages.appt_closeAddService_prompt;
                    break;

                case AWStates.RescheduleServiceAppointment:
                    header = AppLocalization.Labels.appt_closeRescheduling;
                    prompt = AppLocalization.Messages.appt_closeRescheduling_prompt;
                    break;

                case AWStates.CreateClassApointment:
                    header = AppLocalization.Labels.class_closeBooking;
                    prompt = AppLocalization.Messages.class_closeBooking_prompt;
                    break;

                case AWStates.CreateInStoreConsultationAppointment:
                    header = AppLocalization.Labels.appt_bookingConsultation;
                    prompt = AppLocalization.Messages.appt_bookingConsultation_prompt;
                    break;

                case AWStates.CreateInAppConsulation:
                    header = AppLocalization.Labels.consult_closeConsultationRequest;
                    prompt = AppLocalization.Messages.consult_closeConsultationRequest_prompt;
                    break;
            }

            this.AlertPrompt(header, prompt, () =>
            {
                Finish();
                // ReleaseQuote calls the server only when a quote is held, then posts the timer
                // removal to the UI thread.
                ThreadPool.QueueUserWorkItem(async o => {ReleaseQuote();});
            });
        }
        /// <summary>
        /// Keeps the dialog from StaticHelper.GetLoadingDialog in mProgressDialog so HideLoading
        /// can dismiss it.
        /// </summary>
        public void ShowLoading()
        {
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog = StaticHelper.GetLoadingDialog(this);
        }

        /// <summary>
        /// Does nothing if ShowLoading never ran. The field still refers to the dismissed dialog
        /// afterwards.
        /// </summary>
        public void HideLoading()
        {

            if (mProgressDialog != null)
            {
                mProgressDialog.Dismiss();
            }
        }
        /// <summary>
        /// Sets the request's location before the pages load. In add-service mode it copies the
        /// original appointment's mobile address or store location. Otherwise, when redeeming a
        /// package for a known service, it uses the service location whose id equals the package's.
        /// For example, with package LocationId 5 and service locations 3 and 5, location 5 is
        /// taken; with only 3, a new location with id 5 and the package's name is built. A
        /// preselected booking location is applied last and overrides both.
        /// </summary>
        public void PreAssignRequestProperties()
        {
            if (mState == AWStates.CreateAddServiceAppointment && mAddMultiServiceDelegate != null)
            {
                // set the same location
                if (mAddMultiServiceDelegate.OriginalRequestIsMobile)
                {
                    // The store location is cleared so the request carries only the mobile
                    // address.
                    mRequestItem.StoreLocation = null;
                    mRequestItem.IsMobile = true;
                    mRequestItem.MobileAddress = mAddMultiServiceDelegate.OriginalRequestMobileAddress;
                }
                else
                {
                    mRequestItem.StoreLocation = mAddMultiServiceDelegate.OriginalRequestStoreLocation;
                }
            }
            else if (mService != null && mRedeemFromPackage != null)
            {
                // Package redemptions are always booked in store.
                mRequestItem.IsMobile = false;
                var assignLoc = mService.Locations
                    .Where(x => x.LocationId == mRedeemFromPackage.LocationId)
                    .FirstOrDefault();

                if (assignLoc != null)
                {
                    mRequestItem.StoreLocation = assignLoc;
                }
                else
                {
                    var newLoc = new BICompanyLocation
                    {
                        LocationId = mRedeemFromPackage.LocationId,
                        LocationName = mRedeemFromPackage.LocationName
                    };
                    mRequestItem.StoreLocation = newLoc;
                }
            }


            // Only id and name are copied into a new BICompanyLocation. IsMobile keeps the value
            // set above.
            if (mPreSelectedBookingLocation != null)
            {
                var newLoc = new BICompanyLocation
                {
                    LocationId = mPreSelectedBookingLocation.LocationId,
                    LocationName = mPreSelectedBookingLocation.LocationName
                };

                mRequestItem.StoreLocation = newLoc;
            }
        }
        /// <summary>
        /// Runs on a pool thread because pages load their data asynchronously. When the first page
        /// should show, only its prerequisites are loaded. Otherwise leading hidden pages are
        /// processed and dropped until the first visible one. For example, pages A and B hidden and
        /// C shown gives a wizard that starts at C. The remaining pages are then added to the
        /// adapter, and the pager is attached on the UI thread.
        /// </summary>
        public void SetupViewPager()
        {
            ThreadPool.QueueUserWorkItem(async o =>
            {
                if (mAWHelper != null && mPageAdapter != null && mViewPager != null)
                {
                    var pages = mAWHelper.GetInitPages();
                    if (pages.First().ShouldShowPage())
                    {
                        await pages.First().GetPrereqData();
                        pages.First().OnResumeFragment();
                    }
                    else
                    {
                        // The loop runs over a copy so pages can shrink during it. RemoveAt(0)
                        // always drops the page just processed, because every earlier page is
                        // already gone.
                        foreach (var page in pages.ToList())
                        {
                            if (page.ShouldShowPage())
                            {
                                await page.GetPrereqData();
                                page.OnResumeFragment();
                                break;
                            }
                            else
                            {
                                // A hidden page still awaits both GetPrereqData and GetNextData
                                // before it is removed, as if the user had passed through it.
                                await page.GetPrereqData();
                                await page.GetNextData();
                                pages.RemoveAt(0);
                            }
                        }
                    }

                    foreach (AWFragment fragment in pages)
                    {
                        mPageAdapter.AddFragment(fragment, fragment.Tag);
                        
                    }

                    RunOnUiThread(() =>
                    {
                        // Keeping as many offscreen pages as there are pages keeps every fragment
                        // alive in the pager.
                        mViewPager.OffscreenPageLimit = pages.Count;
                        mViewPager.Adapter = mPageAdapter;
                        // Title and resume call go to the first page that remained after hidden
                        // pages were dropped.
                        tvNavTitle.Text = ((AWFragment) mPageAdapter.mFragmentList.First()).WizardTitle;
                        ((AWFragment) mPageAdapter.mFragmentList.First()).OnResumeFragment();
                    });
                }
            });
        }

        /// <summary>
        /// TriggerDelegates runs first. In add-service mode on the last page it returns the item to
        /// the caller and finishes. The helper then processes the current page off the UI thread,
        /// and the title is refreshed from whichever page the pager shows after that.
        /// </summary>
        public void GoNext()
        {
            TriggerDelegates();
            ShowLoadingPB();
            ThreadPool.QueueUserWorkItem(async o =>
            {
                if (mAWHelper != null && tvNavTitle != null)
                {
                    await mAWHelper.ProcessNext(mCurrentPage);
                    RunOnUiThread(() =>
                    {
                        tvNavTitle.Text = mCurrentPage.WizardTitle;
                        HideLoadingPB();
                    });
                }
            });
        }

        /// <summary>
        /// Checks in this order: pop a fragment from the support back stack if there is one, close
        /// the wizard and release the quote when on the first page, or ask the helper to step back
        /// from the current page. For example, on the second page with an empty back stack,
        /// ProcessBack runs.
        /// </summary>
        public void GoBack()
        {
            var fragmentManager = SupportFragmentManager;
            if (fragmentManager.BackStackEntryCount > 0)
            {
                fragmentManager.PopBackStack();
            }
            else if (mViewPager.CurrentItem == 0)
            {
                Finish();
                ThreadPool.QueueUserWorkItem(async o => { await ReleaseQuote(); });
            }
            else
            {
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    if (mAWHelper != null && tvNavTitle != null)
                    {
                        await mAWHelper.ProcessBack(mCurrentPage);
                        RunOnUiThread(() =>
                        {
                            tvNavTitle.Text = mCurrentPage.WizardTitle;
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Touches a view, so it must run on the UI thread.
        /// </summary>
        public void ShowLoadingPB()
        {
            pbLoader.Visibility = ViewStates.Visible;
        }

        public void HideLoadingPB()
        {
            pbLoader.Visibility = ViewStates.Gone;
        }
        
        /// <summary>
        /// Builds a quote request from the item and passes the held quote's id and reference; with
        /// no quote held they are 0 and empty. Returns true only when the server reports success.
        /// Class bookings apply the quote without a countdown, and their failures raise no alert.
        /// Other bookings start the countdown on success. An expired quote leads to the extension
        /// offer. Any other failure, or no response at all, shows an alert and then runs
        /// pFailedReserveCallback or goes back to the date-time page.
        /// </summary>
        public async Task<bool> ReserveQuote(APPAppointmentItem pQuotable, bool useApptItemForRedeemables = true, long? pRedeemedCouponId = null, long? pRedeemedPackageId = null, long? pRedeemedPurchasedPackageId = null, Action pFailedReserveCallback = null)
        {
            bool success = false;
            long quoteId = 0;
            string quoteGuid = "";

            if (mCurrentQuote != null)
            {
                quoteId = mCurrentQuote.QuoteId;
                quoteGuid = mCurrentQuote.QuoteRef.ToString();
            }

            var reserveRequest = await pQuotable.CreateQuoteRequest("YOUR_GOOGLE_API_KEY", quoteId, quoteGuid);

            if (!useApptItemForRedeemables)
            {
                // All three ids are overwritten, so a null argument clears what the item supplied.
                reserveRequest.PackageId = pRedeemedPackageId;
                reserveRequest.PackagePurchaseId = pRedeemedPurchasedPackageId;
                reserveRequest.CouponId = pRedeemedCouponId;
            }

            if (mBookFromConsultationId > 0)
            {
                // Only positive consultation ids are sent.
                reserveRequest.ServiceConsultId = mBookFromConsultationId;
            }

            if (mState == AWStates.RescheduleServiceAppointment)
            {
                reserveRequest.ForReschedule = true;
            }

            var handler = new SharedCore.WebServices.WebHandler();
            var ret = await handler.ReserveQuote(BookItApp.Auth, reserveRequest);

            if (ret != null)
            {
                if (mState == AWStates.CreateClassApointment)
                {
                    if (ret.Success)
                    {
                        success = true;
                        var quote = ret.Quote;
                        ApplyQuoteToItem(quote, pQuotable);

                        // The quote item is applied to the appointment before the quote is stored
                        // and its forms are listed.
                        mCurrentQuote = quote;
                        SetupQuoteForms(quote);
                    }
                }
                else
                {
                    if (ret.Success)
                    {
                        success = true;
                        var quote = ret.Quote;
                        ApplyQuoteToItem(quote, pQuotable);

                        mCurrentQuote = quote;
                        SetupQuoteForms(quote);
                        // The countdown is posted to the UI thread because it changes views; the
                        // quote's ExpiresOn is the deadline.
                        RunOnUiThread(() => { StartBookingTimer(quote.ExpiresOn); });
                    }
                    else
                    {
                        if (ret.IsExpired)
                        {

                            // The old countdown is hidden before the user is offered an extension.
                            RunOnUiThread(() =>
                            {
                                EndBookingTime();
                                TryExtendQuote();
                            });
                        }
                        else
                        {
                            // Show error that the reserve was not successful
                            RunOnUiThread(() =>
                            {
                                this.Alert(AppLocalization.Labels.common_unavailable, ret.Message, () =>
                                {
                                    // A caller-supplied callback replaces the default return to
                                    // the date-time page.
                                    if (pFailedReserveCallback != null)
                                    {
                                        pFailedReserveCallback();
                                    }
                                    else
                                    {
                                        GoBackToAvailabilitiesPage();
                                    }
                                });
                            });
                        }
                    }
                }
            }
            else
            {
                // A missing response is silent for class bookings and raises a generic try-again
                // alert otherwise.
                if (mState != AWStates.CreateClassApointment)
                {
                    // Show error that the reserve was not successful
                    RunOnUiThread(() =>
                    {
                        this.Alert(AppLocalization.Labels.common_unavailable, AppLocalization.Messages.common_pleaseTryAgainLater, () =>
                        {
                            if (pFailedReserveCallback != null)
                            {
                                pFailedReserveCallback();
                            }
                            else
                            {
                                GoBackToAvailabilitiesPage();
                            }
                        });
                    });
                }
            }
            return success;
        }

        /// <summary>
        /// Rebuilds the list only when the quote has form URLs; a quote without forms leaves the
        /// previous list as it is. Each entry's Index is its position. For example, two URLs give
        /// entries 0 and 1, each with "&amp;type=2" appended. The '&amp;' separator expects the URL
        /// to already contain a query string.
        /// </summary>
        private void SetupQuoteForms(BIQuote pQuote)
        {
            if (pQuote.FormUrls != null && pQuote.FormUrls.Count > 0)
            {
                mQuoteForms = new List<FormValidationItem>();
                for (int i = 0; i < pQuote.FormUrls.Count; i++)
                {
                    mQuoteForms.Add(new FormValidationItem
                    {
                        Index = i,
                        FormUrl = pQuote.FormUrls[i] + "&type=2" // add query params to custom forms url
                    });
                }
            }
        }
        /// <summary>
        /// True when there are no forms. Otherwise true only when no form has IsValid false; three
        /// forms with one invalid give false.
        /// </summary>
        public bool CheckIfFormsValid()
        {
            bool isValid = true;
            if(mQuoteForms != null && mQuoteForms.Count > 0)
            {
                isValid = false;
                isValid = !(mQuoteForms.Any(r => r.IsValid == false));
            }

            return isValid;
        }
        /// <summary>
        /// Same rule as CheckIfFormsValid, applied to IsSubmitted.
        /// </summary>
        public bool CheckIfFormsSubmitted()
        {
            bool isSubmitted = true;
            if (mQuoteForms != null && mQuoteForms.Count > 0)
            {
                isSubmitted = false;
                isSubmitted = !(mQuoteForms.Any(r => r.IsSubmitted == false));
            }

            return isSubmitted;
        }
        /// <summary>
        /// Finds the page whose Identifier is "AWDateTime" and closes the wizard when there is
        /// none. If that page should show, it awaits GetBackToPageData, moves the pager there with
        /// animation unless it is already current, reloads availabilities and reapplies the times
        /// for the remembered date. If the page should not show, nothing happens. Being async void,
        /// callers cannot await it.
        /// </summary>
        async void GoBackToAvailabilitiesPage()
        {
            var index = mPageAdapter.mFragmentList.FindIndex(x => (x as AWFragment).Identifier == "AWDateTime");
            if (index > -1)
            {
                var prevPage = (AWFragment) mPageAdapter.mFragmentList[index];
                if (prevPage.ShouldShowPage())
                {
                     await prevPage.GetBackToPageData();
                         if (mCurrentPage.Identifier == "AWDateTime")
                         {
                             var dtPage = prevPage as AWDateTimeFragment;
                             // The selected date is read before RefreshAvailabilities and applied
                             // again after it.
                             var selectedDate = dtPage.mSelectedDate;
                             dtPage.RefreshAvailabilities();
                             if (selectedDate.HasValue)
                             {
                                 dtPage.SetTimes(selectedDate.Value);
                             }
                         }
                         else
                         {
                            
                             mViewPager.SetCurrentItem(index, true);
                             var dtPage = prevPage as AWDateTimeFragment;
                             var selectedDate = dtPage.mSelectedDate;
                             dtPage.RefreshAvailabilities();
                             if (selectedDate.HasValue)
                             {
                                 dtPage.SetTimes(selectedDate.Value);
                             }
                         }
                }
            }
            else
            {
                this.Finish();
            }
        }
        /// <summary>
        /// Chooses which quote item belongs to the appointment, in order. First the item's own
        /// QuoteItemId if the quote still has it. Then a match on service, date, time of day and
        /// employee. Then the first quote item not claimed by other appointments on the review
        /// page. Then the newest item by AddedOn. For example, items 10 (claimed elsewhere) and 11,
        /// with no exact match, give 11.
        /// </summary>
        void ApplyQuoteToItem(BIQuote pQuote, APPAppointmentItem pQuotable)
        {
            BIQuoteItem quoteItem = null;

            List<long> otherQuoteItemIds = new List<long>();
            var idx = mPageAdapter.mFragmentList.FindIndex(x => (x as AWFragment).Identifier == "AWReview");
            if (idx > -1)
            {
                var apptPage = ((mPageAdapter.mFragmentList[idx] as AWFragment) as AppointmentDetailFragment);
                // Another appointment counts only when both its service and its start time differ
                // from this one; one sharing either is not excluded.
                otherQuoteItemIds = apptPage.mAppointments.Where(x => x.ServiceId != pQuotable.ServiceId && x.TimeFrom != pQuotable.TimeFrom).Select(x=> x.QuoteItemId).ToList();
            }
            if (pQuotable.QuoteItemId > 0 && pQuote.Items.Any(x=> x.ItemId == pQuotable.QuoteItemId))
            {
                quoteItem = pQuote.Items.Where(x => x.ItemId == pQuotable.QuoteItemId).FirstOrDefault();
            }
            else
            {
                // Any exception thrown while matching is swallowed and leaves quoteItem null, so
                // the fallback below applies.
                try
                {
                    quoteItem = pQuote.Items.Where(x => x.ServiceId == pQuotable.ServiceId && x.RequestedDate.Date==pQuotable.AppointmentDate && x.RequestedDate.TimeOfDay==pQuotable.TimeFrom && x.EmployeeId == pQuotable.Staff?.EmployeeId).FirstOrDefault();
                }
                catch (Exception e)
                {

                }

                if (quoteItem == null)
                {

                    quoteItem = pQuote.Items.Where(x => !otherQuoteItemIds.Contains(x.ItemId)).FirstOrDefault();
                }
            }

            if (quoteItem != null)
            {
                pQuotable.ApplyQuoteItem(quoteItem);
            }
            else
            {

                // With an empty quote the appointment is left unchanged.
                if (pQuote.Items.Count > 0)
                {
                    pQuotable.ApplyQuoteItem(
                        pQuote.Items.OrderByDescending(x => x.AddedOn).FirstOrDefault());
                }
            }
        }
        /// <summary>
        /// Shows the timer bar and replaces any previous timer. Each tick computes the time left
        /// from the device clock. Elapsed fires on a pool thread, so the view updates are posted to
        /// the UI thread. At or below zero the bar is ended and an extension is offered. Under
        /// three minutes the bar switches to the theme's error colour with white text. For example,
        /// 2 minutes 59 seconds left shows "00:02:59" on that background.
        /// </summary>
        public void StartBookingTimer(DateTime pExpirey)
        {
            llBookingTimer.SetBackgroundColor(Color.White);
            tvBookingTimer.SetTextColor(Color.Black);
            llBookingTimer.Visibility = ViewStates.Visible;

            if (mBookingTimer != null)
            {
                mBookingTimer.Dispose();
            }
            mBookingTimer = new System.Timers.Timer(1000);
            mBookingTimer.AutoReset = true;
            mBookingTimer.Elapsed +=
                delegate(object s, ElapsedEventArgs a)
                {
                    var ts = (pExpirey - DateTime.Now);
                    RunOnUiThread(() =>
                    {
                        if (ts < TimeSpan.Zero || ts == TimeSpan.Zero)
                        {
                            EndBookingTime();

                            TryExtendQuote();
                        }

                        if (ts < TimeSpan.FromMinutes(3))
                        {

                            tvBookingTimer.SetTextColor(Color.White);
                            llBookingTimer.SetBackgroundColor(BookItApp.Theme.BGError);
                            // In a custom TimeSpan format each '' pair is an empty literal, so
                            // only hours, minutes and seconds appear, separated by escaped colons.
                            tvBookingTimer.Text = ts.ToString(@"''hh\:mm\:ss''");
                        }
                        else
                        {
                            llBookingTimer.SetBackgroundColor(Color.White);
                            tvBookingTimer.SetTextColor(Color.Black);
                            tvBookingTimer.Text = ts.ToString(@"''hh\:mm\:ss''");
                        }
                    });
                };
            mBookingTimer.Start();
        }

        /// <summary>
        /// Restores the default colours, hides the bar and stops and disposes the timer. The null
        /// checks let it run before the views exist.
        /// </summary>
        public void EndBookingTime()
        {
            if (llBookingTimer != null && tvBookingTimer != null)
            {
                llBookingTimer.SetBackgroundColor(Color.White);
                tvBookingTimer.SetTextColor(Color.Black);
                llBookingTimer.Visibility = ViewStates.Gone;
            }

            if (mBookingTimer != null)
            {
                mBookingTimer.Stop();
                mBookingTimer.Dispose();
            }
        }
        
        /// <summary>
        /// Must run on the UI thread because it shows an alert. Close finishes the wizard. Extend
        /// shows the loading dialog and, on a pool thread, sends the held quote with one item for
        /// each appointment on the detail page. On success the new quote is stored, appointments
        /// matching expired items are dropped, quote items are reapplied and the countdown
        /// restarts. A refusal or no response ends in an alert that finishes the wizard.
        /// </summary>
        public void TryExtendQuote()
        {
            // The catch covers only building the alert; the extension work runs later on a pool
            // thread outside it.
            try
            {
                this.Alert(AppLocalization.Labels.appt_sessionExpired, AppLocalization.Messages.appt_extendQuote_prompt,
                    AppLocalization.Labels.appt_extendQuote_noCloseBooking, AppLocalization.Labels.appt_extendQuote_extend,
                    () =>
                    {
                        Finish();
                    }, () =>
                    {

                        ShowLoading();
                        ThreadPool.QueueUserWorkItem(async delegate
                        {
                            var handler = new SharedCore.WebServices.WebHandler();
                            var request = new QuoteRequest();
                            // The quote's id and reference are read at the moment the user chooses
                            // to extend.
                            request.QuoteId = mCurrentQuote.QuoteId;
                            request.QuoteGuid = mCurrentQuote.QuoteRef.ToString();

                            request.Items = new List<QuoteItemRequest>();
                            if (mPageAdapter.mFragmentList.Any(x => x is AppointmentDetailFragment))
                            {
                                var fragment = mPageAdapter.mFragmentList.Where(x => x is AppointmentDetailFragment)
                                    .FirstOrDefault();
                                if (fragment != null)
                                {
                                    var appFragment = fragment as AppointmentDetailFragment;
                                    if (appFragment.mAppointments != null)
                                    {
                                        foreach (var appt in appFragment.mAppointments)
                                        {
                                            var apptRequest = await appt.CreateQuoteRequest("YOUR_GOOGLE_API_KEY", request.QuoteId, request.QuoteGuid);
                                            // The request's date part plus its requested time
                                            // gives the full start; a midnight date plus 10:30
                                            // becomes that day at 10:30.
                                            request.Items.Add(new QuoteItemRequest
                                            {
                                                QuoteId = apptRequest.QuoteId,
                                                QuoteGuid = apptRequest.QuoteGuid,
                                                ItemId = apptRequest.ItemId,
                                                ServiceId = apptRequest.ServiceId,
                                                RequestedDate =
                                                    apptRequest.RequestedDate.Date.Add(apptRequest.RequestedTime),
                                                IsMobile = apptRequest.IsMobile,
                                                PaddingInMins = apptRequest.PaddingInMinutes,
                                                DistanceInKms = apptRequest.DistanceInKms,
                                                PackageId = apptRequest.PackageId,
                                                PackagePurchaseId = apptRequest.PackagePurchaseId,
                                                CouponId = apptRequest.CouponId,
                                                LocationId = apptRequest.LocationId,
                                                EmployeeId = apptRequest.EmployeeId
                                            });
                                        }
                                    }
                                }
                            }
                            var ret = await handler.ExtendQuote(BookItApp.Auth, request);
                            
                            RunOnUiThread(() =>
                            {
                                HideLoading();
                                if (ret != null)
                                {
                                    if (ret.Success)
                                    {
                                        
                                        mCurrentQuote = ret.Quote;

                                        var apptPage = mPageAdapter.mFragmentList.Where(x => x is AppointmentDetailFragment)
                                            .FirstOrDefault();

                                        AppointmentDetailFragment frg = null;
                                        if (apptPage != null)
                                        {
                                            frg = apptPage as AppointmentDetailFragment;
                                        }

                                        // An appointment is dropped when any expired quote item
                                        // has its service and time of day; the date is not
                                        // compared.
                                        if (ret.Quote.HasInvalidItems)
                                        {
                                            var invalidItems = new List<APPAppointmentItem>();
                                            var validItems = new List<APPAppointmentItem>();
                                            if (frg != null)
                                            {
                                                if (frg.mAppointments != null)
                                                {
                                                    foreach (var appt in frg.mAppointments)
                                                    {
                                                        if (ret.Quote.Items.Any(x=> x.IsExpired && x.ServiceId == appt.ServiceId && x.RequestedDate.TimeOfDay==appt.TimeFrom))
                                                        {
                                                            invalidItems.Add(appt);
                                                        }else
                                                        {
                                                            ApplyQuoteToItem(ret.Quote, appt);
                                                            validItems.Add(appt);
                                                        }
                                                    }

                                                    
                                                    // The detail page keeps only the appointments that
                                                    // survived and redraws.
                                                    frg.mAppointments = validItems;
                                                    frg.RefreshPage();
                                                }
                                            }

                                            // The dropped services' names are joined with commas
                                            // into the localized error text.
                                            var error = string.Format(AppLocalization.Messages.quote_failedToExtendItems_error,
                                                string.Join(",", invalidItems.Select(x=> x.ServiceName)));
                                            this.Alert(AppLocalization.Labels.common_weAreSorry, error, ()=>{return;});
                                        }
                                        else
                                        {

                                            this.Alert(AppLocalization.Labels.quote_extended,
                                                AppLocalization.Messages.quote_extended_success);
                                        }

                                        // Applies the new quote to the main request and to every
                                        // remaining appointment, including those already matched
                                        // in the loop above.
                                        ApplyQuoteToItem(ret.Quote, mRequestItem);

                                        if (frg != null)
                                        {

                                            if (frg.mAppointments != null)
                                            {
                                                foreach (var appt in frg.mAppointments)
                                                {

                                                    ApplyQuoteToItem(ret.Quote, appt);
                                                }
                                            }
                                        }
                                        // The countdown restarts with the extended quote's expiry.
                                        StartBookingTimer(ret.Quote.ExpiresOn);
                                    }
                                    else
                                    {
                                        this.Alert(AppLocalization.Labels.quote_cannotExtend, ret.Message, () =>
                                        {
                                            Finish();
                                        });
                                    }
                                }
                                else
                                {

                                    this.Alert(AppLocalization.Labels.common_connectionError,
                                        AppLocalization.Messages.common_pleaseTryAgainLater, () =>
                                        {
                                            Finish();
                                        });
                                }
                            });
                        });
                    });
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Creates a new progress view each time, replaces any child already in the container and
        /// shows it. The view is kept in the public mProgressView so other code can reach it.
        /// </summary>
        public void ShowProgressBar()
        {
            mProgressView = new ProgressContainerView(this);

            if(llProgressContainer.ChildCount > 0)
            {
                llProgressContainer.RemoveAllViews();
            }

            llProgressContainer.AddView(mProgressView);
            llProgressContainer.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// mProgressView still refers to the removed view afterwards.
        /// </summary>
        public void RemoveProgressBar()
        {
            if (llProgressContainer.ChildCount > 0)
            {
                llProgressContainer.RemoveAllViews();
            }

            llProgressContainer.Visibility = ViewStates.Gone;
        }

        public ProgressContainerView mProgressView;
        ProgressContainerView tempProgress;

        public override void OnBackPressed()
        {
            GoBack();
        }

        /// <summary>
        /// Back key presses go to GoBack, and the method returns false without calling the base
        /// handler.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                GoBack();
                return false;
            }

            return base.OnKeyDown(keyCode, e);
        }
        
        /// <summary>
        /// Acts only in add-service mode. When a hidden page index is given it must equal the last
        /// page index, and otherwise the pager must be on the last page. With four pages either
        /// index must be 3. The request item is then handed back and the activity finishes.
        /// </summary>
        public void TriggerDelegates(int? mHiddenPageIndex = null)
        {
            if (mState == AWStates.CreateAddServiceAppointment)
            {
                if (mHiddenPageIndex != null)
                {
                    if (mHiddenPageIndex == mPageAdapter.Count - 1)
                    {
                        AddServiceToAppointmentForResult(mRequestItem);
                        Finish();
                    }
                }
                else if (mViewPager.CurrentItem == mPageAdapter.Count - 1)
                {
                    AddServiceToAppointmentForResult(mRequestItem);
                    Finish();
                }
            }
        }

        /// <summary>
        /// The item travels through the cache under "addedAppointmentItem" for the current user,
        /// not in the intent. The caller gets Result.Ok with an empty intent and has to read the
        /// cache.
        /// </summary>
        public void AddServiceToAppointmentForResult(APPAppointmentItem pItem)
        {
            var returnIntent = new Intent();
            DataHelper.SaveCachedData(pItem, "addedAppointmentItem", BookItApp.Auth.UserId);
            SetResult(Result.Ok, returnIntent);

        }

        /// <summary>
        /// Does nothing without a held quote. Otherwise it asks the server to release the quote,
        /// clears mCurrentQuote whatever the response, and hides the countdown on the UI thread
        /// unless pRemoveTimer is false.
        /// </summary>
        public async Task ReleaseQuote(bool pRemoveTimer = true)
        {
            if (mCurrentQuote != null)
            {
                var handler = new SharedCore.WebServices.WebHandler();
                var request = new QuoteRequest();
                request.QuoteId = mCurrentQuote.QuoteId;
                request.QuoteGuid = mCurrentQuote.QuoteRef.ToString();
                var ret = await handler.ReleaseQuote(BookItApp.Auth, request);
                mCurrentQuote = null;
                RunOnUiThread(() =>
                {
                    if (pRemoveTimer)
                    {
                        EndBookingTime();
                    }
                    
                });
            }
        }

        /// <summary>
        /// Releases a single quote item, and only when a quote is held and the item has a positive
        /// QuoteItemId. Any non-null response resets the id to 0, so ApplyQuoteToItem has to match
        /// the item afresh later.
        /// </summary>
        public async Task ReleaseQuoteItem(APPAppointmentItem pItem)
        {
            if (mCurrentQuote != null)
            {
                if (pItem.QuoteItemId > 0)
                {
                    var handler = new SharedCore.WebServices.WebHandler();
                    var request = new QuoteRequest();
                    request.QuoteId = mCurrentQuote.QuoteId;
                    request.QuoteGuid = mCurrentQuote.QuoteRef.ToString();
                    request.ItemId = pItem.QuoteItemId;
                    var ret = await handler.ReleaseQuoteItem(BookItApp.Auth, request);
                    if (ret != null)
                    {
                        pItem.QuoteItemId = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a warning alert with a red title in the subtitle font. The message has two parts:
        /// the first two messages in black text font separated by blank lines, then the third in
        /// the subtitle font. Cancel closes the wizard and the logout button signs out the current
        /// account.
        /// </summary>
        public void ThrowStaffNotBookableAsSelfError()
        {
            var alert = new AlertView(this);
            var formattedTitle = new SpannableStringBuilder();
            var spannableTitlePart1 = new SpannableString(AppLocalization.Labels.common_loggedAsStaff);
            spannableTitlePart1.SetSpan(
                new Android.Text.Style.ForegroundColorSpan(Color.Red), 0,
                spannableTitlePart1.Length(),
                (SpanTypes)0);
            spannableTitlePart1.SetSpan(
                new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0,
                spannableTitlePart1.Length(),
                (SpanTypes)0);
            
            formattedTitle.Append(spannableTitlePart1);
            
            alert.SetFormattedTitle(formattedTitle);

            var formattedMessage = new SpannableStringBuilder();

            var spannableMessageParte1 = new SpannableString(AppLocalization.Messages.user_staffNotBookableAsSelf_msg1 + "\n\n"+ AppLocalization.Messages.user_staffNotBookableAsSelf_msg2 + "\n\n");
            spannableMessageParte1.SetSpan(
                new Android.Text.Style.ForegroundColorSpan(Color.Black), 0,
                spannableMessageParte1.Length(),
                (SpanTypes)0);
            spannableMessageParte1.SetSpan(
                new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0,
                spannableMessageParte1.Length(),
                (SpanTypes)0);
            formattedMessage.Append(spannableMessageParte1);

            var spannableMessagePart2 = new SpannableString(AppLocalization.Messages.user_staffNotBookableAsSelf_msg3 + "\n");
            spannableMessagePart2.SetSpan(
                new Android.Text.Style.ForegroundColorSpan(Color.Black), 0,
                spannableMessagePart2.Length(),
                (SpanTypes)0);
            spannableMessagePart2.SetSpan(
                new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0,
                spannableMessagePart2.Length(),
                (SpanTypes)0);
            formattedMessage.Append(spannableMessagePart2);
           
            alert.SetFormattedMessage(formattedMessage);
                
            alert.SetAlertType(AlertView.AlertType.Warning);

            List<AlertView.AlertButtonOption> options = new List<AlertView.AlertButtonOption>();
            options.Add(new AlertView.AlertButtonOption(AppLocalization.Labels.common_cancelBtn.ToLower(),
                AlertView.AlertButtonType.Default, () =>
                {
                    Finish();
                }));

            options.Add(new AlertView.AlertButtonOption(AppLocalization.Labels.menu_logout,
                AlertView.AlertButtonType.Primary, () =>
                {
                    AccountHandler.LogoutCurrentAccount(this);
                }));
            alert.SetButtons(options);
            alert.Show();

        }

        /// <summary>
        /// Stops and disposes the countdown and clears the booking state. Clearing mAWHelper makes
        /// pending navigation work skip. The held quote is not released here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                mBookingTimer?.Stop();
                mBookingTimer?.Dispose();
                mRequestItem = null;
                mAWHelper = null;
                mCurrentQuote = null;
                mService = null;
                mPreSelectedService = null;
                mPreSelectedClass = null;
                mPreSelectedClassSchedule = null;
                mPreSelectedServicesList = null;
                mPreSelectedBookingDate = null;
                mPreSelectedCouponId = null;
                mPreSelectedBookingLocation = null;
                mRedeemFromPackage = null;
                mSkipPages = null;
            }catch(Exception e)
            {

            }
        }
    }
}
