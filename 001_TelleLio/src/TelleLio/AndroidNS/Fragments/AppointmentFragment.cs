/*
 * Lists the client's upcoming appointments. Every OnResume and every pull-to-refresh fetches them
 * from the server, keeps those starting now or later, sorts them by start and binds them to a new
 * adapter on the UI thread. Tapping a row opens that appointment's detail by its id, and the book
 * button opens the wizard to create one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;
using Fragment = Android.Support.V4.App.Fragment;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The client's upcoming appointments, soonest first, from the server; pull to refresh, tap one
    /// for its details, or book a new one.
    /// </summary>
    public class AppointmentFragment : Fragment
    {
        ListView mListView;
        SimpleRowAdapter<BIAppointment> mAdapter;
        Activity mActivity;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_appointments, container, false);

            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvAppointmentsTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.appt_appointments;

            mListView = view.FindViewById<ListView>(Resource.Id.lvAppointments);
            mListView.ItemClick += (s, e) =>
            {
                e.View.ShowSelectedView(false);
                // The adapter is replaced on each download, so the row is read from the current
                // one by position.
                AppointmentDetailActivity.OpenActivity(mActivity, mAdapter[e.Position].AppointmentId, false);
            };

            var srlRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlAppointments);
            srlRefresh.Refresh += async (s, e) =>
            {
                await DownloadAppointments();
                // The spinner stops only after the download and its posted list update have been
                // queued.
                srlRefresh.Refreshing = false;
            };

            var btnBook = view.FindViewById<LoadingButton>(Resource.Id.btnBookAppointment);
            btnBook.IsPrimary = true;
            btnBook.Text = AppLocalization.Labels.appt_bookApptBtn;
            btnBook.Click += (s, e) => AWHelper.OpenWizard(mActivity, new WizardBundle { State = AWStates.CreateServiceAppointment });
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs off the UI thread on each resume, so returning from a detail or a booking shows
            // fresh data.
            Task.Run(DownloadAppointments);
        }

        async Task DownloadAppointments()
        {
            var ret = await new WebHandler().GetAppointments(BookItApp.Auth);
            mActivity.RunOnUiThread(() =>
            {
                // On failure a toast is shown and the previous list stays bound.
                if (ret == null || !ret.Success)
                {
                    mActivity.ToastMessage(ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater, ToastMessageStatus.Error);
                    return;
                }

                // A start is the date at midnight plus StartTime. For example, at 10:00 an
                // appointment today at 09:00 is dropped and one at 11:00 is kept. A null list
                // counts as empty.
                var appointments = (ret.Appointments ?? new List<BIAppointment>())
                    .Where(x => x.AppointmentDate.Date.Add(x.StartTime) >= DateTime.Now)
                    .OrderBy(x => x.AppointmentDate.Date.Add(x.StartTime)).ToList();
                // Each row shows the service name, then the long weekday date, the 12-hour start
                // and the location.
                mAdapter = new SimpleRowAdapter<BIAppointment>(mActivity, appointments, x => x.ServiceName,
                    x => $"{x.AppointmentDate.GetWeekdayMonthDayLong()} {x.StartTime.Get12HrTime()} - {x.LocationName}");
                mListView.Adapter = mAdapter;
                mListView.HideEmptyMessage();
                if (appointments.Count == 0)
                {
                    mListView.ShowEmptyMessage(AppLocalization.Messages.appt_noUpcomingItems);
                }
            });
        }
    }
}
