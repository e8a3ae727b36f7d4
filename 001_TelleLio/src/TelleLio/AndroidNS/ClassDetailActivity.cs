/*
 * Shows one class session and lets the client book it or join or leave its waiting list. The
 * session arrives either as JSON objects from the opening screen, or as ids and a start time that
 * DownloadClass sends to the server. Either way, ShowClass draws the card, the status and the
 * action button from mClass and mSchedule. ClickBook hands a plain booking to the appointment
 * wizard and closes the screen. It handles waiting-list joins and leaves itself, updating
 * mSchedule and redrawing on success.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.WebServices;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// One class session for the client: its card (ClassDetailView) and the action it allows —
    /// book it (the wizard's class review, redeeming from a package when one is given), join its
    /// waiting list when it is full, or its status when booked, waitlisted or cancelled.
    /// </summary>
    [Activity(Label = "Class Detail", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ClassDetailActivity : BaseActivity
    {
        BIClass mClass;
        APPClassSchedule mSchedule;
        /// <summary>
        /// The package to redeem from when booking; may be null.
        /// </summary>
        APPUserPackages mUserPackage;
        LinearLayout mllCardHolder;
        ProgressBar mPBLoader;
        ThemeTextView mTVClassStatus;
        /// <summary>
        /// Hidden until ShowClass decides it applies. One button serves to book, to join the
        /// waiting list and to leave it.
        /// </summary>
        LoadingButton mBtnBook;

        public static void OpenActivity(Activity pActivity, BIClass pClass, APPClassSchedule pSchedule, APPUserPackages pUserPackage)
        {
            var intent = new Intent(pActivity, typeof(ClassDetailActivity));
            intent.PutExtra("class", JsonConvert.SerializeObject(pClass));
            intent.PutExtra("schedule", JsonConvert.SerializeObject(pSchedule));
            // Null arguments serialise as the text "null", which FromJson turns back into null.
            intent.PutExtra("package", JsonConvert.SerializeObject(pUserPackage));
            pActivity.StartActivity(intent);
        }

        public static void OpenActivity(Activity pActivity, long pClassId, DateTime pDate, TimeSpan pStartTime, long pEmployeeId, long pLocationId, long pClassScheduleMasterId)
        {
            var intent = new Intent(pActivity, typeof(ClassDetailActivity));
            intent.PutExtra("classId", pClassId);
            // Date and start time travel as one tick count. The time part of pDate is dropped
            // first, so any time on a day plus 09:30 gives that day at 09:30.
            intent.PutExtra("dateTicks", pDate.Date.Add(pStartTime).Ticks);
            intent.PutExtra("employeeId", pEmployeeId);
            intent.PutExtra("locationId", pLocationId);
            intent.PutExtra("classScheduleMasterId", pClassScheduleMasterId);
            pActivity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_class_detail);

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.class_class.ToUpper();
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);
            FindViewById<ImageView>(Resource.Id.btnBack).Click += (s, e) => Finish();

            mllCardHolder = FindViewById<LinearLayout>(Resource.Id.llClassDetailHolder);
            mPBLoader = FindViewById<ProgressBar>(Resource.Id.pbClassLoader);
            mTVClassStatus = FindViewById<ThemeTextView>(Resource.Id.tvClassStatus);
            mTVClassStatus.Visibility = ViewStates.Gone;
            mBtnBook = FindViewById<LoadingButton>(Resource.Id.btnBookClass);
            mBtnBook.IsPrimary = true;
            mBtnBook.Visibility = ViewStates.Gone;
            mBtnBook.Click += ClickBook;

            mClass = FromJson<BIClass>("class");
            mSchedule = FromJson<APPClassSchedule>("schedule");
            mUserPackage = FromJson<APPUserPackages>("package");
            // Both the class and the schedule must arrive as objects to skip the download; a
            // package alone is never enough.
            if (mClass != null && mSchedule != null)
            {
                mPBLoader.Visibility = ViewStates.Gone;
                ShowClass();
            }
            else
            {
                DownloadClass();
            }
        }

        T FromJson<T>(string pName) where T : class
        {
            var str = Intent.GetStringExtra(pName);
            // Returns null for a missing extra or a serialised null.
            return string.IsNullOrEmpty(str) || str == "null" ? null : JsonConvert.DeserializeObject<T>(str);
        }

        /// <summary>
        /// A recurring session is found by its master id; otherwise by date, start time, staff and
        /// location.
        /// </summary>
        void DownloadClass()
        {
            var classId = Intent.GetLongExtra("classId", 0);
            var masterId = Intent.GetLongExtra("classScheduleMasterId", 0);
            var employeeId = Intent.GetLongExtra("employeeId", 0);
            var locationId = Intent.GetLongExtra("locationId", 0);
            // A missing dateTicks gives tick 0.
            var start = new DateTime(Intent.GetLongExtra("dateTicks", 0));

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var web = new WebHandler();
                var ret = masterId > 0
                    ? await web.GetClass(BookItApp.Auth, classId, masterId)
                    : await web.GetClass(BookItApp.Auth, classId, locationId, employeeId, start.Date, start.TimeOfDay);
                RunOnUiThread(() =>
                {
                    mPBLoader.Visibility = ViewStates.Gone;
                    var cls = ret != null && ret.Success ? ret.Classes.FirstOrDefault() : null;
                    // The session is picked by the same rule as the request: the master id when
                    // one is given, otherwise an exact start, staff and location match. Any other
                    // sessions returned are ignored.
                    var schedule = cls?.Schedules.FirstOrDefault(x => masterId > 0
                        ? x.ClassScheduleMasterId == masterId
                        : x.StartTime == start && x.StaffId == employeeId && x.LocationId == locationId);
                    // A failed call, a missing class and no matching session all show an alert and
                    // close the screen.
                    if (schedule == null)
                    {
                        this.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater, Finish);
                        return;
                    }
                    mClass = cls;
                    mSchedule = new APPClassSchedule(cls, schedule);
                    ShowClass();
                });
            });
        }

        void ShowClass()
        {
            // Cleared first because ShowClass runs again after each waiting-list change.
            mllCardHolder.RemoveAllViews();
            var card = LayoutInflater.Inflate(Resource.Layout.layout_class_detail_card, null);
            var classDetailView = new ClassDetailView(card);
            classDetailView.SetContent(this, mClass, mSchedule, true, null);
            // The tag keeps the ClassDetailView together with its card view.
            card.Tag = classDetailView;
            mllCardHolder.AddView(card);

            string status = null;
            // Cancelled takes precedence over booked, and booked over waitlisted. If none of these
            // applies, no status line is shown.
            if (mSchedule.IsCancelled)
                status = AppLocalization.Labels.class_classIsCancelled;
            else if (mSchedule.IsBooked)
                status = AppLocalization.Labels.class_booked;
            else if (mSchedule.IsOnWaitlist)
                status = AppLocalization.Labels.class_onWaitlist;

            mTVClassStatus.Text = status;
            mTVClassStatus.Visibility = status != null ? ViewStates.Visible : ViewStates.Gone;
            bool onWaitlist = !mSchedule.IsCancelled && !mSchedule.IsBooked && mSchedule.IsOnWaitlist;
            // The button shows when there is no status or the only status is waitlisted, the
            // session is not complete, and it either has room or allows a waiting list. For
            // example, a full session that allows a waitlist and is not booked shows the button.
            // The same session without a waitlist hides it.
            mBtnBook.Visibility = (status == null || onWaitlist) && !mSchedule.IsComplete && (!mSchedule.IsFull || mSchedule.IsWaitlistAllowed) ? ViewStates.Visible : ViewStates.Gone;
            // Being on the waitlist is checked first, so a waitlisted user sees the leave label
            // even when the class is full.
            mBtnBook.Text = onWaitlist ? AppLocalization.Labels.class_leaveWaitlistBtn : mSchedule.IsFull ? AppLocalization.Labels.class_waitlist : AppLocalization.Labels.class_bookClass;
        }

        void ClickBook(object sender, EventArgs e)
        {
            // The action follows the flags ShowClass used: on the waitlist means leave, free room
            // means book, and a full session means join.
            bool leave = mSchedule.IsOnWaitlist;
            if (!leave && !mSchedule.IsFull)
            {
                AWHelper.OpenWizard(this, new WizardBundle
                {
                    State = AWStates.CreateClassApointment,
                    PreSelectedClass = mClass,
                    PreSelectedClassSchedule = mSchedule,
                    RedeemFromPackage = mUserPackage
                });
                // The screen is closed after the wizard opens, so going back from the wizard skips
                // this screen.
                Finish();
                return;
            }

            mBtnBook.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var web = new WebHandler();
                // Date and StartTime combine into the full start time used by the date-based
                // calls.
                var start = mSchedule.Date.Date.Add(mSchedule.StartTime);
                // Recurring sessions are addressed by master id. One-off sessions are addressed by
                // class, staff, location and start.
                var ret = leave
                    ? mSchedule.ClassScheduleMasterId > 0
                        ? await web.LeaveWaitingList(BookItApp.Auth, mSchedule.WaitingListId, mSchedule.ClassScheduleMasterId, mSchedule.ClassId)
                        : await web.LeaveWaitingList(BookItApp.Auth, mSchedule.WaitingListId, mSchedule.ClassId, mSchedule.StaffId, mSchedule.LocationId, start)
                    : mSchedule.ClassScheduleMasterId > 0
                        ? await web.JoinWaitingList(BookItApp.Auth, mSchedule.ClassScheduleMasterId, mSchedule.ClassId)
                        : await web.JoinWaitingList(BookItApp.Auth, mSchedule.ClassId, mSchedule.StaffId, mSchedule.LocationId, start);
                RunOnUiThread(() =>
                {
                    mBtnBook.HideLoading();
                    if (ret != null && ret.Success)
                    {
                        // Only the local waitlist flag changes; the rest of mSchedule stays as
                        // loaded, and ShowClass redraws from it.
                        mSchedule.IsOnWaitlist = !leave;
                        ShowClass();
                    }
                    else
                    {
                        this.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                });
            });
        }
    }
}
