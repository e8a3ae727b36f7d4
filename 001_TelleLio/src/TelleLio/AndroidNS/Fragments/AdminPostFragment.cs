/*
 * Lets an admin compose a post for one of six sections, keep it as a local draft and send it to
 * the web service, then upload any pending media file. OnCreateView starts a blank draft, and
 * OnViewCreated loads the option lists from Core and binds every widget. InitFields then copies
 * the draft into the form, InitHandlers wires the events, and CommonInit shows or hides controls
 * for the selected section. The shared field tvCurrentPicker chooses which label the date and time
 * callbacks write into. The draft, the resource list and the upload totals are shared by
 * SaveDraft, TvDialogPost_Click, CalculateUploadInfo, PrepareUpload and QueueUpload. Posting saves
 * the draft, creates or updates the post, and then uploads pending media on a background thread,
 * with UI work sent back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

using Android.Support.V4.View;

using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Subclasses;
using Com.Calrario.Materialdatetimepicker.Date;
using Com.Calrario.Materialdatetimepicker.Time;
using TelleLio.Models;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;

using SQLite;

using Xamarin.Auth;

using Uri = Android.Net.Uri;
using DatePickerDialog = Com.Calrario.Materialdatetimepicker.Date.DatePickerDialog;
using TimePickerDialog = Com.Calrario.Materialdatetimepicker.Time.TimePickerDialog;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The fragment is its own listener for the date and time pickers. It is also the callbacks
    /// object handed to the upload call, so progress for every dialog and every upload lands back
    /// in this class.
    /// </summary>
    public class AdminPostFragment : Fragment, DatePickerDialog.IOnDateSetListener, TimePickerDialog.IOnTimeSetListener, WebServiceUploadCallbacks
    {
        #region Members
        /// <summary>
        /// Taken from the app when the view is created. The same auth object goes with every
        /// create, update and file upload request.
        /// </summary>
        private LocalAuth mAuth;

        private TextView tvHeaderTitle;

        private ScrollView svPage;
        private TextView tvDialogPost;
        private Spinner spnSections;
        private Spinner spnAlbums;
        private ViewPager vpThumbnails;
        private EditText txtTitle;
        private EditText txtContent;
        private EditText txtCode;
        private EditText txtLink;
        private RadioButton rbtnPublic;
        private RadioButton rbtnPrivate;
        private EditText txtPrice;
        private TextInputLayout tilPrice;
        private CheckBox chkPush;
        private CheckBox chkSms;
        private EditText txtPushContent;
        private Spinner spnRecipients;

        private CheckBox chkDelayed;

        private LinearLayout llAutoUpload;
        private LinearLayout llDatePick;
        private LinearLayout llTimePick;
        private TextView tvDatePick;
        private TextView tvTimePick;

        private Button btnSaveDraft;

        private TextView tvExpiryDatePick;
        private TextView tvExpiryTimePick;
        private LinearLayout llExpiryTimePick;
        private LinearLayout llExpiryDatePick;
        private LinearLayout llExpiry;
        private CheckBox chkExpiry;
        private LinearLayout llExpiryMaster;
        private LinearLayout llRecipientsMaster;

        private EditText txtPromoPrice;
        private TextInputLayout tilPromoPrice;

        private LinearLayout llLandingMaster;
        private LinearLayout llLanding;
        private Spinner spnLandingPage;

        private LinearLayout llManualDateMaster;
        private LinearLayout llManualDate;
        private TextView tvManualDatePick;

        private LinearLayout llManualDateRangeMaster;
        private LinearLayout llManualDateRange;
        private LinearLayout llRangeDatePickStart;
        private TextView tvRangeDatePickStart;
        private LinearLayout llRangeDatePickEnd;
        private TextView tvRangeDatePickEnd;

        private Spinner spnActionButton;
        private Spinner spnService;

        private RadioGroup rgDiscount;
        private RadioButton rbtnDiscountD;
        private RadioButton rbtnDiscountP;
        private TextInputLayout tilDiscount;
        private EditText txtDiscount;

        private TextInputLayout tilDiscountCode;
        private EditText txtDiscountCode;
        private LinearLayout llPublicPrivateMaster;
        private RadioGroup rgVisibility;

        private TextInputLayout tilContent;
        private TextInputLayout tilPushContent;
        private LinearLayout llNotificationMaster;

        private LinearLayout llPreview;

        private LinearLayout llspnAlbums;
        private LinearLayout llspnService;
        private LinearLayout llspnPostSection;
        private LinearLayout llspnPostRecipients;
        private LinearLayout llspnRecipientPart2;
        private LinearLayout llspnActionButton;

        /// <summary>
        /// Created in OnViewCreated and driven only from QueueUpload, always through RunOnUiThread
        /// because QueueUpload runs on a worker thread.
        /// </summary>
        private ProgressContainerView ProgressView;
        /// <summary>
        /// Label that the next OnTimeSet or OnDateSet call writes into. Every picker shares this
        /// fragment as its listener and carries no target of its own. Each caller therefore sets
        /// this field just before it opens a dialog or calls a callback directly. Skipping that
        /// step writes the value into whichever label was chosen last.
        /// </summary>
        private TextView tvCurrentPicker;

        /// <summary>
        /// Mirrored by the form. InitFields copies it into the widgets, SaveDraft copies the
        /// widgets back, and TvDialogPost_Click builds the server request from it. A fresh instance
        /// is made on each OnCreateView.
        /// </summary>
        private BIUploadDraft draft;
        /// <summary>
        /// Media entries shown in the thumbnail pager. ResourceId 0 marks an entry still to upload.
        /// QueueUpload sets -1 after a successful upload so later passes skip it. The entry seeded
        /// in OnViewCreated uses 1, so the counting loops pass over it.
        /// </summary>
        private List<ResourceInfo> mResourceList;

        /// <summary>
        /// Filled in OnViewCreated. Spinner positions index straight into these lists, so each
        /// spinner's adapter must be built from its matching list for SaveDraft's lookups to pick
        /// the right item.
        /// </summary>
        private List<string> sections;
        private List<string> albums;
        private List<string> recipientOptions;
        private List<string> loyaltyLevels;
        private List<string> clients;
        private List<string> services;
        private List<string> appointmentActivity;
        private List<string> landingPages;
        private List<string> actionButtons;

        /// <summary>
        /// Filled by CalculateUploadInfo with the summed byte length and the count of entries whose
        /// ResourceId is 0. PrepareUpload and QueueUpload read the count to decide whether to
        /// upload and to label the progress text.
        /// </summary>
        private long mTotalBytesToStream;
        private int mTotalResourceToUpload;

        #endregion

        #region Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Each view creation starts from an empty BIUploadDraft. Anything typed earlier is lost
        /// when the view is rebuilt unless SaveDraft stored it first.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            mAuth = TelleLioApp.Auth;

            draft = new BIUploadDraft();

            // The inflater is cloned with a themed context so the layout inflates under the
            // full-screen AppCompat theme, whatever theme the host activity uses. attachToRoot is
            // false because the fragment manager adds the returned view itself.
            var c = new ContextThemeWrapper(Activity, Resource.Style.Theme_AppCompat_NoActionBar_FullScreen);
            var v = inflater.CloneInContext(c).Inflate(Resource.Layout.fragment_admin_post, container, false);

            return v;
        }

        /// <summary>
        /// This is async void, so the framework carries on before the awaits finish. Widgets below
        /// the awaits are bound, filled and wired only after all nine option lists have arrived.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            tvHeaderTitle = view.FindViewById<TextView>(Resource.Id.tvHeaderTitle);
            
            tvDialogPost = view.FindViewById<TextView>(Resource.Id.tvDialogPost);
            tvDialogPost.Click += TvDialogPost_Click;

            // The cast requires the host activity to be HomeActivity; any other host throws
            // InvalidCastException here. The menu handler is reused by SaveDraft to leave the
            // screen.
            view.FindViewById<TextView>(Resource.Id.tvMenuRemind).Click += ((HomeActivity)Activity).IvMenuLogo_Click;

            // Seeds the pager with one entry built from the draft's file path and media type.
            // ResourceId 1 keeps it out of the pending-upload count that CalculateUploadInfo
            // makes.
            mResourceList = new List<ResourceInfo>();
            var tempResource = new ResourceInfo();
            tempResource.LocalPath = draft.FileUrl;
            tempResource.ResourceType = draft.MediaType;
            tempResource.ResourceId = 1;

            mResourceList.Add(tempResource);

            //Adapter
            vpThumbnails = view.FindViewById<ViewPager>(Resource.Id.vpThumbnails);
            vpThumbnails.NestedScrollingEnabled = true;
            vpThumbnails.Adapter = new UploadMediaAdapter(Activity, mResourceList);

            // The loading dialog is dismissed only after the nine lists below have loaded, and
            // before any widget lookup happens.
            var progress = StaticHelper.GetLoadingDialog(Context);

            var core = new Core();

            // The lists are awaited one after another, not in parallel. Each one must be non-null
            // by the time InitFields hands it to an ArrayAdapter.
            sections = await core.GetSections();
            albums = await core.GetGalleries();
            recipientOptions = await core.GetRecipientOptions();
            loyaltyLevels = await core.GetRecipientsByLoyalty();
            appointmentActivity = await core.GetRecipientsByAppointment();
            services = await core.GetRecipientsByService();
            clients = await core.GetRecipientsByName();
            landingPages = await core.GetLandingPages();
            actionButtons = await core.GetActionButtons();


            progress.Dismiss();

            spnSections = view.FindViewById<Spinner>(Resource.Id.spnPostSection);
            spnAlbums = view.FindViewById<Spinner>(Resource.Id.spnAlbums);
            spnRecipients = view.FindViewById<Spinner>(Resource.Id.spnPostRecipients);
            txtTitle = view.FindViewById<EditText>(Resource.Id.txtTitle);
            txtContent = view.FindViewById<EditText>(Resource.Id.txtBody);
            txtCode = view.FindViewById<EditText>(Resource.Id.txtCode);
            txtLink = view.FindViewById<EditText>(Resource.Id.txtLinkUrl);
            rbtnPrivate = view.FindViewById<RadioButton>(Resource.Id.rbtnPrivate);
            rbtnPublic = view.FindViewById<RadioButton>(Resource.Id.rbtnPublic);
            txtPrice = view.FindViewById<EditText>(Resource.Id.txtPrice);
            tilPrice = view.FindViewById<TextInputLayout>(Resource.Id.tilPrice);
            chkPush = view.FindViewById<CheckBox>(Resource.Id.chkPushNotification);
            chkSms = view.FindViewById<CheckBox>(Resource.Id.chkSMSNotification);
            txtPushContent = view.FindViewById<EditText>(Resource.Id.txtPushContent);
            chkDelayed = view.FindViewById<CheckBox>(Resource.Id.chkAutoUpload);
            llAutoUpload = view.FindViewById<LinearLayout>(Resource.Id.llAutoUpload);
            llDatePick = view.FindViewById<LinearLayout>(Resource.Id.llDatepickMaster);
            llTimePick = view.FindViewById<LinearLayout>(Resource.Id.lltimepickMaster);
            tvDatePick = view.FindViewById<TextView>(Resource.Id.tvDatePick);
            tvTimePick = view.FindViewById<TextView>(Resource.Id.tvTimePick);
            btnSaveDraft = view.FindViewById<Button>(Resource.Id.btnSavedraft);

            tvExpiryDatePick = view.FindViewById<TextView>(Resource.Id.tvExpirydatepick);
            tvExpiryTimePick = view.FindViewById<TextView>(Resource.Id.tvExpirytimepick);
            llExpiryTimePick = view.FindViewById<LinearLayout>(Resource.Id.llExpiryTimepickMaster);
            llExpiryDatePick = view.FindViewById<LinearLayout>(Resource.Id.llExpiryDatepickMaster);
            llExpiry = view.FindViewById<LinearLayout>(Resource.Id.llExpiry);
            chkExpiry = view.FindViewById<CheckBox>(Resource.Id.chkExpires);
            llExpiryMaster = view.FindViewById<LinearLayout>(Resource.Id.llExpiryMaster);

            llRecipientsMaster = view.FindViewById<LinearLayout>(Resource.Id.llRecipientsMaster);

            txtPromoPrice = view.FindViewById<EditText>(Resource.Id.txtPromoPrice);
            tilPromoPrice = view.FindViewById<TextInputLayout>(Resource.Id.tilPromoPrice);

            llLandingMaster = view.FindViewById<LinearLayout>(Resource.Id.llLandingMaster);
            llLanding = view.FindViewById<LinearLayout>(Resource.Id.llLanding);
            spnLandingPage = view.FindViewById<Spinner>(Resource.Id.spnbuttonURL);

            llManualDateMaster = view.FindViewById<LinearLayout>(Resource.Id.llManualDateMaster);
            llManualDate = view.FindViewById<LinearLayout>(Resource.Id.llManualDate);
            llManualDateRangeMaster = view.FindViewById<LinearLayout>(Resource.Id.llManualDateRangeMaster);
            llManualDateRange = view.FindViewById<LinearLayout>(Resource.Id.llManualDateRange);
            tvManualDatePick = view.FindViewById<TextView>(Resource.Id.tvManualDatePick);

            llRangeDatePickStart = view.FindViewById<LinearLayout>(Resource.Id.llRangeDatePickStart);
            tvRangeDatePickStart = view.FindViewById<TextView>(Resource.Id.tvRangeDatePickStart);
            llRangeDatePickEnd = view.FindViewById<LinearLayout>(Resource.Id.llRangeDatePickEnd);
            tvRangeDatePickEnd = view.FindViewById<TextView>(Resource.Id.tvRangeDatePickEnd);

            spnActionButton = view.FindViewById<Spinner>(Resource.Id.spnActionButton);
            spnService = view.FindViewById<Spinner>(Resource.Id.spnPostService);

            rgDiscount = view.FindViewById<RadioGroup>(Resource.Id.rgDiscount);
            rbtnDiscountD = view.FindViewById<RadioButton>(Resource.Id.rbtnDiscountDollar);
            rbtnDiscountP = view.FindViewById<RadioButton>(Resource.Id.rbtnDiscountPercent);
            tilDiscount = view.FindViewById<TextInputLayout>(Resource.Id.tilDiscount);
            txtDiscount = view.FindViewById<EditText>(Resource.Id.txtDiscount);

            tilDiscountCode = view.FindViewById<TextInputLayout>(Resource.Id.tilDiscountCode);
            txtDiscountCode = view.FindViewById<EditText>(Resource.Id.txtDiscountCode);

            llPublicPrivateMaster = view.FindViewById<LinearLayout>(Resource.Id.llPublicPrivateMaster);
            rgVisibility = view.FindViewById<RadioGroup>(Resource.Id.rgVisibility);

            tilContent = view.FindViewById<TextInputLayout>(Resource.Id.tilContent);
            tilPushContent = view.FindViewById<TextInputLayout>(Resource.Id.tilPushContent);
            llNotificationMaster = view.FindViewById<LinearLayout>(Resource.Id.llNotificationMaster);

            llPreview = view.FindViewById<LinearLayout>(Resource.Id.llPosts);

            llspnAlbums = view.FindViewById<LinearLayout>(Resource.Id.llspnAlbums);
            llspnPostSection = view.FindViewById<LinearLayout>(Resource.Id.llspnPostSection);
            llspnService = view.FindViewById<LinearLayout>(Resource.Id.llspnPostService);
            llspnPostRecipients = view.FindViewById<LinearLayout>(Resource.Id.llspnPostRecipients);
            llspnRecipientPart2 = view.FindViewById<LinearLayout>(Resource.Id.llspnRecipientPart2);
            llspnActionButton = view.FindViewById<LinearLayout>(Resource.Id.llspnActionButton);

            ProgressView = new ProgressContainerView(Context);


            // The order matters. InitFields needs both the option lists and the bound views. The
            // handlers are attached after it, so the Checked and Text values written during
            // InitFields don't trigger them. CommonInit runs last to apply the section layout for
            // the spinner's current position.
            InitFields();
            InitHandlers();
            CommonInit();
        }

        /// <summary>
        /// Together with EnabledPostButtons below, toggles both the post and save-draft controls as
        /// a pair. Every outcome in TvDialogPost_Click and PrepareUpload ends by calling
        /// EnabledPostButtons.
        /// </summary>
        private void DisabledPostButtons()
        {
            tvDialogPost.Enabled = false;
            btnSaveDraft.Enabled = false;
        }
        private void EnabledPostButtons()
        {
            tvDialogPost.Enabled = true;
            btnSaveDraft.Enabled = true;
        }


        #endregion

        private void InitFields()
        {
            // Each spinner shows its list in a one-line dropdown, so item i of the spinner is item
            // i of the list.
            spnSections.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, sections);
            spnAlbums.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, albums);
            spnRecipients.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, recipientOptions);
            spnActionButton.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, actionButtons);
            spnLandingPage.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, landingPages);
            spnService.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, services);


            // A null or empty draft string becomes "", so the text fields never receive null.
            txtTitle.Text = (!string.IsNullOrEmpty(draft.Title) ? draft.Title : "");
            txtContent.Text = (!string.IsNullOrEmpty(draft.Content) ? draft.Content : "");
            txtCode.Text = (!string.IsNullOrEmpty(draft.Code) ? draft.Code : "");
            txtLink.Text = (!string.IsNullOrEmpty(draft.Link) ? draft.Link : "");
            rbtnPrivate.Checked = !draft.PublicContent;
            rbtnPublic.Checked = draft.PublicContent;
            // ContentPrice and PromoPrice are nullable but read through .Value, so the draft must
            // hold a value for both here. They are shown with two decimals; for example 12.5
            // becomes "12.50".
            txtPrice.Text = draft.ContentPrice.Value.ToString("0.00");
            chkPush.Checked = draft.PushEnabled;
            chkSms.Checked = draft.SmsEnabled;
            txtPushContent.Text = (!string.IsNullOrEmpty(draft.PushContent) ? draft.PushContent : "");
            chkDelayed.Checked = draft.DelayedUpload;
            chkExpiry.Checked = draft.Expires;
            txtPromoPrice.Text = draft.PromoPrice.Value.ToString("0.00");
            // A dollar discount is shown with two decimals. Any other discount uses default
            // decimal formatting, so a stored 0.15 shows as "0.15".
            txtDiscount.Text = !draft.DiscountIsDollarValue ? draft.Discount.ToString() : draft.Discount.ToString("0.00");

            // The price box is shown only for private content. PublicPrivateToggle keeps it in
            // sync after start-up.
            if (rbtnPrivate.Checked)
            {
                tilPrice.Visibility = ViewStates.Visible;
            }
            // A Section of 0 leaves the spinner on its default first item.
            if (draft.Section != 0)
            {
                spnSections.SetSelection(draft.Section);
            }

            // The album and the recipient option are matched to the loaded lists by exact string
            // equality.
            if (!string.IsNullOrEmpty(draft.Album))
            {
                spnAlbums.SetSelection(albums.FindIndex(s => s == draft.Album));
            }
            if (!string.IsNullOrEmpty(draft.RecipientOption))
            {
                spnRecipients.SetSelection(recipientOptions.FindIndex(s => s == draft.RecipientOption));
            }

            // The delayed-upload block stays hidden unless the checkbox starts ticked. Afterwards
            // the CheckedChange handler toggles it.
            if (!chkDelayed.Checked)
            {
                llAutoUpload.Visibility = ViewStates.Gone;
            }
            llExpiry.Visibility = chkExpiry.Checked ? ViewStates.Visible : ViewStates.Gone;

            // Set Time and Date Picker placeholders
            if (draft.UploadDateTime != null && draft.UploadDateTime != default(DateTime))
            {
                // A stored upload time (non-null and not the default) fills the date and time
                // labels; otherwise they show the current moment. Both paths go through the picker
                // callbacks with a null view to reuse their formatting, with tvCurrentPicker
                // pointed at each label first. Java Calendar months run 0 to 11, which is what
                // OnDateSet expects to receive.
                var dt = (DateTime)draft.UploadDateTime;

                var calendar = StaticHelper.GetJavaCalendarForDate(dt);
                tvCurrentPicker = tvTimePick;
                OnTimeSet(null, calendar.Get(Java.Util.CalendarField.HourOfDay), calendar.Get(Java.Util.CalendarField.Minute), 0);

                tvCurrentPicker = tvDatePick;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
            else
            {
                var calendarTime = Java.Util.Calendar.Instance;
                tvCurrentPicker = tvTimePick;
                OnTimeSet(null, calendarTime.Get(Java.Util.CalendarField.HourOfDay), calendarTime.Get(Java.Util.CalendarField.Minute), 0);

                tvCurrentPicker = tvDatePick;
                OnDateSet(null, calendarTime.Get(Java.Util.CalendarField.Year), calendarTime.Get(Java.Util.CalendarField.Month), calendarTime.Get(Java.Util.CalendarField.DayOfMonth));
            }

            if (draft.Expiry != null && draft.Expiry != default(DateTime))
            {
                // Expiry labels follow the same pattern. They are filled even when expiry is off,
                // so SaveDraft always has text to parse.
                var dt = (DateTime)draft.Expiry;

                var calendar = StaticHelper.GetJavaCalendarForDate(dt);
                tvCurrentPicker = tvExpiryTimePick;
                OnTimeSet(null, calendar.Get(Java.Util.CalendarField.HourOfDay), calendar.Get(Java.Util.CalendarField.Minute), 0);
                tvCurrentPicker = tvExpiryDatePick;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
            else
            {
                var calendarExpiry = Java.Util.Calendar.Instance;
                tvCurrentPicker = tvExpiryTimePick;
                OnTimeSet(null, calendarExpiry.Get(Java.Util.CalendarField.HourOfDay), calendarExpiry.Get(Java.Util.CalendarField.Minute), 0);
                tvCurrentPicker = tvExpiryDatePick;
                OnDateSet(null, calendarExpiry.Get(Java.Util.CalendarField.Year), calendarExpiry.Get(Java.Util.CalendarField.Month), calendarExpiry.Get(Java.Util.CalendarField.DayOfMonth));
            }

            // ManualDate is compared only with default(DateTime); the default counts as unset, and
            // today is shown in its place.
            if (draft.ManualDate != default(DateTime))
            {
                var dt = (DateTime)draft.ManualDate;

                var calendar = StaticHelper.GetJavaCalendarForDate(dt);
                tvCurrentPicker = tvManualDatePick;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
            else
            {
                var calendar = Java.Util.Calendar.Instance;
                tvCurrentPicker = tvManualDatePick;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }

            // The range start and end labels follow the same rule, each on its own.
            if (draft.ManualDateRangeStart != default(DateTime))
            {
                var dt = (DateTime)draft.ManualDateRangeStart;

                var calendar = StaticHelper.GetJavaCalendarForDate(dt);
                tvCurrentPicker = tvRangeDatePickStart;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
            else
            {
                var calendar = Java.Util.Calendar.Instance;
                tvCurrentPicker = tvRangeDatePickStart;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }

            if (draft.ManualDateRangeEnd != default(DateTime))
            {
                var dt = (DateTime)draft.ManualDateRangeEnd;

                var calendar = StaticHelper.GetJavaCalendarForDate(dt);
                tvCurrentPicker = tvRangeDatePickEnd;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
            else
            {
                var calendar = Java.Util.Calendar.Instance;
                tvCurrentPicker = tvRangeDatePickEnd;
                OnDateSet(null, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            }
        }

        /// <summary>
        /// Base layout for sections 0 to 4. It moves the notification block to child index 16 and
        /// the push content box to index 17 of their shared parent, undoing the top placement made
        /// by InitPush. These indexes depend on the layout's child order, and both views must sit
        /// in the same container. It shows the album picker, visibility choice, content, recipients
        /// and preview. It hides the promo, expiry, landing, manual date, action button, service
        /// and discount controls.
        /// </summary>
        private void InitPhotoVideo()
        {
            var llParent = (ViewGroup)llNotificationMaster.Parent;
            // The view is removed before it is added again, because a view that still has a parent
            // can't be added to another position.
            llParent.RemoveView(llNotificationMaster);
            llParent.AddView(llNotificationMaster, 16);

            llParent.RemoveView(tilPushContent);
            llParent.AddView(tilPushContent, 17);

            llspnPostSection.Visibility = ViewStates.Gone;
            llspnAlbums.Visibility = ViewStates.Visible;

            rgVisibility.Visibility = ViewStates.Visible;
            llPublicPrivateMaster.Visibility = ViewStates.Visible;

            tilContent.Visibility = ViewStates.Visible;

            // Expiry is hidden here whatever chkExpiry says. InitPromo and InitPush turn it back
            // on for their own sections.
            llExpiry.Visibility = ViewStates.Gone;
            llExpiryMaster.Visibility = ViewStates.Gone;

            tilPromoPrice.Visibility = ViewStates.Gone;

            llLandingMaster.Visibility = ViewStates.Gone;
            llLanding.Visibility = ViewStates.Gone;

            llManualDateMaster.Visibility = ViewStates.Gone;
            llManualDate.Visibility = ViewStates.Gone;
            llManualDateRangeMaster.Visibility = ViewStates.Gone;
            llManualDateRange.Visibility = ViewStates.Gone;

            llspnActionButton.Visibility = ViewStates.Gone;
            llspnService.Visibility = ViewStates.Gone;

            rgDiscount.Visibility = ViewStates.Gone;
            tilDiscount.Visibility = ViewStates.Gone;
            tilDiscountCode.Visibility = ViewStates.Gone;

            llRecipientsMaster.Visibility = ViewStates.Visible;
            llspnPostRecipients.Visibility = ViewStates.Visible;

            llPreview.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// Applied after InitPhotoVideo for section 3. It swaps the album picker for the landing
        /// page block and hides the recipient controls.
        /// </summary>
        private void InitBlog()
        {
            llspnAlbums.Visibility = ViewStates.Gone;

            llLandingMaster.Visibility = ViewStates.Visible;
            llLanding.Visibility = ViewStates.Visible;

            llRecipientsMaster.Visibility = ViewStates.Gone;
            llspnPostRecipients.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Applied after InitPhotoVideo for section 4. It adds the promo price and the expiry
        /// block, and the expiry details follow the checkbox.
        /// </summary>
        private void InitPromo()
        {

            llspnAlbums.Visibility = ViewStates.Gone;
            tilPromoPrice.Visibility = ViewStates.Visible;

            llExpiryMaster.Visibility = ViewStates.Visible;
            llExpiry.Visibility = chkExpiry.Checked ? ViewStates.Visible : ViewStates.Gone;
        }
        /// <summary>
        /// Used only for section 5. It moves the notification block to the top (index 0) and the
        /// push content box to index 2. It hides the section, album, visibility, content and
        /// preview controls, and shows landing, action button, service, discount, recipient and
        /// expiry controls.
        /// </summary>
        private void InitPush()
        {
            var llParent = (ViewGroup)llNotificationMaster.Parent;
            llParent.RemoveView(llNotificationMaster);
            llParent.AddView(llNotificationMaster, 0);

            llParent.RemoveView(tilPushContent);
            llParent.AddView(tilPushContent, 2);

            llspnPostSection.Visibility = ViewStates.Gone;
            llspnAlbums.Visibility = ViewStates.Gone;

            rgVisibility.Visibility = ViewStates.Gone;
            llPublicPrivateMaster.Visibility = ViewStates.Gone;

            tilContent.Visibility = ViewStates.Gone;

            llExpiryMaster.Visibility = ViewStates.Visible;

            tilPromoPrice.Visibility = ViewStates.Gone;

            llLandingMaster.Visibility = ViewStates.Visible;
            llLanding.Visibility = ViewStates.Visible;

            llspnActionButton.Visibility = ViewStates.Visible;
            llspnService.Visibility = ViewStates.Visible;

            rgDiscount.Visibility = ViewStates.Visible;
            tilDiscount.Visibility = ViewStates.Visible;
            tilDiscountCode.Visibility = ViewStates.Visible;

            llRecipientsMaster.Visibility = ViewStates.Visible;
            llspnPostRecipients.Visibility = ViewStates.Visible;

            llPreview.Visibility = ViewStates.Gone;

            llExpiry.Visibility = chkExpiry.Checked ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Runs at start-up and on every section spinner change. Positions 0 to 5 each set a header
        /// and a layout, and any other position leaves both unchanged. Sections 3 and 4 build on
        /// the photo/video layout instead of replacing it, so within each case InitPhotoVideo must
        /// run before InitBlog or InitPromo.
        /// </summary>
        private void CommonInit()
        {
            switch (spnSections.SelectedItemPosition)
            {
                case 0:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_post_tips);
                    InitPhotoVideo();
                    break;
                case 1:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_blog_tips);
                    InitPhotoVideo();
                    break;
                case 2:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_news_tips);
                    InitPhotoVideo();
                    break;
                case 3:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_timeline_tips);
                    InitPhotoVideo();
                    InitBlog();
                    break;
                case 4:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_promo_tips);
                    InitPhotoVideo();
                    InitPromo();
                    break;
                case 5:
                    tvHeaderTitle.Text = GetString(Resource.String.manage_push_tips);
                    InitPush();
                    break;
            }

            // The section spinner's visibility depends on the saved draft, not on the current
            // selection. A draft whose Section is 0 keeps the spinner visible, and any other saved
            // section hides it, overriding what the Init methods set.
            if (draft.Section == 0)
            {
                llspnPostSection.Visibility = ViewStates.Visible;
            }
            else
            {
                llspnPostSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each picker row sets tvCurrentPicker before opening its dialog. That is how one pair of
        /// callbacks serves all seven date and time labels.
        /// </summary>
        private void InitHandlers()
        {
            // Stores the draft without posting. On success SaveDraft(false) returns to the menu.
            btnSaveDraft.Click += (sender, ea) => SaveDraft(false);
            llExpiryDatePick.Click += (sender, ea) => {
                tvCurrentPicker = tvExpiryDatePick;
                OpenDatePicker();
            };
            llExpiryTimePick.Click += (sender, ea) => {
                tvCurrentPicker = tvExpiryTimePick;
                OpenTimePicker();
            };
            llDatePick.Click += (sender, ea) => {
                tvCurrentPicker = tvDatePick;
                OpenDatePicker();
            };
            llTimePick.Click += (sender, ea) => {
                tvCurrentPicker = tvTimePick;
                OpenTimePicker();
            };
            llManualDate.Click += (sender, ea) => {
                tvCurrentPicker = tvManualDatePick;
                OpenDatePicker();
            };

            llRangeDatePickStart.Click += (sender, ea) => {
                tvCurrentPicker = tvRangeDatePickStart;
                OpenDatePicker();
            };
            llRangeDatePickEnd.Click += (sender, ea) => {
                tvCurrentPicker = tvRangeDatePickEnd;
                OpenDatePicker();
            };

            chkDelayed.CheckedChange += (sender, ea) => {
                llAutoUpload.Visibility = ea.IsChecked ? ViewStates.Visible : ViewStates.Gone;
            };

            // Both buttons of each pair share one handler. The handlers read the buttons' current
            // Checked state, not the event arguments, so a second call for the same switch gives
            // the same result.
            rbtnPublic.CheckedChange += PublicPrivateToggle;
            rbtnPrivate.CheckedChange += PublicPrivateToggle;
            rbtnDiscountD.CheckedChange += DiscountTypeToggle;
            rbtnDiscountP.CheckedChange += DiscountTypeToggle;

            // Any section change re-runs the full visibility setup, including the saved-draft rule
            // at the end of CommonInit.
            spnSections.ItemSelected += (sender, ea) => {
                CommonInit();
            };

            spnRecipients.ItemSelected += SpnRecipients_ItemSelected;

            chkExpiry.CheckedChange += (sender, ea) => {
                llExpiry.Visibility = ea.IsChecked ? ViewStates.Visible : ViewStates.Gone;
            };

            // The manual date and date range blocks appear only when the chosen action button
            // label is exactly "Book New Appointment". Any other label hides all four of them.
            spnActionButton.ItemSelected += (sender, ea) => {
                var visStatus = actionButtons[ea.Position] == "Book New Appointment" ? ViewStates.Visible : ViewStates.Gone;
                
                llManualDateMaster.Visibility = visStatus;
                llManualDate.Visibility = visStatus;
                llManualDateRangeMaster.Visibility = visStatus;
                llManualDateRange.Visibility = visStatus;
            };

            chkSms.CheckedChange += PushContentNeeded;
            chkPush.CheckedChange += PushContentNeeded;
        }

        /// <summary>
        /// The push message box is shown while either SMS or push is ticked, and hidden once both
        /// are off.
        /// </summary>
        private void PushContentNeeded(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var visStatus = (chkSms.Checked || chkPush.Checked) ? ViewStates.Visible : ViewStates.Gone;
            tilPushContent.Visibility = visStatus;
        }

        /// <summary>
        /// Position 0 hides the second recipient row. Position 1 maps to loyalty levels, 2 to
        /// services, 3 to client names, and any other position to appointment activity. Each saved
        /// JSON list in the draft is read only when its own position is selected.
        /// </summary>
        private void SpnRecipients_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (spnRecipients.SelectedItemPosition != 0)
            {

                llspnRecipientPart2.Visibility = ViewStates.Visible;

                var pos = spnRecipients.SelectedItemPosition;

                ArrayAdapter<string> adapter;
                if (pos == 1)
                {
                    adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItemMultipleChoice, loyaltyLevels);
                }
                else if (pos == 2)
                {
                    adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItemMultipleChoice, services);
                }
                else if (pos == 3)
                {
                    adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItemMultipleChoice, clients);
                }
                else
                {
                    adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItemMultipleChoice, appointmentActivity);
                }

                if (!string.IsNullOrEmpty(draft.RecipientLoyaltiesJson) && spnRecipients.SelectedItemPosition == 1)
                {
                    var arr = JsonConvert.DeserializeObject<List<string>>(draft.RecipientLoyaltiesJson);
                    if (arr.Count > 0)
                    {
                        foreach (var item in arr)
                        {
                        }
                    }
                }
                if (!string.IsNullOrEmpty(draft.RecipientServicesJson) && spnRecipients.SelectedItemPosition == 2)
                {
                    var arr = JsonConvert.DeserializeObject<List<string>>(draft.RecipientServicesJson);
                    if (arr.Count > 0)
                    {
                        foreach (var item in arr)
                        {
                        }
                    }
                }
                if (!string.IsNullOrEmpty(draft.RecipientNamesJson) && spnRecipients.SelectedItemPosition == 3)
                {
                    var arr = JsonConvert.DeserializeObject<List<string>>(draft.RecipientNamesJson);
                    if (arr.Count > 0)
                    {
                        foreach (var item in arr)
                        {
                        }
                    }
                }
                if (!string.IsNullOrEmpty(draft.RecipientAppointmentsJson) && spnRecipients.SelectedItemPosition == 4)
                {
                    var arr = JsonConvert.DeserializeObject<List<string>>(draft.RecipientAppointmentsJson);
                    if (arr.Count > 0)
                    {
                        foreach (var item in arr)
                        {
                        }
                    }
                }
            }
            else
            {
                llspnRecipientPart2.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Dollar mode sets the dollar hint and a decimal-flag input type; percent mode sets the
        /// discount hint and a plain number class. Either way the field is reset to "0", so
        /// switching type discards the amount already entered.
        /// </summary>
        private void DiscountTypeToggle(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (rbtnDiscountD.Checked)
            {
                tilDiscount.Hint = GetString(Resource.String.prompt_dollar_value);
                txtDiscount.InputType = InputTypes.NumberFlagDecimal;
            }
            else
            {
                tilDiscount.Hint = GetString(Resource.String.prompt_discount);
                txtDiscount.InputType = InputTypes.ClassNumber;
            }

            txtDiscount.Text = "0";
        }

        /// <summary>
        /// The price box is visible only while the private option is checked.
        /// </summary>
        private void PublicPrivateToggle(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            tilPrice.Visibility = rbtnPrivate.Checked ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Both pickers open at the current time or date, not at the label's present value. The
        /// choice comes back through OnTimeSet or OnDateSet on this fragment and is written into
        /// tvCurrentPicker.
        /// </summary>
        private void OpenTimePicker()
        {
            var calendar = Java.Util.Calendar.Instance;
            var dialog = TimePickerDialog.NewInstance(this, calendar.Get(Java.Util.CalendarField.HourOfDay), calendar.Get(Java.Util.CalendarField.Minute), false);
            dialog.Show(FragmentManager, "Timepickerdialog");
        }

        private void OpenDatePicker()
        {
            var calendar = Java.Util.Calendar.Instance;
            var dialog = DatePickerDialog.NewInstance(this, calendar.Get(Java.Util.CalendarField.Year), calendar.Get(Java.Util.CalendarField.Month), calendar.Get(Java.Util.CalendarField.DayOfMonth));
            dialog.Show(FragmentManager, "Datepickerdialog");
        }

        /// <summary>
        /// Copies every form value into the draft, then inserts or updates it through
        /// BIUploadDraftService. Because it is async void, callers can't await it or observe its
        /// result. With isPost false, a positive result returns to the menu; a result of 0 or below
        /// shows the database error toast whatever isPost is.
        /// </summary>
        async void SaveDraft(bool isPost)
        {
            var progress = StaticHelper.GetLoadingDialog(Context);

            draft.Title = txtTitle.Text;
            draft.Content = txtContent.Text;
            draft.Code = txtCode.Text;
            draft.Link = txtLink.Text;
            draft.Section = spnSections.SelectedItemPosition;
            // When nothing is selected (position -1), the album keeps the name already stored in
            // the draft.
            draft.Album = spnAlbums.SelectedItemPosition >= 0 ? albums[spnAlbums.SelectedItemPosition] : draft.Album;

            draft.PublicContent = rbtnPublic.Checked;

            // The price is read only for private content; public content keeps the draft's
            // previous price.
            if (!draft.PublicContent)
            {
                decimal price = 0.00M;
                // decimal.TryParse leaves 0 on text it can't parse, so "abc" stores 0.00.
                decimal.TryParse(txtPrice.Text, out price);
                draft.ContentPrice = price;
            }

            decimal PromoPrice = 0.00M;
            decimal.TryParse(txtPromoPrice.Text, out PromoPrice);
            draft.PromoPrice = PromoPrice;

            draft.PushEnabled = chkPush.Checked;
            draft.SmsEnabled = chkSms.Checked;

            draft.PushContent = txtPushContent.Text;
            // These lookups index the option lists directly by spinner position. Each spinner must
            // therefore have a selection inside its list, or the indexer throws.
            draft.RecipientOption = recipientOptions[spnRecipients.SelectedItemPosition];
            draft.LandingPage = landingPages[spnLandingPage.SelectedItemPosition];
            draft.ActionButton = actionButtons[spnActionButton.SelectedItemPosition];
            draft.Service = services[spnService.SelectedItemPosition];

            decimal discount = 0.00M;
            decimal.TryParse(txtDiscount.Text, out discount);

            // Percent input is stored as a fraction, so "15" becomes 0.15. Dollar input is stored
            // as typed, so "15" stays 15.
            if (rbtnDiscountD.Checked)
            {
                draft.Discount = discount;
            }
            else
            {
                draft.Discount = discount / 100;
            }

            draft.DiscountCode = txtDiscountCode.Text;


            draft.DelayedUpload = chkDelayed.Checked;

            // TryParseExact sets its out value to DateTime.MinValue when parsing fails, so the
            // DateTime.Now starting values don't survive a failed parse. The date and the time
            // come from separate labels and are combined. For example, a time label of "02:05 PM"
            // supplies hour 14 and minute 5, with seconds fixed at 0.
            DateTime dtUpload = DateTime.Now;
            DateTime dtTime = DateTime.Now;
            DateTime.TryParseExact(tvDatePick.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtUpload);
            DateTime.TryParseExact(tvTimePick.Text, "hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTime);

            draft.UploadDateTime = new DateTime(dtUpload.Year, dtUpload.Month, dtUpload.Day, dtTime.Hour, dtTime.Minute, 0);

            draft.Expires = chkExpiry.Checked;
            // The expiry is combined the same way and stored even when chkExpiry is off. Expires
            // records the checkbox on its own.
            DateTime dtExpiryDate = DateTime.Now;
            DateTime dtExpiryTime = DateTime.Now;
            DateTime.TryParseExact(tvExpiryDatePick.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiryDate);
            DateTime.TryParseExact(tvExpiryTimePick.Text, "hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiryTime);

            draft.Expiry = new DateTime(dtExpiryDate.Year, dtExpiryDate.Month, dtExpiryDate.Day, dtExpiryTime.Hour, dtExpiryTime.Minute, 0);


            // The manual date and the range bounds keep only the parsed date. Since the format is
            // "MM/dd/yyyy", their time of day is midnight.
            DateTime dtManual = DateTime.Now;
            DateTime.TryParseExact(tvManualDatePick.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtManual);
            draft.ManualDate = dtManual;


            DateTime dtStart = DateTime.Now;
            DateTime dtEnd = DateTime.Now;
            DateTime.TryParseExact(tvRangeDatePickStart.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtStart);
            DateTime.TryParseExact(tvRangeDatePickEnd.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtEnd);

            draft.ManualDateRangeStart = dtStart;
            draft.ManualDateRangeEnd = dtEnd;

            // The recipient collections are stored as JSON strings in the draft.
            // SpnRecipients_ItemSelected reads these strings back.
            draft.RecipientLoyaltiesJson = JsonConvert.SerializeObject(draft.RecipientLoyalties);
            draft.RecipientServicesJson = JsonConvert.SerializeObject(draft.RecipientServices);
            draft.RecipientNamesJson = JsonConvert.SerializeObject(draft.RecipientNames);
            draft.RecipientAppointmentsJson = JsonConvert.SerializeObject(draft.RecipientAppointments);

            // An Id of 0 means the draft was never stored, so it is inserted; otherwise the
            // existing row is updated. Any result above 0 counts as success.
            var service = await BIUploadDraftService.NewService();
            int result = -1;

            if (draft.Id != 0)
            {
                result = await service.Update(draft);
            }
            else
            {
                result = await service.Insert(draft);
            }
            progress.Dismiss();
            if (result > 0)
            {
                // When posting, the screen stays open so TvDialogPost_Click can finish. A plain
                // save leaves through the activity's menu handler, called with null arguments.
                if (!isPost)
                {
                    ((HomeActivity)Activity).IvMenuLogo_Click(null, null);
                }

            }
            else
            {
                Toast.MakeText(Activity, Resource.String.error_db_error, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Writes the time into tvCurrentPicker in 12-hour "hh:mm tt" form using invariant culture;
        /// for example hour 14, minute 5 gives "02:05 PM". This is the same format SaveDraft
        /// parses. The view argument is never read, which is why the init code can pass null.
        /// </summary>
        public void OnTimeSet(Com.Calrario.Materialdatetimepicker.Time.RadialPickerLayout view, int hourOfDay, int minute, int second)
        {
            String hourString = hourOfDay.ToString();
            String minuteString = minute.ToString();
            String secondString = second.ToString();

            String msg = "You picked the following time: " + hourString + "h" + minuteString + "m" + secondString;

            // Only the hour and minute of dt are formatted, so the date part never reaches the
            // label.
            DateTime dt = new DateTime(2017, 1, 1, hourOfDay, minute, second);

            tvCurrentPicker.Text = dt.ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Receives a zero-based month, as Java Calendar supplies it, and adds one before building
        /// the DateTime. It writes "MM/dd/yyyy" into tvCurrentPicker; for example month index 2 and
        /// day 5 give "03/05/" followed by the year. A day that doesn't exist in that month makes
        /// the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public void OnDateSet(DatePickerDialog view, int year, int monthOfYear, int dayOfMonth)
        {
            monthOfYear++;
            String dayString = dayOfMonth.ToString();
            String monthString = monthOfYear.ToString();
            String yearString = year.ToString();

            String msg = "You picked the following date: " + dayString + "/" + monthString + "/" + yearString;

            DateTime dt = new DateTime(year, monthOfYear, dayOfMonth);

            tvCurrentPicker.Text = dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Saves the draft, builds a ManagePostRequest from it, and sends an update when PostId is
        /// above 0 or a create otherwise. Media entries with ResourceId 0 then upload on a
        /// background thread. With nothing to upload, a success toast is shown instead. The buttons
        /// are re-enabled on every outcome.
        /// </summary>
        private async void TvDialogPost_Click(object sender, EventArgs e)
        {
            // The draft takes what is on screen (read before SaveDraft's first await), so the post
            // sends it.
            SaveDraft(true);
            var progress = StaticHelper.GetLoadingDialog(Context);

            var client = new WebHandler();

            var user = mAuth.UserName;
            var pass = mAuth.Password;

            // ActivateOn is sent only for delayed uploads and is null otherwise. ShortDescr and
            // Body both start as the full content.
            var request = new ManagePostRequest
            {
                PostId = draft.PostId,
                Title = draft.Title,
                ShortDescr = draft.Content,
                Body = draft.Content,
                PostType = draft.Section,
                ActivateOn = draft.DelayedUpload ? draft.UploadDateTime : (DateTime?)null,
                IsPublic = draft.PublicContent,
                Price = draft.ContentPrice,
                Code = draft.Code,
                Link = draft.Link,
                PromoDiscountIsDollar = rbtnDiscountD.Checked,
                GalleryId = draft.AlbumId,
                GalleryName = draft.Album
            };

            // Content longer than 30 characters is cut to its first 25 for the short description.
            // So 40 characters send 25, while exactly 30 characters send all 30.
            if (draft.Content != null && draft.Content.Length > 30)
            {
                var tempTxt = draft.Content.Substring(0, 25);
                request.ShortDescr = tempTxt;
            }

            // The expiry is parsed again from the labels and sent only while its box is ticked.
            // Its seconds are always 0, because "hh:mm tt" carries none.
            if (chkExpiry.Checked)
            {
                DateTime dtExpiryDate = DateTime.Now;
                DateTime dtExpiryTime = DateTime.Now;
                DateTime.TryParseExact(tvExpiryDatePick.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiryDate);
                DateTime.TryParseExact(tvExpiryTimePick.Text, "hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiryTime);

                var tempExpiry = new DateTime(dtExpiryDate.Year, dtExpiryDate.Month, dtExpiryDate.Day, dtExpiryTime.Hour, dtExpiryTime.Minute, dtExpiryTime.Second);
                request.ExpireOn = tempExpiry;
            }


            // The discount is recomputed with the same dollar or percent rule as SaveDraft; for
            // example "20" in percent mode sends 0.20.
            decimal discount = 0.00M;
            decimal.TryParse(txtDiscount.Text, out discount);

            if (rbtnDiscountD.Checked)
            {
                draft.Discount = discount;
            }
            else
            {
                draft.Discount = discount / 100;
            }
            request.PromoDiscount = draft.Discount;



            // A PostId above 0 means the post already exists on the server.
            if (draft.PostId > 0)
            {
                // On this path mTotalResourceToUpload is not recounted before PrepareUpload.
                // PrepareUpload uses whatever the last CalculateUploadInfo call left there.
                var res = await client.UpdatePost(mAuth, request);

                if (res != null && res.Success)
                {
                    PrepareUpload(res, draft);
                }
                else
                {
                    EnabledPostButtons();
                    Toast.MakeText(Context, "An error occured. Please try again later.", ToastLength.Long).Show();
                }
            }
            else
            {
                var res = await client.CreatePost(mAuth, request);

                if (res != null && res.Success)
                {
                    // The new post's server id and its gallery name and id, taken from the first
                    // returned post, go into the in-memory draft. The media upload below uses them
                    // to attach files to that post.
                    draft.PostId = res.Posts[0].PostId;
                    draft.Album = res.Posts[0].GalleryName;
                    draft.AlbumId = res.Posts[0].GalleryId;
                    CalculateUploadInfo();
                    // Only if it has a media item
                    if (mTotalResourceToUpload > 0)
                    {
                        // The upload runs on a plain thread so file reads and network calls stay
                        // off the UI thread. The buttons are re-enabled without waiting for it to
                        // finish.
                        var thread2 = new System.Threading.Thread(async () => await QueueUpload(draft));
                        thread2.Start();
                        // Can renable here 
                        EnabledPostButtons();
                    }
                    else
                    {
                        EnabledPostButtons();
                        DisplaySuccessMessage(res.Posts[0]);
                    }
                }
                else
                {
                    EnabledPostButtons();
                    Toast.MakeText(Context, "An error occured. Please try again later.", ToastLength.Long).Show();
                }
            }
            // Dismissed once the web call returns, while an upload thread may still be running.
            progress.Dismiss();
        }

        /// <summary>
        /// Starts the background upload when the pending count is above 0. Otherwise it shows the
        /// success toast for the first returned post, if the reply holds one.
        /// </summary>
        public void PrepareUpload(BIPostReturn pReturn, BIUploadDraft pPost)
        {
            if (mTotalResourceToUpload > 0)
            {
                var thread2 = new System.Threading.Thread(async () => await QueueUpload(pPost));
                thread2.Start();
                // Can renable here 
                EnabledPostButtons();
            }
            else
            {
                if (pReturn.Posts.Count > 0)
                {
                    DisplaySuccessMessage(pReturn.Posts[0]);
                }
                EnabledPostButtons();
            }
        }

        /// <summary>
        /// Resets both totals, then opens the local file of each entry with ResourceId 0 and adds
        /// its length. For example, two pending files of 1,000 and 500 bytes give 1,500 bytes and a
        /// count of 2. A missing file makes File.OpenRead throw.
        /// </summary>
        public void CalculateUploadInfo()
        {
            mTotalBytesToStream = 0;
            mTotalResourceToUpload = 0;
            foreach (var resource in mResourceList)
            {
                if (resource.ResourceId == 0)
                {
                    // The file is opened only to learn its length; the byte array is sized from
                    // stream.Length and its length is added to the total.
                    using (System.IO.FileStream stream = System.IO.File.OpenRead(resource.LocalPath))
                    {
                        if (stream != null)
                        {

                            var dataBytes = new byte[stream.Length];

                            mTotalBytesToStream += dataBytes.Length;

                            mTotalResourceToUpload += 1;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread. It recounts the pending media, shows the progress view, then
        /// uploads each pending entry in list order, one at a time, counting successes. It ends on
        /// the UI thread with a summary and a dialog whose OK button finishes the activity.
        /// </summary>
        public async System.Threading.Tasks.Task QueueUpload(BIUploadDraft post)
        {
            CalculateUploadInfo();
            Activity.RunOnUiThread(() =>
            {
                ProgressView.ShowProgress("Preparing to upload..");
            });
            int resourceProcess = mResourceList.Count + 1;


            int uploadSuccessCount = 0;
            int actualUploadAttempt = 0;
            foreach (var resource in mResourceList)
            {
                if (resource.ResourceId == 0)
                {
                    actualUploadAttempt += 1;
                    using (System.IO.FileStream stream = System.IO.File.OpenRead(resource.LocalPath))
                    {
                        if (stream != null)
                        {

                            var dataBytes = new byte[stream.Length];

                            using (var binaryReader = new System.IO.BinaryReader(stream))
                            {
                                // The whole file is read into memory before sending. The long
                                // length is cast to int for ReadBytes, so the file must be smaller
                                // than int.MaxValue bytes.
                                dataBytes = binaryReader.ReadBytes((int)stream.Length);
                            }

                            // Images are sent as PNG and everything else as MP4. Each file name is
                            // the fixed prefix plus the current tick count.
                            if (resource.IsImage())
                            {
                                String filename = "Tellelio_" + String.Format("{0}.png", DateTime.Now.Ticks);
                                String mimeType = "image/png";

                                Activity.RunOnUiThread(() =>
                                {
                                    ProgressView.ChangeProgressText(string.Format("Uploading {0} of {1}", actualUploadAttempt, mTotalResourceToUpload));
                                });
                                // A success marks the entry -1 so it won't upload again. A failure
                                // leaves ResourceId at 0, so the entry is still counted as pending
                                // on a later call.
                                var res = await CreateImageUploadTask(post, dataBytes, filename, mimeType);
                                if (res.Success)
                                {
                                    uploadSuccessCount += 1;
                                    resource.ResourceId = -1;
                                }

                            }
                            else
                            {
                                String filename = "Tellelio_" + String.Format("{0}.mp4", DateTime.Now.Ticks);
                                String mimeType = "video/mp4";

                                Activity.RunOnUiThread(() =>
                                {
                                    ProgressView.ChangeProgressText(string.Format("Uploading {0} of {1}", actualUploadAttempt, mTotalResourceToUpload));
                                });

                                var res = await CreateImageUploadTask(post, dataBytes, filename, mimeType);
                                if (res.Success)
                                {
                                    uploadSuccessCount += 1;
                                    resource.ResourceId = -1;
                                }

                            }
                        }
                    }
                }
            }

            // The summary uses the two counts; for example 2 successes out of 3 shows "2 out of 3
            // Uploaded!".
            Activity.RunOnUiThread(() =>
                {
                    ProgressView.ChangeProgressText(String.Format("{0} out of {1} Uploaded!", uploadSuccessCount, mTotalResourceToUpload));
                    ProgressView.FinishProgress();

                    // A post marked IsDraft shows a fixed draft message instead of the counts.
                    // Both dialogs close the activity on OK.
                    if (post.IsDraft)
                    {
                        var alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Complete");
                        alertDialog.SetMessage(String.Format("Draft Saved Successfully!"));
                        alertDialog.SetPositiveButton("OK", (senderAlert, args) => {
                            Activity.Finish();
                        });
                        alertDialog.Show();
                    }
                    else
                    {
                        var alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Upload Complete");
                        alertDialog.SetMessage(String.Format("{0}/{1} Uploaded!", uploadSuccessCount, mTotalResourceToUpload));
                        alertDialog.SetPositiveButton("OK", (senderAlert, args) => {
                            Activity.Finish();
                        });
                        alertDialog.Show();
                    }
                });
        }

        /// <summary>
        /// Sends one file through UploadFile3 with the post's album name, album id and post id. It
        /// passes this fragment as the callbacks object, which is why UploadProgress lives here.
        /// </summary>
        public async System.Threading.Tasks.Task<SvcReturn> CreateImageUploadTask(BIUploadDraft post, byte[] dataBytes, String filename, String mimeType)
        {
            var client = new WebHandler();

            int convertSelection = 1;

            // convertSelection stays 1 unless the section spinner is at 0 and the MIME type lacks
            // "image"; in that case it becomes 2, so a video upload for section 0 sends 2.
            if (spnSections.SelectedItemPosition == 0) //Photo/Video
            {
                if (mimeType.Contains("image"))
                {
                    convertSelection = 1;
                }
                else
                {
                    convertSelection = 2;
                }
            }

            var res = await client.UploadFile3(mAuth, this, filename, mimeType, dataBytes, convertSelection,
                            post.Album,
                            post.AlbumId,
                            post.PostId);

            return res;
        }

        /// <summary>
        /// isEdit is fixed at false, so the first branch never matches. A PostId above 0 on a
        /// non-draft gives the "updated" message. Any draft gives "Draft saved successfully!". A
        /// PostId of 0 or below on a non-draft gives "published".
        /// </summary>
        public void DisplaySuccessMessage(BIPost post)
        {
            bool isEdit = false;

            String message = "";
            if (post.PostId > 0)
            {
                if (isEdit && !post.IsDraft)
                {
                    message = "Post has been successfully published!";
                }
                else if (!isEdit && !post.IsDraft)
                {
                    message = "Post has been successfully updated!";
                }
                else if (post.IsDraft)
                {
                    message = "Draft saved successfully!";
                }
            }
            else
            {
                if (post.IsDraft)
                {
                    message = "Draft saved successfully!";
                }
                else if (!isEdit && !post.IsDraft)
                {
                    message = "Post has been successfully published!";
                }
            }

            Toast.MakeText(Context, message, ToastLength.Long).Show();
        }
           
        //Upload Progress
        public void UploadProgress(long bytesUploaded, long totalBytes)
        {
            // The ratio lies between 0 and 1 while bytesUploaded stays within totalBytes; for
            // example 250 of 1,000 gives 0.25. A totalBytes of 0 makes the decimal division throw
            // DivideByZeroException.
            decimal progress = (decimal)bytesUploaded / (decimal)totalBytes;
        }
    }
}
