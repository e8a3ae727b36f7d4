/*
 * Shows the signed-in user's activity history as a scrolling list under a themed toolbar whose
 * back button goes through the host activity. After the view is created, SetData fetches the first
 * page from the web service, saves it through the activity history service, then reads the saved
 * history back and binds it to a HistoryAdapter along with the last-seen value. Scrolling to the
 * bottom calls LoadMore, which requests the next page of 20 and appends the rows to the adapter's
 * list until an empty or failed reply ends paging. Tapping a row opens appointment or consultation
 * details chosen by the entry's reference type.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using TelleLio.AndroidNS.Adapters;
using TelleLioCore.AppLocalization;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models;
using TelleLio.Models.Enums;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS.fragments
{
    public class ActivityHistoryFragment : Android.Support.V4.App.Fragment
    {
        ListView lsvHistory;
        HistoryAdapter adapter;
        Android.App.ProgressDialog mProgressDialog;
        Android.App.Activity mActivity;

        //paging
        bool mEndOfPosts = false;
        /// <summary>
        /// Set while a page request is in flight, so LoadMore does not start a second request for
        /// the same page.
        /// </summary>
        bool isNewDataLoading = false;
        /// <summary>
        /// Last page merged into the list; it starts at 0 because SetData loads page 0, so the
        /// first LoadMore asks for page 1.
        /// </summary>
        int mCurrentPage = 0;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Kept because the Activity property returns null once the fragment is detached, and
            // later callbacks such as OnPause and LoadMore still need the activity.
            mActivity = Activity;
        }

        public override void OnPause()
        {
            base.OnPause();

            // The stored last-seen value is read back in SetData and passed to the adapter.
            StaticPreferences.SetLastSeenForActivities(mActivity);
        }

        public override async void OnDetach()
        {
            base.OnDetach();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var activity = (AppCompatActivity)Activity;
            
            var theme = TelleLioApp.Theme;

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_history, container, false);
            lsvHistory = view.FindViewById<ListView>(Resource.Id.lsvHistory);
            
            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(toolbar);
            // The title is cleared because txtTitle shows the heading instead.
            toolbar.Title = "";

            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.menu_history;

            ThemeHelper.SetViewColors(activity, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            var back = view.FindViewById<ImageView>(Resource.Id.btnBack);
            back.Clickable = true;
            back.Enabled = true;            
            back.Click += delegate { activity.OnBackPressed(); };

            // Both handlers are wired before SetData assigns the adapter, so ScrollChange must
            // check the adapter for null.
            lsvHistory.ItemClick += LsvHistory_ItemClick;
            lsvHistory.ScrollChange += ScrollChange;


            return view;
        }

        private void LsvHistory_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes adapter.histories directly, so that list must stay in the same
            // order as the rows shown.
            var hist = adapter.histories[e.Position];

            if (hist.ReferenceType == HistoryReferenceTypes.Appointment
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentBooking
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentComplete
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentDeposit
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentEdit
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentPayment
                || hist.ReferenceType == HistoryReferenceTypes.AppointmentBooking)
            {
                e.View.ShowSelectedView(false);
                Helpers.Data.ShowAppointmentDetails(mActivity, hist.ReferenceId, false);
            }
            // The three reference-type checks use disjoint sets, so at most one branch runs; a
            // type in none of them does nothing.
            if (hist.ReferenceType == HistoryReferenceTypes.InAppConsultation
                || hist.ReferenceType == HistoryReferenceTypes.InAppConsultationSubmitted
                || hist.ReferenceType == HistoryReferenceTypes.InAppConsultationUpdated)
            {
                e.View.ShowSelectedView(false);
                Helpers.Data.ShowConsultationDetails(mActivity, hist.ReferenceId);
            }

            // Class entries open the same appointment details view, using the entry's ReferenceId.
            if (hist.ReferenceType == HistoryReferenceTypes.ClassAppointment
                || hist.ReferenceType == HistoryReferenceTypes.ClassBooked
                || hist.ReferenceType == HistoryReferenceTypes.ClassDeposit
                || hist.ReferenceType == HistoryReferenceTypes.ClassPayment
                || hist.ReferenceType == HistoryReferenceTypes.ClassComplete
                || hist.ReferenceType == HistoryReferenceTypes.ClassNoShow
                || hist.ReferenceType == HistoryReferenceTypes.ClassCancelled)
            {
                e.View.ShowSelectedView(false);
                Helpers.Data.ShowAppointmentDetails(mActivity, hist.ReferenceId, false);
            }

        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            var progess = StaticHelper.GetLoadingDialog(Context);

            // SetData returns here at its first await, and its own loading dialog covers the rest
            // of the fetch.
            SetData();
            
            progess.Dismiss();
        }

        void ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // Loads more only when the last row is on screen and fully visible: with 20 items,
            // LastVisiblePosition 19 plus 1 equals Count 20, and that row's bottom edge must not
            // pass the list's height.
            if (
                adapter != null &&
                adapter.histories.Count > 0 &&
                lsvHistory.LastVisiblePosition + 1 == adapter.Count &&
                lsvHistory.GetChildAt(lsvHistory.ChildCount - 1).Bottom <= lsvHistory.Height)
            {
                LoadMore();
            }
        }

        public async void LoadMore()
        {
            WebHandler handler = new WebHandler();

            // Once mEndOfPosts is set, no further pages are ever requested.
            if (!mEndOfPosts && !isNewDataLoading)
            {
                isNewDataLoading = true;

                // After the first load mCurrentPage is 0, so this asks for page 1, with 20 rows
                // per page.
                var nextPage = mCurrentPage + 1;
                var ret = new TelleLio.Models.Models.BIActivityHistoryReturn();
                ret = await handler.GetActivityHistory(TelleLioApp.Auth, nextPage, 20);
                
                // The list change and the adapter notification both happen on the UI thread.
                mActivity.RunOnUiThread(() =>
                {
                    if (ret != null && ret.Success)
                    {
                        if (ret.History != null && ret.History.Count > 0)
                        {
                            foreach (var hist in ret.History)
                            {
                                adapter.histories.Add(new APPActivityHistory(hist));
                            }

                            // The page number moves forward only when rows arrived, so an empty
                            // page is never counted.
                            mCurrentPage = nextPage;
                        }
                        else
                        {
                            mEndOfPosts = true;
                        }
                    }
                    else
                    {
                        // A null or failed reply also ends paging, and later scrolls do not retry.
                        mEndOfPosts = true;
                    }

                    adapter.NotifyDataSetChanged();
                });

                isNewDataLoading = false;
            }
        }

        /// <summary>
        /// ShowLoading stores the dialog in mProgressDialog so HideLoading can dismiss it, so it
        /// must run before HideLoading.
        /// </summary>
        public void ShowLoading()
        {
            mProgressDialog = new Android.App.ProgressDialog(Activity);
            mProgressDialog = StaticHelper.GetLoadingDialog(Activity);
        }

        public void HideLoading()
        {
            mProgressDialog.Dismiss();
        }

        public async void SetData()
        {
            ((Android.App.Activity)Activity).RunOnUiThread(() =>
            {
                ShowLoading();
            });

            var activity = new List<APPActivityHistory>();
            WebHandler handler = new WebHandler();

            // The first page is requested as page 0 with a page size of 20.
            var ret = await handler.GetActivityHistory(TelleLioApp.Auth, 0, 20);

            if (ret != null && ret.Success)
            {
                // Fetched rows are saved through the service, and the list then comes from
                // DataHelper, so saved entries still appear when the web call fails.
                if (ret.History != null)
                {
                    var activityService = await SharedCore.DataServices.Implementation.APPActivityHistoryService.NewService();
                    await activityService.UpdateUserActivityHistory(ret.History);
                }
            }

            activity = await SharedCore.Helpers.DataHelper.GetActivityHistory(TelleLioApp.Auth);

            // Stops if the fragment was detached during the awaits, before any view is touched.
            if (Activity == null)
            {
                return;
            }

            // Any earlier empty message is cleared first, then shown again only when there are no
            // entries.
            lsvHistory.HideEmptyMessage();
            if (activity.Count == 0)
            {
                lsvHistory.ShowEmptyMessage(TelleLioCore.AppLocalization.Messages.history_noActivities);
            }

            ((Android.App.Activity)Activity).RunOnUiThread(() =>
            {
                HideLoading();

                // A new adapter is built from the saved list and the last-seen value, and LoadMore
                // later appends to its histories list.
                adapter = new HistoryAdapter(Activity, activity, StaticPreferences.GetLastSeenForActivities(mActivity));
                lsvHistory.Adapter = adapter;
            });
        }
    }
}
