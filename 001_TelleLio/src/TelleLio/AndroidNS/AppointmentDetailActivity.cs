/*
 * Opens one appointment by id. OpenActivity passes the id and whether to jump to chat. OnCreate
 * sets up the themed toolbar, then downloads the appointment on the thread pool while a loading
 * dialog is shown. Back on the UI thread, the result becomes an APPAppointmentItem with its quote
 * applied, and a one-item AppointmentDetailFragment is placed in the container. Any failure shows
 * an alert and closes the screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Shows a booked appointment: loads it from the server and puts its AppointmentDetailFragment
    /// in standard_detail_container (mainFormHolder holds PayPal checkout over it).
    /// </summary>
    [Activity(Label = "Appointment", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, MainLauncher = false)]
    public class AppointmentDetailActivity : BaseActivity
    {
        /// <summary>
        /// Set only after a successful download, and null until then.
        /// </summary>
        public APPAppointmentItem mAppointment;
        public AppointmentDetailFragment mPage;

        public static void OpenActivity(Activity pActivity, long? pAppointmentId, bool pOpenChat)
        {
            var intent = new Intent(pActivity, typeof(AppointmentDetailActivity));
            // A null id is sent as 0, and the lookup receives that 0 unchanged.
            intent.PutExtra("appointmentId", pAppointmentId ?? 0);
            intent.PutExtra("openChat", pOpenChat);
            pActivity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_appointment_detail);

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvToolbarTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.appt_appointments;
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);
            // Uses OnBackPressed, so the activity's normal back handling, including its fragments,
            // still applies.
            FindViewById<ImageView>(Resource.Id.ivBack).Click += (s, e) => OnBackPressed();

            var appointmentId = Intent.GetLongExtra("appointmentId", 0);
            var openChat = Intent.GetBooleanExtra("openChat", false);
            // Created before the download and dismissed first on every outcome.
            var progress = this.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().GetAppointment(BookItApp.Auth, appointmentId);
                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    // An empty list also counts as failure. The alert's Finish callback closes the
                    // screen once the alert is dismissed.
                    if (ret == null || !ret.Success || ret.Appointments.Count == 0)
                    {
                        this.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater, Finish);
                        return;
                    }
                    // Only the first appointment returned is shown.
                    mAppointment = new APPAppointmentItem(ret.Appointments.First());
                    // The quote is applied before the fragment is built, so the fragment sees the
                    // quoted values.
                    mAppointment.ApplyQuoteItem(ret.AppointmentQuote);
                    // With openChat set, the fragment starts on its chat window.
                    mPage = new AppointmentDetailFragment(new List<APPAppointmentItem> { mAppointment }) { mOpenOnChatWindow = openChat };
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.standard_detail_container, mPage).Commit();
                });
            });
        }
    }
}
