/*
 * Shows one appointment loaded from the server by id. OpenActivity passes the id and a flag for
 * opening the chat, and OnCreate reads both and sets up the toolbar. While no appointment is held,
 * OnResume fetches it on a pool thread, wraps the first result and its quote in an
 * APPAppointmentItem, and puts an AppointmentDetailFragment into the main container on the UI
 * thread. A failed reply shows an error toast. An exception while starting the load is logged,
 * reported to App Center and shown as an alert.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Models;
using TelleLio.NotificationModels.FormattedNotification.Models;
using Newtonsoft.Json;
using SharedCore.Domain;
using TelleLio.AndroidAdmin.Fragments;
using SharedCore.WebServices;
using static TelleLio.AndroidAdmin.Helpers.NotificationTapHandler;
using static SharedCore.Helpers.TimeFormat;
using Xamarin.Forms;
using BookItCore.AppLocalization;
using Microsoft.AppCenter.Crashes;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidAdmin
{
    [Android.App.Activity(Label = "Appoinment Details", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Theme = "@style/MyAppTheme")]
    public class AppointmentDetailActivity : BaseActivity
    {
        ThemeTextView tvNavTitle;
        public AppointmentDetailFragment mPage;
        /// <summary>
        /// Set only after a successful load; once set, later resumes reuse it and do not fetch
        /// again.
        /// </summary>
        public APPAppointmentItem mAppointment;
        /// <summary>
        /// Read from the "appointmentId" extra with a default of 0; a value of 0 or below means
        /// OnResume never starts a load and the container stays empty.
        /// </summary>
        public long mAppointmentId;
        public bool mOpenChatOnLoad;

        public static void OpenActivity(Context pCtx, long pApptId, bool pOpenChatOnLoad = false)
        {
            Intent intent = new Intent(pCtx, typeof(AppointmentDetailActivity));
            intent.PutExtra("appointmentId", pApptId);
            intent.PutExtra("openChatOnLoad", pOpenChatOnLoad);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.AppointmentDetailLayout);
            ThemeHelper.ThemeSetting theme = BookItApp.Theme;
            mAppointmentId = Intent.GetLongExtra("appointmentId", 0);
            mOpenChatOnLoad = Intent.GetBooleanExtra("openChatOnLoad", false);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";

            tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = Labels.appt_appointmentDetails;

            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnBack);
            btnBack.Clickable = true;
            btnBack.Enabled = true;
            btnBack.Click += (s, e) =>
            {
                Finish();
                return;
            };
            
            
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            try
            {
                // Example: opened with id 42 and no appointment yet, the first resume loads it; a
                // resume after that success finds mAppointment set and does nothing.
                if(mAppointment == null && mAppointmentId > 0) 
                {
                    ProgressDialog progress = StaticHelper.GetLoadingDialog(this);
                    // The async lambda returns to the pool at its first await; the try around this
                    // call covers creating the dialog and queuing the work, not the request
                    // itself.
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        WebHandler _wh = new WebHandler();
                        BIAppointmentReturn ret = await _wh.GetAppointment(BookItApp.Auth, mAppointmentId);

                        // Dismissing the dialog, creating fragments and showing toasts touch the
                        // UI, so all handling of the reply is posted back to the UI thread.
                        RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                            if (ret != null)
                            {
                                // Success with an empty Appointments list goes to the else branch
                                // and shows the server's Message; when several appointments come
                                // back, only the first is used.
                                if (ret.Success && ret.Appointments.Count>0)
                                {
                                    APPAppointmentItem appt = new APPAppointmentItem(ret.Appointments[0]);
                                    // The quote from the same reply is merged into the item before
                                    // it reaches the fragment.
                                    appt.ApplyQuoteItem(ret.AppointmentQuote);
                                    mAppointment = appt;
                                    
                                    if (mAppointment != null)
                                    {
                                        mPage = new AppointmentDetailFragment(mAppointment, mOpenChatOnLoad);
                
                                        FragmentManager mFragMgr = SupportFragmentManager;
                                        FragmentTransaction mTransaction = mFragMgr.BeginTransaction();
                                        mTransaction.Replace(Resource.Id.fl_main_container, mPage, "Main");
                                        // CommitAllowingStateLoss lets the transaction go through
                                        // even if the activity's state was saved while the request
                                        // was in flight, where a plain Commit would throw.
                                        mTransaction.CommitAllowingStateLoss();
                                    }

                                    // The chat tab opens straight away only when the fragment
                                    // asked for it and its chat frame already has content. The
                                    // transaction above is committed later, so the frame may not
                                    // exist yet; the fragment then opens the tab itself.
                                    if (mPage.mOpenOnChatWindow
                                        && mPage.mChatFrame != null && mPage.mChatFrame.ChildCount > 0)
                                    {
                                        mPage.OpenChatTab();
                                    }
                                }
                                else
                                {
                                    this.ToastMessage(ret.Message, ToastMessageStatus.Error);
                                }
                            }
                            else
                            {
                                // A null reply is treated as a connection failure.
                                this.ToastMessage(Labels.common_connectionError, ToastMessageStatus.Error);
                            }
                        });
                    });
                }
            }
            catch (Exception pEx)
            {
                Console.WriteLine(pEx);
                Crashes.TrackError(pEx);
                this.Alert("Could not open appointment", "Please try again later or contact support@vendor.example if the issue persists.");
            }
        }

        /// <summary>
        /// Only forwards to the base class; permission results are not handled here.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
