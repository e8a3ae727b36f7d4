/*
 * Shows one scheduled occurrence of a class to an admin, lists its participants, and lets the
 * admin mark attendance and then cancel or complete the class. OpenActivity packs the class keys
 * into intent extras, and OnCreate reads them back and wires up the views. OnResume starts
 * DownloadClassDetails on a pool thread when nothing is loaded yet. A successful download sets
 * mClass, mSchedule and the adapter, then calls SetupClassDetail and ConfigurePage on the UI
 * thread. Cancel and complete both build their request with GetClassUpdateRequest, so they need a
 * finished download. After the server call they update mSchedule's flags, rerun ConfigurePage and
 * broadcast a refresh.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Delegates;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelleLio.AndroidAdmin
{
    [Activity(Label = "Class Detail", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ClassDetailActivity : BaseActivity
    {
        private LinearLayout mLLPage;
        private ProgressBar mPBLoader;
        private ThemeTextView mTVClassStatus;
        private LoadingButton mBtnCancel, mBtnComplete;
        private LinearLayout mllClassDetailHeader, llButtonContainer;
        private View layout;
        private ViewGroup mParentContainer;
        private TelleLio.Models.Models.BIClass mClass;
        private SharedCore.Domain.APPClassSchedule mSchedule;
        public List<TelleLio.Models.Models.BIClassParticipant> mParticipants = new List<Models.Models.BIClassParticipant>();
        public List<TelleLio.Models.Models.BIClassParticipant> mWaitingList = new List<Models.Models.BIClassParticipant>();
        private ListView lvParticipants;
        private bool mInitLoadDone = false;
        private ClassParticipantsAdapter mAdapter;
        private long mClassId = 0, mClassScheduleMasterId = 0;
        private DateTime mClassDate;
        private TimeSpan mClassStartTime;
        private long mClassEmployeeId, mClassLocationId;

        /// <summary>
        /// Starts the activity. A pClassScheduleMasterId of 0 makes DownloadClassDetails look up
        /// the class by class, employee, location and start time instead of by master id.
        /// </summary>
        public static void OpenActivity(Android.Content.Context pCtx, long pClassId, DateTime pDate, TimeSpan pTime, long pEmployeeId, long pLocationId ,long pClassScheduleMasterId)
        {
            Android.Content.Intent i = new Android.Content.Intent(pCtx, typeof(ClassDetailActivity));
            i.PutExtra("pClassId", pClassId);
            i.PutExtra("pClassScheduleMasterId", pClassScheduleMasterId);
            // Date drops any time part of pDate, so adding pTime gives exactly that day at the
            // given time; midnight plus 09:30 gives 09:30 on that day. Sending one tick value
            // carries both date and time in a single long extra.
            DateTime tempDate = pDate.Date.Add(pTime);
            i.PutExtra("pDateTicks", tempDate.Ticks);
            i.PutExtra("pEmployeeId", pEmployeeId);
            i.PutExtra("pLocationId", pLocationId);
            pCtx.StartActivity(i);
        }

        /// <summary>
        /// Uses LocalBroadcastManager, so only receivers in this app process get the RefreshPage
        /// intent, which names HomeActivity as its target.
        /// </summary>
        public void TriggerUpdateBroadcast()
        {
            var refreshHomeIntent = new Android.Content.Intent(BroadcastKeys.RefreshPage);
            refreshHomeIntent.PutExtra("activityName", "HomeActivity");
            LocalBroadcastManager.GetInstance(this).SendBroadcast(refreshHomeIntent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.layout_class_detail);
            // Each missing extra reads as 0.
            mClassId = Intent.GetLongExtra("pClassId", 0);
            mClassScheduleMasterId = Intent.GetLongExtra("pClassScheduleMasterId", 0);
            mClassEmployeeId = Intent.GetLongExtra("pEmployeeId", 0);
            mClassLocationId = Intent.GetLongExtra("pLocationId", 0);
            long tempDateTicks = Intent.GetLongExtra("pDateTicks", 0);
            // With no ticks extra, mClassDate stays DateTime.MinValue and mClassStartTime stays
            // zero. This matters only on the lookup path that doesn't use the master id.
            if (tempDateTicks > 0)
            {
                mClassDate = new DateTime(tempDateTicks);
                // Gets pTime back from the combined value, for example 09:30.
                mClassStartTime = mClassDate.TimeOfDay;
            }


            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            toolbar.Title = "";   //affects the original default title position

            //custom title
            ThemeTextView tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.class_class.ToUpper();

            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            ImageView imgHome = FindViewById<ImageView>(Resource.Id.img_home);

            imgHome.Clickable = true;
            imgHome.Enabled = true;
            imgHome.Click += (s, e) =>
            {
                Finish();
            };

            // The page stays hidden until OnResume's download finds a matching schedule.
            mLLPage = FindViewById<LinearLayout>(Resource.Id.mParentLinearLayout);
            mLLPage.Visibility = ViewStates.Invisible;
            mPBLoader = FindViewById<ProgressBar>(Resource.Id.mPBLoader);
            lvParticipants = FindViewById<ListView>(Resource.Id.lvParticipants);
            mTVClassStatus = FindViewById<ThemeTextView>(Resource.Id.mTVClassStatus);

            llButtonContainer = FindViewById<LinearLayout>(Resource.Id.llButtonContainer);
            mBtnCancel = FindViewById<LoadingButton>(Resource.Id.mBtnCancel);
            mBtnComplete = FindViewById<LoadingButton>(Resource.Id.mBtnComplete);

            mBtnComplete.IsPrimary = true;
            mBtnComplete.Text = AppLocalization.Labels.common_complete;
            mBtnCancel.IsPrimary = false;
            mBtnCancel.Text = AppLocalization.Labels.appt_cancel;
            // Both buttons start hidden; ConfigurePage decides which ones to show once the
            // schedule is known.
            mBtnComplete.Visibility = ViewStates.Gone;
            mBtnCancel.Visibility = ViewStates.Gone;
            mBtnCancel.Click += CancelClass;
            mBtnComplete.Click += CompleteClass;

            mTVClassStatus.Visibility = ViewStates.Gone;
            mTVClassStatus.SetTextColor(Android.Graphics.Color.White);

            // The class detail card goes into a ListView header rather than the adapter. This
            // shifts every adapter row down by one position, which is why ClickParticipant
            // subtracts 1.
            mllClassDetailHeader = new LinearLayout(this);
            mllClassDetailHeader.SetPadding(36, 30, 36, 30);
            mllClassDetailHeader.Orientation = Orientation.Vertical;
            lvParticipants.AddHeaderView(mllClassDetailHeader);
            lvParticipants.ItemClick += ClickParticipant;

            mLLPage.Visibility = ViewStates.Invisible;

        }

        #region Participants switch
        /// <summary>
        /// Opens an attendance dialog for a participant row, but only while the class is neither
        /// cancelled nor complete. Section rows and waitlist rows are ignored. Each button sets
        /// IsLate and IsNoShow: "late" sets late only, "no show" sets no-show only, and "complete"
        /// clears both. These flags stay local until CompleteClass or CancelClass sends them
        /// through GetClassUpdateRequest.
        /// </summary>
        private void ClickParticipant(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // Position 0 is the header view, so tapping the first row below it gives Position 1,
            // which maps to adapter item 0.
            if (e.Position - 1 >= 0 && !mSchedule.IsCancelled && !mSchedule.IsComplete)
            {
                ClassParticipantsAdapter.ClassParticipantItem partItem = mAdapter.GetItemFromPosition(e.Position - 1);
                if (!partItem.IsSection && !partItem.IsWaitlist)
                {
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    Android.App.AlertDialog alertD = builder.Create();
                    alertD.SetTitle(partItem.Participant.FirstName + " " + partItem.Participant.LastName);
                    alertD.SetMessage(AppLocalization.Messages.class_participants_completeStatusPrompt);
                    alertD.SetButton(AppLocalization.Labels.class_late, (c, ev) =>
                    {
                        // Two places are set: the participant record found by client id and the
                        // displayed row item at the tapped position. Setting both keeps the row's
                        // display and the participant data in step before NotifyDataSetChanged
                        // redraws the list.
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsLate = true;
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsNoShow = false;
                        mAdapter.mTableItems[e.Position - 1].IsLate = true;
                        mAdapter.mTableItems[e.Position - 1].IsNoShow = false;
                        mAdapter.NotifyDataSetChanged();
                    });
                    alertD.SetButton2(AppLocalization.Labels.appt_noShow, (c, ev) =>
                    {
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsLate = false;
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsNoShow = true;
                        mAdapter.mTableItems[e.Position - 1].IsLate = false;
                        mAdapter.mTableItems[e.Position - 1].IsNoShow = true;
                        mAdapter.NotifyDataSetChanged();
                    });
                    alertD.SetButton3(AppLocalization.Labels.common_complete, (c, ev) =>
                    {
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsLate = false;
                        mAdapter.mParticipants[mAdapter.GetParticipantPositionById(partItem.ClientId)].IsNoShow = false;
                        mAdapter.mTableItems[e.Position - 1].IsLate = false;
                        mAdapter.mTableItems[e.Position - 1].IsNoShow = false;
                        mAdapter.NotifyDataSetChanged();
                    });
                    alertD.Show();
                }
            }
        }
        #endregion

        /// <summary>
        /// Downloads only while mClass or mSchedule is still null. A resume after a successful load
        /// just shows the page again without a new request.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (mClass == null || mSchedule == null)
            {
                mLLPage.Visibility = ViewStates.Invisible;
                mPBLoader.Visibility = ViewStates.Visible;

                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    await DownloadClassDetails();
                    RunOnUiThread(() =>
                    {
                        // The loader is hidden whatever the outcome. The page appears only if the
                        // download found a schedule; otherwise just the toast, if any, is shown.
                        mPBLoader.Visibility = ViewStates.Gone;
                        if (mClass != null && mSchedule != null)
                        {
                            mLLPage.Visibility = ViewStates.Visible;
                        }
                    });
                });
            }
            else if (mClass != null && mSchedule != null) //retains data
            {
                mLLPage.Visibility = ViewStates.Visible;
            }

        }

        /// <summary>
        /// Chooses the server lookup by whether a master id was passed, then handles the result on
        /// the UI thread. Only the first returned class is used. If no schedule in it matches, no
        /// state changes and no message is shown.
        /// </summary>
        private async Task DownloadClassDetails()
        {
            WebHandler web = new WebHandler();
            TelleLio.Models.Models.BIClassReturn ret = null;
            
            // If we used the ClassScheduleMasterId to initialize this activity, use that API call to download the details. Otherwise, use the Class/EmployeeId/LocationId/StartTime key
            if (mClassScheduleMasterId > 0)
            {
                ret = await web.GetClass(BookItApp.Auth, mClassId, mClassScheduleMasterId);
            }
            else
            {
                // Uses the date and start time recovered from the pDateTicks extra in OnCreate.
                ret = await web.GetClass(BookItApp.Auth, mClassId, mClassLocationId, mClassEmployeeId, mClassDate.Date, mClassStartTime);
            }
            
            
            RunOnUiThread(() =>
            {
                if (ret != null)
                {
                    // A response that succeeds but contains no classes falls into the else branch
                    // and shows ret.Message.
                    if (ret.Success && ret.Classes.Count > 0)
                    {
                        var cls = ret.Classes.First();
                        Models.Models.BIClassSchedule schedule = null;

                        //if this was a reccurence, get the schedule that matches our classschedulemaster id
                        if (mClassScheduleMasterId > 0)
                        {
                            schedule = cls.Schedules.Where(x => x.ClassScheduleMasterId == mClassScheduleMasterId).FirstOrDefault();
                        }
                        else
                        {
                            // A schedule matches only when all four keys agree: calendar date,
                            // exact time of day, staff id and location id.
                            schedule = cls.Schedules.Where(x => x.StartTime.Date == mClassDate.Date && x.StartTime.TimeOfDay == mClassStartTime && x.StaffId == mClassEmployeeId && x.LocationId == mClassLocationId).FirstOrDefault();
                        }
                        

                        if (schedule != null)
                        {
                            mClass = cls;
                            // Combines the class and the chosen schedule. The adapter, the header
                            // card and ConfigurePage all read from this.
                            mSchedule = new SharedCore.Domain.APPClassSchedule(cls, schedule);
                            mParticipants = schedule.Participants;
                            mWaitingList = schedule.WaitingList;
                            // A new adapter is created on each successful download and replaces
                            // the previous one on the list.
                            mAdapter = new ClassParticipantsAdapter(this, mSchedule, mParticipants, mWaitingList);
                            lvParticipants.Adapter = mAdapter;
                            SetupClassDetail();
                            ConfigurePage();
                        }
                    }
                    else
                    {
                        this.ToastMessage(ret.Message, ToastMessageStatus.Error);
                    }
                }
                else
                {
                    this.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                }
            });

        }

        /// <summary>
        /// Clears the header before adding the card, so repeated calls replace the detail card
        /// instead of stacking copies. The ClassDetailView is stored in the layout's Tag.
        /// </summary>
        public void SetupClassDetail()
        {
            if (mClass != null && mSchedule != null)
            {
                mllClassDetailHeader.RemoveAllViews();

                var layoutDetail = (ViewGroup)LayoutInflater.Inflate(Resource.Layout.layout_class_detail_card, null);
                ClassDetailView classDetailView = new ClassDetailView(layoutDetail);
                classDetailView.SetContent(this, mClass, mSchedule, true);

                layoutDetail.Tag = classDetailView;
                mllClassDetailHeader.AddView(layoutDetail);
            }
        }

        /// <summary>
        /// Builds the payload for both cancel and complete. The schedule supplies date, time, staff
        /// and location, mClass supplies the class id, and the adapter supplies participants with
        /// their current late and no-show flags. The master id is 0 when the activity was opened by
        /// the key lookup.
        /// </summary>
        private TelleLio.Models.RequestModels.Impl.ClassUpdateRequest GetClassUpdateRequest()
        {
            TelleLio.Models.RequestModels.Impl.ClassUpdateRequest request = new Models.RequestModels.Impl.ClassUpdateRequest();
            request.ClassDate = this.mSchedule.Date;
            request.ClassTime = this.mSchedule.StartTime;
            request.EmployeeId = this.mSchedule.StaffId;

            request.ClassId = mClass.ClassId;
            request.LocationId = mSchedule.LocationId;
            request.Participants = mAdapter.GetParticipants();

            request.ClassScheduleMasterId = mClassScheduleMasterId;
            return request;
        }

        /// <summary>
        /// Asks for confirmation; "no" does nothing. After "yes" the request is built on the UI
        /// thread before the pool thread starts, so the adapter is read only from the UI thread.
        /// </summary>
        private void CancelClass(object sender, EventArgs e)
        {
            this.Alert(AppLocalization.Labels.class_cancelClass, AppLocalization.Messages.class_cancel_adminPrompt, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes,
                () =>
                {


                }, () =>
                {
                    mBtnCancel.ShowLoading();
                    var request = GetClassUpdateRequest();
                    ThreadPool.QueueUserWorkItem(async (state) =>
                    {
                        WebHandler web = new WebHandler();
                        var ret = await web.CancelClassAdmin(BookItApp.Auth, request);
                        RunOnUiThread(() =>
                        {
                            mBtnCancel.HideLoading();
                            if (ret != null)
                            {
                                if (ret.Success)
                                {
                                    this.ToastMessage(AppLocalization.Labels.class_cancelledClass, ToastMessageStatus.Success);
                                    // Hiding the container removes both buttons, whatever
                                    // visibility ConfigurePage later gives them.
                                    llButtonContainer.Visibility = ViewStates.Gone;
                                    // The flag is set locally only after the server reports
                                    // success. ConfigurePage then shows the cancelled status and
                                    // ClickParticipant stops opening dialogs.
                                    this.mSchedule.IsCancelled = true;
                                    ConfigurePage();
                                    TriggerUpdateBroadcast();
                                }
                                else
                                {
                                    this.ToastMessage(ret.Message, ToastMessageStatus.Error);
                                }
                            }
                            else
                            {
                                this.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                            }
                        });
                    });
                });
        }

        /// <summary>
        /// Builds the confirmation text from the participants' flags. For example, 2 late and 1
        /// no-show gives the "confirm with" message, a newline, the late label formatted with 2, ",
        /// " and the no-show label formatted with 1. With no flags set, the plain confirmation
        /// message is used.
        /// </summary>
        private void CompleteClass(object sender, EventArgs e)
        {
            string autoMessage = AppLocalization.Messages.class_complete_pleaseConfirm;
            var pp = mAdapter.GetParticipants();
            if (pp.Any(x => x.IsLate || x.IsNoShow))
            {
                autoMessage = AppLocalization.Messages.class_complete_pleaseConfirmWith + System.Environment.NewLine;
                if (pp.Any(x => x.IsLate))
                {
                    autoMessage += string.Format(AppLocalization.Labels.class_countLate + " ", pp.Where(x => x.IsLate).Count());
                    // The separator is added only when a no-show part will follow.
                    if (pp.Any(x => x.IsNoShow)) autoMessage += ", ";
                }

                if (pp.Any(x => x.IsNoShow))
                {
                    autoMessage += string.Format(AppLocalization.Labels.class_countNoShow + " ", pp.Where(x => x.IsNoShow).Count());
                }
            }

            this.Alert(AppLocalization.Labels.class_completeClass, autoMessage, AppLocalization.Labels.common_no, AppLocalization.Labels.common_confirmBtn,
            () =>
            {

            }, () =>
            {
                // As in CancelClass, the request is captured on the UI thread before the pool
                // thread makes the server call.
                mBtnComplete.ShowLoading();
                var request = GetClassUpdateRequest();

                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    WebHandler web = new WebHandler();
                    var ret = await web.CompleteClassAdmin(BookItApp.Auth, request);
                    RunOnUiThread(() =>
                    {
                        mBtnComplete.HideLoading();
                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                this.ToastMessage(AppLocalization.Labels.class_completedClass, ToastMessageStatus.Success);
                                // The button container stays visible here. ConfigurePage's else
                                // branch hides cancel, leaves complete hidden and shows the
                                // completed status.
                                this.mSchedule.IsComplete = true;
                                ConfigurePage();
                                TriggerUpdateBroadcast();
                            }
                            else
                            {
                                this.ToastMessage(ret.Message, ToastMessageStatus.Error);
                            }
                        }
                        else
                        {
                            this.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                        }
                    });
                });
            });


        }

        /// <summary>
        /// Resets the buttons to a default, then adjusts them to the schedule state. A class dated
        /// today or earlier that is still open shows Complete as the primary button. Complete is
        /// disabled while any participant is unpaid with a positive balance. A completed or
        /// cancelled class shows a status label in place of the cancel button. A future open class
        /// shows only Cancel.
        /// </summary>
        public void ConfigurePage()
        {
            mBtnComplete.Text = AppLocalization.Labels.common_complete;
            mBtnCancel.Text = AppLocalization.Labels.common_cancelBtn;

            mBtnComplete.Visibility = ViewStates.Gone;
            mBtnCancel.Visibility = ViewStates.Visible;

            mBtnComplete.IsPrimary = false;
            mBtnCancel.IsPrimary = true;

            mTVClassStatus.Visibility = ViewStates.Gone;            

            // Compares calendar dates in device local time, so a class later today still
            // qualifies. A class tomorrow goes to the else branch and, with neither flag set,
            // keeps only Cancel visible.
            if (mSchedule.Date.Date <= DateTime.Now.Date && !mSchedule.IsComplete && !mSchedule.IsCancelled)
            {
                mBtnComplete.IsPrimary = true;
                mBtnCancel.IsPrimary = false;

                mBtnComplete.Visibility = ViewStates.Visible;
                mBtnComplete.EnableButton();
                if (mParticipants != null)
                {
                    // Checks the schedule's participant list from the download, not the adapter's
                    // edited flags.
                    if (mParticipants.Any(r => r.IsPaid == false && r.Balance > 0))
                        mBtnComplete.DisableButton();
                }
            }
            else
            {
                if (mSchedule.IsComplete)
                {
                    mBtnCancel.Visibility = ViewStates.Gone;
                    mTVClassStatus.Visibility = ViewStates.Visible;
                    mTVClassStatus.SetBackgroundColor(BookItApp.Theme.BGSuccess);
                    mTVClassStatus.Text = AppLocalization.Labels.class_completed;
                }
                // This check runs after the complete check, so if both flags are set, the
                // cancelled text and colour win.
                if (mSchedule.IsCancelled)
                {
                    mBtnCancel.Visibility = ViewStates.Gone;
                    mTVClassStatus.Visibility = ViewStates.Visible;
                    mTVClassStatus.SetBackgroundColor(BookItApp.Theme.BGInfo);
                    mTVClassStatus.Text = AppLocalization.Labels.class_classIsCancelled;
                }
            }
        }

    }
}
