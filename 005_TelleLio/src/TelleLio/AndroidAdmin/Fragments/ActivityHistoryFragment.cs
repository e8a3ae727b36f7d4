/*
 * Shows the signed-in user's activity history in a paged list and opens the matching appointment
 * or consultation screen when an entry is tapped. OnCreateView wires the toolbar, back button,
 * item taps and scroll events. OnViewCreated then calls SetData, which fetches page 0 of 20
 * entries and builds the adapter on the UI thread, leaving mCurrentPage at 0. Scrolling to the
 * bottom makes ScrollChange call LoadMore, which fetches the next page and appends it to the
 * adapter's list. The shared mEndOfPosts and isNewDataLoading flags guard that request. Leaving
 * the screen stores a last-seen mark that the next SetData passes to the adapter.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLioCore.AppLocalization;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using System.Collections.Generic;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class ActivityHistoryFragment : Android.Support.V4.App.Fragment
    {
        //Controls
        ListView lsvHistory;

        /// <summary>
        /// Created only in SetData, so it stays null until the first fetch finishes; ScrollChange
        /// checks for that before paging.
        /// </summary>
        HistoryAdapter adapter;

        ProgressDialog mProgressDialog;
        Activity mActivity;

        /// <summary>
        /// When set, SetData fills the list straight from the web response and skips storing it
        /// through APPActivityHistoryService.
        /// </summary>
        public long? mForAppointmentId;

        /// <summary>
        /// mEndOfPosts turns true once a page comes back empty or fails, and then LoadMore stops
        /// requesting. isNewDataLoading blocks a second request while one is in flight.
        /// mCurrentPage is the last page appended and starts at 0 because SetData loads page 0.
        /// </summary>
        bool mEndOfPosts = false;
        bool isNewDataLoading = false;
        int mCurrentPage = 0;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Kept so later callbacks and UI-thread posts can reach the hosting activity through
            // this field.
            mActivity = Activity;
        }

        public override void OnPause()
        {
            base.OnPause();

            // Records when the list was last viewed; SetData reads it back into the adapter on the
            // next load.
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

            var currentTheme = TelleLioApp.Theme;
            var view = inflater.Inflate(Resource.Layout.fragment_activity_history, container, false);

            lsvHistory = view.FindViewById<ListView>(Resource.Id.lsvHistory);

            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.materialUp_toolbar);
            activity.SetSupportActionBar(toolbar);
            toolbar.Title = "";

            var btnTitle = view.FindViewById<ThemeTextView>(Resource.Id.btnTitle);
            btnTitle.Type = LabelType.Subtitle;
            btnTitle.Text = Labels.menu_activity;

            ThemeHelper.SetViewColors(activity, currentTheme.NavBarColor, currentTheme.NavBarTextColor, toolbar);

            var imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            imgBack.Clickable = true;
            imgBack.Enabled = true;
            imgBack.Click += (s, e) =>
            {
                activity.OnBackPressed();
            };

            lsvHistory.ItemClick += LsvHistory_ItemClick;
            lsvHistory.ScrollChange += ScrollChange;

            return view;
        }

        void LsvHistory_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // ListView positions map straight onto adapter.histories, so the tapped entry is found
            // by index.
            var item = adapter.histories[e.Position];

            // Appointment-type entries open the appointment details for the entry's ReferenceId.
            // The three checks are independent, so a type not listed in any of them does nothing
            // on tap.
            if (item.ReferenceType == HistoryReferenceTypes.Appointment || item.ReferenceType == HistoryReferenceTypes.AppointmentBooking || item.ReferenceType == HistoryReferenceTypes.AppointmentComplete
                || item.ReferenceType == HistoryReferenceTypes.AppointmentDeposit || item.ReferenceType == HistoryReferenceTypes.AppointmentEdit || item.ReferenceType == HistoryReferenceTypes.AppointmentPayment)
            {
                e.View.ShowSelectedView(false);
                AppointmentDetailActivity.OpenActivity(mActivity, item.ReferenceId, false);
            }

            // Consultation entries show the consultation details for the ReferenceId instead of
            // opening an activity.
            if (item.ReferenceType == HistoryReferenceTypes.InAppConsultation || item.ReferenceType == HistoryReferenceTypes.InAppConsultationSubmitted || item.ReferenceType == HistoryReferenceTypes.InAppConsultationUpdated)
            {
                e.View.ShowSelectedView(false);
                TelleLio.AndroidAdmin.Helpers.Data.ShowConsultationDetails(mActivity, item.ReferenceId);
            }

            // Class entries reuse the appointment detail screen with the same ReferenceId.
            if (item.ReferenceType == HistoryReferenceTypes.ClassAppointment || item.ReferenceType == HistoryReferenceTypes.ClassBooked || item.ReferenceType == HistoryReferenceTypes.ClassDeposit 
                || item.ReferenceType == HistoryReferenceTypes.ClassPayment || item.ReferenceType == HistoryReferenceTypes.ClassComplete || item.ReferenceType == HistoryReferenceTypes.ClassNoShow
                || item.ReferenceType == HistoryReferenceTypes.ClassCancelled)
            {
                e.View.ShowSelectedView(false);
                AppointmentDetailActivity.OpenActivity(mActivity, item.ReferenceId, false);
            }
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            var loadingDialog = StaticHelper.GetLoadingDialog(Context);
            // SetData returns at its first await and shows and hides its own progress dialog
            // around the fetch.
            SetData();
            loadingDialog.Dismiss();
        }

        private void ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            if (adapter != null && adapter.histories != null && lsvHistory != null)
            {
                // Loads more only when the list is not empty, the last visible row is the final
                // adapter item, and that row's bottom edge fits inside the list. With 20 rows,
                // LastVisiblePosition 19 plus 1 equals Count 20.
                if (adapter.histories.Count > 0 && lsvHistory.LastVisiblePosition + 1 == lsvHistory.Adapter.Count && lsvHistory.GetChildAt(lsvHistory.ChildCount - 1).Bottom <= lsvHistory.Height)
                {
                    LoadMore();
                }
            }
        }

        public async void LoadMore()
        {
            var webService = new WebHandler();

            // Skips the request after the last page has been reached or while a previous request
            // is still running.
            if (!mEndOfPosts && !isNewDataLoading)
            {
                isNewDataLoading = true;

                // After SetData's page 0, the first call asks for page 1 with 20 entries.
                var nextPage = mCurrentPage + 1;

                BIActivityHistoryReturn ret = new BIActivityHistoryReturn();
                ret = await webService.GetActivityHistory(TelleLioApp.Auth, nextPage, 20);

                mActivity.RunOnUiThread(() =>
                {
                    if (ret != null && ret.Success)
                    {
                        if (ret.History != null && ret.History.Count > 0)
                        {
                            foreach (var history in ret.History)
                            {
                                // Appends to the adapter's own list, so the NotifyDataSetChanged
                                // below is what makes the ListView show the new rows.
                                adapter.histories.Add(new APPActivityHistory(history));
                            }

                            // The page counter advances only when rows came back, so an empty page
                            // ends paging instead of skipping ahead.
                            mCurrentPage = nextPage;
                        }
                        else
                        {
                            mEndOfPosts = true;
                        }
                    }
                    else
                    {
                        // A null or unsuccessful response also ends paging for the life of this
                        // fragment.
                        mEndOfPosts = true;
                    }

                    adapter.NotifyDataSetChanged();
                });

                // Cleared once the UI update is queued, so a later scroll event can start the next
                // page request.
                isNewDataLoading = false;
            }
        }

        #region Workaround Methods
        public void ShowLoading()
        {
            mProgressDialog = new ProgressDialog(Activity);
            mProgressDialog = StaticHelper.GetLoadingDialog(Activity);
        }

        public void HideLoading()
        {
            mProgressDialog.Dismiss();
        }
        #endregion
        /// <summary>
        /// Loads page 0 and builds the adapter. The list comes from the web response when
        /// mForAppointmentId is set or when the current user is flagged IsZero. Otherwise the
        /// response is stored through APPActivityHistoryService, and for a non-IsZero user the list
        /// is replaced by the DataHelper result.
        /// </summary>
        public async void SetData()
        {
            Activity.RunOnUiThread(() =>
            {
                ShowLoading();
            });

            List<APPActivityHistory> activity = new List<APPActivityHistory>();

            var webService = new WebHandler();

            // Page 0 with 20 entries; LoadMore continues from page 1.
            BIActivityHistoryReturn ret = await webService.GetActivityHistory(TelleLioApp.Auth, 0, 20);

            if (ret != null)
            {
                if (ret.Success)
                {
                    if (ret.History != null)
                    {
                        if (mForAppointmentId != null)
                        {
                            ret.History.ForEach(x =>
                            {
                                activity.Add(new APPActivityHistory(x));
                            });
                        }
                        else
                        {
                            var service = await APPActivityHistoryService.NewService();
                            await service.UpdateUserActivityHistory(ret.History);

                            if (TelleLioApp.CurrentUser != null && TelleLioApp.CurrentUser.IsZero)
                            {
                                ret.History.ForEach(x =>
                                {
                                    activity.Add(new APPActivityHistory(x));
                                });
                            }
                        }
                    }
                    else
                    {
                        // A successful response with a null History shows the server's message as
                        // an error toast and leaves the list empty.
                        mActivity.RunOnUiThread(() =>
                        {
                            mActivity.ToastMessage(ret.Message, ToastMessageStatus.Error, ToastLength.Short);
                        });
                    }
                }
                else
                {
                    // An unsuccessful response shows the connection error toast. A null response
                    // shows nothing and falls through with an empty list.
                    mActivity.RunOnUiThread(() =>
                    {
                        mActivity.ToastMessage(Labels.common_connectionError, ToastMessageStatus.Error, ToastLength.Short);
                    });
                }
            }

            // For a non-IsZero user this replaces any list built above, whatever the web response
            // was.
            if (TelleLioApp.CurrentUser != null && !TelleLioApp.CurrentUser.IsZero)
            {
                activity = await SharedCore.Helpers.DataHelper.GetActivityHistory(TelleLioApp.Auth, "");
            }

            // Clears any earlier empty message before deciding whether to show it again for an
            // empty result.
            lsvHistory.HideEmptyMessage();
            if (activity.Count == 0)
            {
                lsvHistory.ShowEmptyMessage(Messages.history_noActivities, true);
            }

            mActivity.RunOnUiThread(() =>
            {
                // The adapter gets a fresh list each time, plus the last-seen mark saved in
                // OnPause.
                adapter = new HistoryAdapter(mActivity, activity, StaticPreferences.GetLastSeenForActivities(mActivity));
                lsvHistory.Adapter = adapter;
                HideLoading();
            });
        }
    }
}
