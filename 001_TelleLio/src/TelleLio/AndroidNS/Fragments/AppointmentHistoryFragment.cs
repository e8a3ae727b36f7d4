/*
 * Shows the signed-in client's past appointments in a list that grows a page at a time.
 * OnCreateView sets up the toolbar, a tap handler that opens the detail screen, and a scroll
 * handler that asks for the next page, then loads the first page. LoadPage appends each reply to
 * mItems on the UI thread. mItems is the list the adapter and both handlers index into. The
 * mIsLoading and mEndOfItems flags stop the scroll handler from sending a second request while one
 * is running, or after a short page has arrived.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The client's past appointments from the server, a page at a time (the next page loads when
    /// the last row shows); tap one for its details.
    /// </summary>
    public class AppointmentHistoryFragment : Fragment
    {
        /// <summary>
        /// This is the number of appointments asked for in each request. A reply shorter than this
        /// marks the end of the history.
        /// </summary>
        const int PAGE_SIZE = 20;

        Activity mActivity;
        ListView mListView;
        SimpleRowAdapter<BIAppointment> mAdapter;
        readonly List<BIAppointment> mItems = new List<BIAppointment>();
        /// <summary>
        /// Raised while a request is out, so scrolling cannot ask for the same start index twice.
        /// </summary>
        bool mIsLoading;
        bool mEndOfItems;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_list, container, false);

            view.FindViewById<Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Visible;
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.appt_history;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { mActivity.OnBackPressed(); };

            mListView = view.FindViewById<ListView>(Resource.Id.lvItems);
            mAdapter = new SimpleRowAdapter<BIAppointment>(mActivity, mItems, x => x.ServiceName,
                x => $"{x.AppointmentDate.GetWeekdayMonthDayLong()} {x.StartTime.Get12HrTime()} - {x.LocationName}");
            mListView.Adapter = mAdapter;
            mListView.ItemClick += (s, e) =>
            {
                e.View.ShowSelectedView(false);
                AppointmentDetailActivity.OpenActivity(mActivity, mItems[e.Position].AppointmentId, false);
            };
            mListView.ScrollChange += delegate
            {
                // Example: with 20 rows loaded, a last visible position of 19 gives 19 + 1 >= 20,
                // so the page starting at index 20 is requested.
                if (mItems.Count > 0 && !mEndOfItems && !mIsLoading && mListView.LastVisiblePosition + 1 >= mItems.Count)
                {
                    // The start index is the number of rows already held, so pages follow one
                    // another without gaps or overlap.
                    LoadPage(mItems.Count);
                }
            };

            LoadPage(0);
            return view;
        }

        async void LoadPage(int pStartIndex)
        {
            mIsLoading = true;
            var request = new GetPastAppointmentsRequest { StartIndex = pStartIndex, NumberOfAppointments = PAGE_SIZE };
            var ret = await new WebHandler().GetPastAppointments(BookItApp.Auth, request);

            mActivity.RunOnUiThread(() =>
            {
                mIsLoading = false;
                // A failed request leaves mEndOfItems unchanged, so a later scroll tries the same
                // start index again.
                if (ret == null || !ret.Success)
                {
                    mActivity.ToastMessage(ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater, ToastMessageStatus.Error);
                    return;
                }

                var items = ret.Appointments ?? new List<BIAppointment>();
                mItems.AddRange(items);
                // Example: a reply of 7 appointments is under 20, so no further page is requested.
                // A reply of exactly 20 leads to one more request, which may come back empty.
                mEndOfItems = items.Count < PAGE_SIZE;
                mAdapter.NotifyDataSetChanged();
                // The empty message is hidden first and shown again only when no appointment has
                // been loaded at all.
                mListView.HideEmptyMessage();
                if (mItems.Count == 0)
                {
                    mListView.ShowEmptyMessage(AppLocalization.Messages.history_noActivities);
                }
            });
        }
    }
}
