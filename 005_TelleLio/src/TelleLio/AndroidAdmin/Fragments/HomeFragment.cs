/*
 * Drives an admin schedule screen with three tabs of appointments, pending requests and, when the
 * company allows them, in-app consultations. The lists come from a per-user cache and from a
 * 30-day download, and are kept current by local broadcasts for chats, bookings, consultations and
 * page refreshes. A SignalR hub message updates single rows and the lobby check-in banner. Network
 * and hub work runs on thread-pool threads, and every view or adapter change is posted back
 * through the captured activity's RunOnUiThread. Receivers are registered in OnCreate and released
 * with the hub subscription in OnDestroy. OnViewCreated must run before OnResume, because both use
 * the views it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Activities;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLioCore.AppLocalization;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNet.SignalR.Client;
using Plugin.Connectivity;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Support-library fragment holding one list view whose adapter keeps all three lists at once;
    /// switching tabs only changes which list the adapter exposes, so no download is needed on a
    /// tab change.
    /// </summary>
    public class HomeFragment : Android.Support.V4.App.Fragment
    {
        LinearLayout mllControlTabs;
        TabLayout mtlControlTabs;
        ListView lsvAppointments;
        HomeAppointmentsAdapter mAdapter;

        LinearLayout llLobbyContainer;
        ThemeTextView tvLobbyCount;
        ImageView ivLobbyIcon;
        ThemeTextView tvLobbyLabel;

        SwipeRefreshLayout srlRefreshHome;
        /// <summary>
        /// Length of the download window in days; it is also used for the cached-appointment filter
        /// and the push-notification date limit.
        /// </summary>
        const int DAYS_TO_DOWNLOAD = 30;
        /// <summary>
        /// Guards TryRedownloadingChats against overlapping runs; it is set before the chat request
        /// and cleared after the badge update is posted.
        /// </summary>
        bool mDownloadingChats;
        LinearLayout llHomeMenu;
        ProgressBar pbLoader;

        Activity mActivity;
        ChatReceiver mChatListener;
        AppointmentNotificationReceiver mApptNotifListener;
        ConsultNotificationReceiver mConsultNotifListener;
        ActivityRefreshReceiver mActivityRefreshReceiver;
        /// <summary>
        /// False until the first OnResume finishes; it makes the first resume download fresh data
        /// instead of relying only on the cache.
        /// </summary>
        bool mInitLoadDone;
        /// <summary>
        /// Set when a download starts and cleared only when the server returned a response object,
        /// whether or not it reported success.
        /// </summary>
        bool mIsDownloadingAppts;
        /// <summary>
        /// Read by OnResume to force a download; DownloadAppointments clears it under the same
        /// condition as mIsDownloadingAppts.
        /// </summary>
        bool mShouldRedownloadApptsOnResume;
        /// <summary>
        /// The current "broadcastMessage" subscription on the shared hub proxy, held so that it can
        /// be replaced or disposed.
        /// </summary>
        IDisposable mHubSubscription;
        /// <summary>
        /// Captures the host activity once so that background callbacks can marshal to the UI
        /// thread. It then registers four local-broadcast receivers, each handing one of this
        /// fragment's methods to its receiver; OnDestroy unregisters the same instances.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                mActivity = Activity;

                mChatListener = new ChatReceiver(NewChatRecieved, this, Activity);
                LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mChatListener, new IntentFilter(BroadcastKeys.NewChat));

                mApptNotifListener = new AppointmentNotificationReceiver(ApointmentNotificationRecieved, this, Activity);
                LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mApptNotifListener, new IntentFilter(BroadcastKeys.AppointmentBooked));

                mConsultNotifListener = new ConsultNotificationReceiver(ConsultationNotificationReceived, this, Activity);
                LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mConsultNotifListener, new IntentFilter(BroadcastKeys.InAppConsultation));

                mActivityRefreshReceiver = new ActivityRefreshReceiver(RedownloadAppointments, this, Activity);
                LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mActivityRefreshReceiver, new IntentFilter(BroadcastKeys.RefreshPage));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Handler for the RefreshPage broadcast, which passes the activity name; only the value
        /// "HomeActivity" triggers a full reload, and the loader is shown before the download and
        /// hidden afterwards on the UI thread.
        /// </summary>
        public void RedownloadAppointments(string activityName)
        {
            try
            {
                //It's better to just redownload everything
                if (activityName == "HomeActivity")
                {
                    pbLoader.Visibility = ViewStates.Visible;

                    // The download awaits network I/O, so it runs off the UI thread; the outer try
                    // does not see exceptions thrown inside this async lambda, which relies on
                    // DownloadAppointments catching its own.
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        await DownloadAppointments();

                        mActivity.RunOnUiThread(() => { pbLoader.Visibility = ViewStates.Gone; });
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Only inflates the layout; all view lookups and wiring wait for OnViewCreated, where the
        /// inflated tree is available.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.HomeLayout, container, false);
        }

        /// <summary>
        /// Finds every view the other methods use and wires their events. It fills the list from
        /// cache straight away, so something shows while data loads, then starts the hub connection
        /// and the lobby count request. If any step throws, the later fields stay null, and the
        /// methods that rely on them will fail inside their own catch blocks.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            try
            {
                var fragmentLayout = view.FindViewById<ViewGroup>(Resource.Id.HomeAppointmentsLayout);
                ThemeHelper.SetCustomFont(fragmentLayout, Activity);

                //Toolbar
                var context = (AppCompatActivity)mActivity;
                var theme = TelleLioApp.Theme;
                var parent = view.FindViewById<LinearLayout>(Resource.Id.HomeAppointmentsLayout);
                var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.llToolBar);
                // Makes this layout's toolbar the activity's action bar; the title is blanked
                // because a themed TextView inside the toolbar shows the title instead.
                context.SetSupportActionBar(toolbar);
                toolbar.Title = "";
                ThemeHelper.SetViewColors(mActivity, theme.NavBarColor, theme.NavBarTextColor, toolbar);
                var toolbarLabel = view.FindViewById<ThemeTextView>(Resource.Id.tvToolbarTitle);
                toolbarLabel.Type = LabelType.Title;
                toolbarLabel.Text = AppLocalization.Labels.sched_Schedule;
                pbLoader = view.FindViewById<ProgressBar>(Resource.Id.pbLoader);

                parent.SetBackgroundColor(Color.White);
                llHomeMenu = view.FindViewById<LinearLayout>(Resource.Id.llHomeMenu);
                llHomeMenu.Click += ((HomeActivity)Activity).LlQuickNavMore_Click;
                var img = new ImageView(mActivity);
                img.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                // Mutate gives this drawable its own state, so the nav-bar tint does not alter
                // other views that load the same menu resource.
                var menuDrawable = mActivity.GetDrawable(Resource.Drawable.menu).Mutate();
                menuDrawable.SetColorFilter(new PorterDuffColorFilter(theme.NavBarTextColor, PorterDuff.Mode.SrcIn));
                img.SetImageDrawable(menuDrawable);
                llHomeMenu.AddView(img);

                mllControlTabs = view.FindViewById<LinearLayout>(Resource.Id.llControlTabs);
                mtlControlTabs = view.FindViewById<TabLayout>(Resource.Id.tlControlTabs);
                // Tab order matters: position 0 is appointments, 1 is requests and 2 is
                // consultations, and GetSourceType, ChangeAppointmentType, UpdateTabs and
                // CheckShowEmptyMessage all map positions this way.
                mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.appt_appointments));
                mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.appt_requests));
                // The consultations tab exists only when a current company is loaded with
                // consultations enabled, so the tab count can be 2 or 3.
                if (TelleLioApp.CurrentCompany != null && TelleLioApp.CurrentCompany.HasConsultationsEnabled)
                {
                    mtlControlTabs.AddTab(mtlControlTabs.NewTab().SetText(AppLocalization.Labels.consult_Consultations));
                }
                mtlControlTabs.TabSelected += ChangeAppointmentType;

                srlRefreshHome = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefreshHome);
                // Pull-to-refresh reloads the lists, then clears the spinner, resubscribes to the
                // hub and reloads the lobby banner.
                srlRefreshHome.Refresh += async (a, c) =>
                {
                    await DownloadAppointments();

                    mActivity.RunOnUiThread(() =>
                    {
                        srlRefreshHome.Refreshing = false;
                        InitializeAppointmentHubProxy();
                        GetLobbyBanner();
                    });
                };

                lsvAppointments = view.FindViewById<ListView>(Resource.Id.lsvAppointments);
                lsvAppointments.ItemClick += ClickScheduleItem;
                // Passing true suppresses the empty-list message on this first cached fill,
                // because the network download has not finished yet.
                SetCachedAppointments(true);

                //Lobby
                llLobbyContainer = view.FindViewById<LinearLayout>(Resource.Id.llLobbyContainer);
                tvLobbyCount = view.FindViewById<ThemeTextView>(Resource.Id.tvLobbyCount);
                ivLobbyIcon = view.FindViewById<ImageView>(Resource.Id.ivLobbyIcon);
                tvLobbyLabel = view.FindViewById<ThemeTextView>(Resource.Id.tvLobbyLabel);
                tvLobbyLabel.Type = LabelType.SubtitleText;
                tvLobbyCount.Type = LabelType.SubtitleText;
                var ivLobbyIconDrawable = ContextCompat.GetDrawable(mActivity, Resource.Drawable.lobby);
                ivLobbyIconDrawable.SetColorFilter(new PorterDuffColorFilter(Color.LightGray, PorterDuff.Mode.SrcIn));
                ivLobbyIcon.SetImageDrawable(ivLobbyIconDrawable);
                // The lobby banner starts hidden; GetLobbyBanner shows it only when the server
                // reports at least one waiting client.
                llLobbyContainer.Visibility = ViewStates.Gone;

                InitializeAppointmentHubProxy();
                GetLobbyBanner();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        #region Lobby
        /// <summary>
        /// Connects the app-wide appointment hub on a pool thread and subscribes this fragment to
        /// its "broadcastMessage" event. Each message carries an appointment, an activity code and
        /// a user name. Only appointments of the signed-in user's company are applied, and only
        /// once the adapter exists.
        /// </summary>
        void InitializeAppointmentHubProxy()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    await TelleLioApp.ConnectToAppointmentHub();

                    var hub = TelleLioApp.AppointmentHubProxy;
                    if (hub != null)
                    {
                        // InitializeAppointmentHubProxy runs on first view creation, on every
                        // pull-to-refresh and on resume without an adapter; each run replaces the
                        // previous "broadcastMessage" subscription on the shared proxy.
                        mHubSubscription?.Dispose();
                        mHubSubscription = hub.On<BIAppointment, int, string>("broadcastMessage", (appt, activity, userName) =>
                        {
                            mActivity.RunOnUiThread(() => {                               
                                try
                                {
                                    if (appt.CompanyId == TelleLioApp.Auth.CompanyId && mAdapter != null)
                                    {
                                        // Updates one row in place and refreshes the lobby count,
                                        // instead of downloading the whole schedule again.
                                        mAdapter.RefreshAppointmentDisplayed(appt);
                                        GetLobbyBanner();

										// A check-in also schedules a single lobby refresh 30
										// minutes later (AutoReset is false, so the timer fires
										// once).
										if (activity == (int)BroadcastActions.CheckedIn)
										{
											var timer = new System.Timers.Timer();
											timer.Interval = 1800000; // .5 hour
											timer.Elapsed += RefreshGetLobbyBanner;
											timer.AutoReset = false;
											timer.Enabled = true;
										}
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Exceptions here are raised in a posted UI action, which the
                                    // outer catch blocks never see, so they are tracked at this
                                    // level.
                                    Crashes.TrackError(ex);
                                }                                
                            });
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Elapsed handler for the check-in timer, which runs on a pool thread; it re-enters the UI
        /// thread before touching the banner views.
        /// </summary>
        void RefreshGetLobbyBanner(System.Object source, ElapsedEventArgs e)
        {
            try
            {
                if (mActivity != null)
                {
                    mActivity.RunOnUiThread(() => { GetLobbyBanner(); });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Handler for the NewChat broadcast. It sends each positive id to the adapter as an
        /// appointment or a consultation (both can apply in one call), then sets the chat tab badge
        /// to the sum of UnreadChatCount over the adapter's mTableItems.
        /// </summary>
        public void NewChatRecieved(long pAppointmentId, long pConsultationId)
        {
            try
            {
                if (pAppointmentId > 0)
                {
                    mAdapter.UpdateUnreadCountForItem(pAppointmentId, ScheduleItemType.Appointment);
                }
                if (pConsultationId > 0)
                {
                    mAdapter.UpdateUnreadCountForItem(pConsultationId, ScheduleItemType.AppConsultation);
                }

                if (mActivity is HomeActivity)
                {
                    ((HomeActivity)mActivity).UpdateTabBadge(HomeTabs.Chat, mAdapter.mTableItems.Sum(x => x.UnreadChatCount));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Handler for the AppointmentBooked broadcast. It fetches the single appointment and edits
        /// the cached lists in place instead of reloading them. Any exception during that edit
        /// falls back to a full download. If the fetch returns null, nothing on the UI thread runs.
        /// </summary>
        public void ApointmentNotificationRecieved(long pAppointmentId)
        {
            try
            {
                if (pAppointmentId > 0 && mAdapter != null)
                {
                    pbLoader.Visibility = ViewStates.Visible;
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        BIAppointment appt = null;
                        appt = await Data.GetAppointment(mActivity, pAppointmentId);
                        if (appt != null)
                        {
                            mActivity.RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = ViewStates.Gone;

                                try
                                {
                                    // Push-added appointments must fall inside the download
                                    // window: at 10:00 on day D the limit is 10:00 on day D+29, so
                                    // an appointment dated D+29 (its Date is midnight) is added
                                    // and one dated D+30 is not.
                                    var futureDateLimit = DateTime.Now.AddDays(DAYS_TO_DOWNLOAD - 1);

                                    // Only PENDING and CHANGED appointments belong in the requests
                                    // list; any other status removes the appointment from that
                                    // list if present.
                                    if (appt.StatusId != (long)AppointmentStatuses.PENDING && appt.StatusId != (long)AppointmentStatuses.CHANGED)
                                    {
                                        var ind = mAdapter.mRequestItems.FindIndex(x => x.AppointmentId == pAppointmentId);
                                        if (ind >= 0)
                                        {
                                            //Remove it from the table so if they switch to requests we don't want to show it
                                            mAdapter.mRequestItems.RemoveAt(ind);
                                            mAdapter.SetSourceType(GetSourceType());
                                            mAdapter.NotifyDataSetChanged();
                                        }
                                    }
                                    else
                                    {
                                        // Pending or changed appointments are replaced in place
                                        // when already listed, otherwise appended; the adapter is
                                        // not notified here, but the shared notify below runs when
                                        // the appointments list also changes.
                                        var index = mAdapter.mRequestItems.FindIndex(x => x.AppointmentId == pAppointmentId);
                                        if (index >= 0)
                                        {
                                            //Update the table if they're on it
                                            mAdapter.mRequestItems[index] = new APPScheduleListItem(appt, ScheduleItemType.Appointment);
                                        }
                                        else
                                        {
                                            //Otherwise add it to the table, then it will show up next time they hit requests tab
                                            mAdapter.mRequestItems.Add(new APPScheduleListItem(appt, ScheduleItemType.Appointment));
                                        }
                                    }

                                    // The same appointment is then reconciled in the appointments
                                    // list: a COMPLETED one is dropped, others replace the old
                                    // row, and a new one is added only within the date limit.
                                    var ind2 = mAdapter.mAppointmentItems.FindIndex(x => x.AppointmentId == pAppointmentId);
                                    if (ind2 >= 0)
                                    {
                                        if (appt.StatusId == (long)AppointmentStatuses.COMPLETED)
                                        {
                                            //We don't need to display completed appts here, but we want to keep it cached
                                            mAdapter.mAppointmentItems.RemoveAt(ind2);
                                        }
                                        else
                                        {
                                            mAdapter.mAppointmentItems[ind2] = new APPScheduleListItem(appt, ScheduleItemType.Appointment);
                                        }
                                        // The adapter is re-pointed at the active tab's list
                                        // before notifying, so the displayed list matches the tab
                                        // after the edit.
                                        mAdapter.SetSourceType(GetSourceType());
                                        mAdapter.NotifyDataSetChanged();
                                    }
                                    else
                                    {
                                        if (appt.AppointmentDate.Date <= futureDateLimit)
                                        {
                                            //Then add it and reload
                                            mAdapter.mAppointmentItems.Add(new APPScheduleListItem(appt, ScheduleItemType.Appointment));
                                            mAdapter.SetSourceType(GetSourceType());
                                            mAdapter.NotifyDataSetChanged();
                                        }
                                    }

                                    //Save the cached lists
                                    DataHelper.SaveCachedListData(mAdapter.mAppointmentItems, "cached_appointments", TelleLioApp.Auth.UserId);
                                    // Both lists are written back under the user's id, so
                                    // SetCachedAppointments sees these push edits on its next
                                    // read.
                                    DataHelper.SaveCachedListData(mAdapter.mRequestItems, "cached_requests", TelleLioApp.Auth.UserId);

                                    UpdateTabs(mAdapter.mAppointmentItems, mAdapter.mRequestItems, mAdapter.mConsultsItems);
                                    CheckShowEmptyMessage();
                                }
                                catch (Exception)
                                {
                                    // The in-place edit is abandoned for a full reload.
                                    pbLoader.Visibility = ViewStates.Visible;
                                    ThreadPool.QueueUserWorkItem(async state2 =>
                                    {
                                        await DownloadAppointments();
                                        mActivity.RunOnUiThread(() => { pbLoader.Visibility = ViewStates.Gone; });
                                    });
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Handler for the InAppConsultation broadcast. It fetches one consultation and replaces
        /// it, matched by AppointmentId, or appends it to the consultations list. Unlike
        /// appointments, there is no date limit and no removal by status. Only the consultation
        /// cache is saved.
        /// </summary>
        public void ConsultationNotificationReceived(long pConsultationId)
        {
            try
            {
                if (pConsultationId > 0 && mAdapter != null)
                {
                    pbLoader.Visibility = ViewStates.Visible;
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        BIServiceConsultation consult = null;
                        consult = await Data.GetConsultation(mActivity, pConsultationId);
                        if (consult != null)
                        {
                            mActivity.RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = ViewStates.Gone;

                                try
                                {
                                    var ind2 = mAdapter.mConsultsItems.FindIndex(x => x.AppointmentId == pConsultationId);
                                    if (ind2 >= 0)
                                    {
                                        // A consultation row is built with the single-argument
                                        // APPScheduleListItem constructor, so it carries the
                                        // consultation item type rather than Appointment.
                                        mAdapter.mConsultsItems[ind2] = new APPScheduleListItem(consult);

                                        mAdapter.SetSourceType(GetSourceType());
                                        mAdapter.NotifyDataSetChanged();
                                    }
                                    else
                                    {
                                        //Then add it and reload
                                        mAdapter.mConsultsItems.Add(new APPScheduleListItem(consult));

                                        mAdapter.SetSourceType(GetSourceType());
                                        mAdapter.NotifyDataSetChanged();
                                    }

                                    //Save the cached lists
                                    DataHelper.SaveCachedListData(mAdapter.mConsultsItems, "cached_consultations", TelleLioApp.Auth.UserId);

                                    UpdateTabs(mAdapter.mAppointmentItems, mAdapter.mRequestItems, mAdapter.mConsultsItems);
                                    CheckShowEmptyMessage();
                                }
                                catch (Exception)
                                {
                                    // Same fallback as in ApointmentNotificationRecieved: any
                                    // failure during the in-place edit triggers a full download.
                                    pbLoader.Visibility = ViewStates.Visible;
                                    ThreadPool.QueueUserWorkItem(async state2 =>
                                    {
                                        await DownloadAppointments();
                                        mActivity.RunOnUiThread(() => { pbLoader.Visibility = ViewStates.Gone; });
                                    });
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// On the first resume, or when a redownload is flagged, it starts a download, and on the
        /// first resume only it rebuilds the menu icon with the current theme colour. On a later
        /// resume without an adapter on the list, as after the view is recreated, it refills from
        /// cache and resubscribes to the hub and the lobby count instead. Nothing is done when the
        /// list already has an adapter.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            try
            {
                if (!mInitLoadDone || mShouldRedownloadApptsOnResume)
                {
                    pbLoader.Visibility = ViewStates.Visible;
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        await DownloadAppointments();
                        mActivity.RunOnUiThread(() => { pbLoader.Visibility = ViewStates.Gone; });
                    });
                    if (!mInitLoadDone && TelleLioApp.CurrentUser != null)
                    {
                        //Controlling last control color
                        var menuDrawable = mActivity.GetDrawable(Resource.Drawable.menu).Mutate();
                        menuDrawable.SetColorFilter(new PorterDuffColorFilter(TelleLioApp.Theme.NavBarTextColor, PorterDuff.Mode.SrcIn));

                        if (mActivity is HomeActivity)
                        {
                            var activity = mActivity as HomeActivity;

                            // The menu icon added in OnViewCreated is swapped for one tinted with
                            // the theme colour current at this point, and only when a user is
                            // loaded and the host is HomeActivity.
                            llHomeMenu.RemoveAllViews();
                            var img = new ImageView(mActivity);
                            img.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                            img.SetImageDrawable(menuDrawable);
                            llHomeMenu.AddView(img);
                        }
                    }
                }
                else if (lsvAppointments.Adapter == null)
                {
                    SetCachedAppointments(false);

                    InitializeAppointmentHubProxy();
                    GetLobbyBanner();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
            // Set outside the try, so the first-load branch is not repeated even if the block
            // above threw.
            mInitLoadDone = true;
        }

        /// <summary>
        /// TabSelected handler that points the adapter at the list for the new tab position,
        /// redraws the rows and re-evaluates the empty message; it does nothing before the first
        /// adapter exists.
        /// </summary>
        void ChangeAppointmentType(object sender, EventArgs e)
        {
            try
            {
                if (mAdapter != null)
                {
                    lsvAppointments.HideEmptyMessage();
                    if (mAdapter == null) { return; }

                    switch (mtlControlTabs.SelectedTabPosition)
                    {
                        case 0:
                            mAdapter.SetSourceType(HomeAppointmentSources.Appointments);
                            break;
                        case 1:
                            mAdapter.SetSourceType(HomeAppointmentSources.Requests);
                            break;
                        case 2:
                            mAdapter.SetSourceType(HomeAppointmentSources.Consultations); break;
                    }

                    lsvAppointments.InvalidateViews();
                    CheckShowEmptyMessage();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Maps the selected tab position to a list source; any other position, such as -1 when no
        /// tab is selected, or an exception, leaves the default of Appointments.
        /// </summary>
        public HomeAppointmentSources GetSourceType()
        {
            var sourceType = HomeAppointmentSources.Appointments;
            try
            {
                switch (mtlControlTabs.SelectedTabPosition)
                {
                    case 0:
                        sourceType = HomeAppointmentSources.Appointments; break;
                    case 1:
                        sourceType = HomeAppointmentSources.Requests; break;
                    case 2:
                        sourceType = HomeAppointmentSources.Consultations; break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
            return sourceType;
        }

        /// <summary>
        /// Switches the host activity's page through NavigationHelper, which receives an open
        /// transaction and returns the one to commit; hosts other than HomeActivity are ignored.
        /// </summary>
        void SetCurrentPage(int position, Bundle bundle)
        {
            try
            {
                if (mActivity is HomeActivity)
                {
                    var activity = mActivity as HomeActivity;
                    var transaction = activity.SupportFragmentManager.BeginTransaction();
                    transaction = Helpers.NavigationHelper.ChangePage(position, bundle, transaction, activity);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Downloads the chat list and sets the chat tab badge to the sum of all UnreadCount
        /// values, for example 2 + 0 + 5 gives 7; a call made while a download is in progress
        /// returns at once.
        /// </summary>
        async Task TryRedownloadingChats()
        {
            try
            {
                if (!mDownloadingChats)
                {
                    mDownloadingChats = true;
                    var list = await DataHelper.GetChatList(TelleLioApp.Auth);

                    mActivity.RunOnUiThread(() =>
                    {
                        if (mActivity is HomeActivity)
                        {
                            var activity = mActivity as HomeActivity;
                            var unreadCount = list.Select(x => x.UnreadCount).Sum();
                            activity.UpdateTabBadge(HomeTabs.Chat, unreadCount);
                        }
                    });

                    mDownloadingChats = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        #region List Logic
        /// <summary>
        /// Opens the detail screen for a tapped row. It looks the row up with the id the list
        /// reported (e.Id cast to int), not e.Position. Class appointments open the class screen
        /// keyed by service, date, time, employee, location and schedule master. Other appointments
        /// open by appointment id, and consultations open through Data.ShowConsultationDetails.
        /// </summary>
        void ClickScheduleItem(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var item = mAdapter.GetItemFromPosition((int)e.Id);

                if (item.Type == ScheduleItemType.Appointment)
                {
                    if (item.IsClassAppointment)
                    {
                        e.View.ShowSelectedView(false);
                        ClassDetailActivity.OpenActivity(mActivity, item.ServiceId, item.AppointmentDate.Date, item.StartTime, item.EmployeeId, item.LocationId, item.ClassScheduleMasterId);
                    }
                    else
                    {
                        e.View.ShowSelectedView(false);
                        AppointmentDetailActivity.OpenActivity(mActivity, item.AppointmentId, false);
                    }
                }
                else if (item.Type == ScheduleItemType.AppConsultation)
                {
                    e.View.ShowSelectedView(false);
                    Helpers.Data.ShowConsultationDetails(mActivity, item.AppointmentId);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the cached appointments, and displays them while data loads        
        /// </summary>
        /// <param name="pInit">If set to true, the empty message is not shown</param>
        public void SetCachedAppointments(bool pInit)
        {
            try
            {
                // Cached appointments are limited to today's midnight through midnight 30 days
                // later, inclusive; cached requests and consultations are used unfiltered, and a
                // missing cache gives an empty list.
                DateTime minDate = DateTime.Now.Date;
                DateTime maxDate = minDate.AddDays(DAYS_TO_DOWNLOAD);

                var cachedAppts = DataHelper.GetCachedListData<APPScheduleListItem>("cached_appointments", TelleLioApp.Auth.UserId);
                var cachedReqs = DataHelper.GetCachedListData<APPScheduleListItem>("cached_requests", TelleLioApp.Auth.UserId);
                var cachedConsults = DataHelper.GetCachedListData<APPScheduleListItem>("cached_consultations", TelleLioApp.Auth.UserId);

                List<APPScheduleListItem> appointments = cachedAppts != null ? cachedAppts.Data.Where(x => x.AppointmentDate >= minDate && x.AppointmentDate <= maxDate).ToList() : new List<APPScheduleListItem>();
                List<APPScheduleListItem> requests = cachedReqs != null ? cachedReqs.Data : new List<APPScheduleListItem>();
                List<APPScheduleListItem> consults = cachedConsults != null ? cachedConsults.Data : new List<APPScheduleListItem>();
                // The flag is inverted: true means this is the first fill, so the empty message is
                // suppressed.
                SetAdapterWithAppointments(appointments, requests, consults, !pInit);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Downloads the appointments
        /// </summary>
        public async Task DownloadAppointments()
        {
            try
            {
                // When offline this method does nothing, leaving whatever is displayed and not
                // touching either flag.
                if (CrossConnectivity.Current.IsConnected)
                {
                    mIsDownloadingAppts = true;
                    var appointments = new List<APPScheduleListItem>();
                    var requests = new List<APPScheduleListItem>();
                    var consults = new List<APPScheduleListItem>();
                    var completed = new List<APPScheduleListItem>();

                    var handler = new WebHandler();
                    // One request returns four lists for today through DAYS_TO_DOWNLOAD days; the
                    // continuation may run off the UI thread, so the results are applied through
                    // RunOnUiThread.
                    var ret = await handler.GetAdminAppointments(TelleLioApp.Auth, DateTime.Now.Date, DAYS_TO_DOWNLOAD);
                    mActivity.RunOnUiThread(() =>
                    {
                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                appointments = ret.Appointments.Select(x => new APPScheduleListItem(x, ScheduleItemType.Appointment)).ToList();
                                requests = ret.PendingAppointments.Select(x => new APPScheduleListItem(x, ScheduleItemType.Appointment)).ToList();
                                consults = ret.InAppConsultations.Select(x => new APPScheduleListItem(x)).ToList();
                                completed = ret.CompleteAppointments.Select(x => new APPScheduleListItem(x, ScheduleItemType.Appointment)).ToList();

                                // Completed appointments are merged into the appointments list, so
                                // they are cached and shown with the upcoming ones after a full
                                // download.
                                appointments.AddRange(completed);

                                //Save the cached lists
                                DataHelper.SaveCachedListData(appointments, "cached_appointments", TelleLioApp.Auth.UserId);
                                DataHelper.SaveCachedListData(requests, "cached_requests", TelleLioApp.Auth.UserId);
                                DataHelper.SaveCachedListData(consults, "cached_consultations", TelleLioApp.Auth.UserId);

                                // The fresh lists replace both the cache and the adapter data, and
                                // the empty message is evaluated because this is real data.
                                SetAdapterWithAppointments(appointments, requests, consults);
                            }
                            mShouldRedownloadApptsOnResume = false;
                            mIsDownloadingAppts = false;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds a new adapter when none exists or the list view has lost its adapter, as after
        /// view recreation while the field is kept. Otherwise it swaps the data into the existing
        /// adapter. Either way it then updates the tab counts and, by default, the empty message.
        /// </summary>
        public void SetAdapterWithAppointments(List<APPScheduleListItem> appointments, List<APPScheduleListItem> requests, List<APPScheduleListItem> consults, bool pShowEmptyMessageIfApplicable = true)
        {
            try
            {
                if (mAdapter == null || lsvAppointments.Adapter == null)
                {
                    mAdapter = new HomeAppointmentsAdapter(mActivity, appointments, requests, consults, GetSourceType());
                    lsvAppointments.Adapter = mAdapter;
                    mAdapter.NotifyDataSetChanged();
                }
                else
                {
                    mAdapter.SetData(appointments, requests, consults, GetSourceType());
                    mAdapter.NotifyDataSetChanged();
                }
                UpdateTabs(appointments, requests, consults);

                if (pShowEmptyMessageIfApplicable)
                {
                    CheckShowEmptyMessage();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Releases the hub subscription and every receiver registered in OnCreate; a receiver
        /// whose creation failed is skipped by the null checks.
        /// </summary>
        public override void OnDestroy()
        {
            mHubSubscription?.Dispose();
            mHubSubscription = null;
            var lbm = LocalBroadcastManager.GetInstance(mActivity);
            if (mChatListener != null) lbm.UnregisterReceiver(mChatListener);
            if (mApptNotifListener != null) lbm.UnregisterReceiver(mApptNotifListener);
            if (mConsultNotifListener != null) lbm.UnregisterReceiver(mConsultNotifListener);
            if (mActivityRefreshReceiver != null) lbm.UnregisterReceiver(mActivityRefreshReceiver);
            base.OnDestroy();
        }

        public HomeFragment()
        {
        }

        /// <summary>
        /// Rewrites the request and consultation tab labels with their counts, for example 3
        /// requests gives the requests label followed by " (3)", and a zero count restores the
        /// plain label. The consultation tab is relabelled only when it was created, which is when
        /// the tab count is 3.
        /// </summary>
        public void UpdateTabs(List<APPScheduleListItem> appointments, List<APPScheduleListItem> requests, List<APPScheduleListItem> consults)
        {
            //Update request and consult count
            if (requests.Count > 0)
            {
                var title = AppLocalization.Labels.appt_requests + $" ({requests.Count().ToString()})";
                mtlControlTabs.GetTabAt(1).SetText(title);
            }
            else
            {
                mtlControlTabs.GetTabAt(1).SetText(AppLocalization.Labels.appt_requests);
            }
            if (TelleLioApp.CurrentCompany.HasConsultationsEnabled && mtlControlTabs.TabCount == 3)
            {
                if (consults.Count > 0)
                {
                    var title = AppLocalization.Labels.consult_Consultations + $" ({consults.Count().ToString()})";
                    mtlControlTabs.GetTabAt(2).SetText(title);
                }
                else
                {
                    mtlControlTabs.GetTabAt(2).SetText(AppLocalization.Labels.consult_Consultations);
                }
            }
        }

        /// <summary>
        /// Hides any previous empty message, then shows the message for the selected tab when the
        /// adapter's mTableItems is empty; tab positions outside 0 to 2 show nothing.
        /// </summary>
        public void CheckShowEmptyMessage()
        {
            if (mAdapter != null)
            {
                lsvAppointments.HideEmptyMessage();

                if (mAdapter.mTableItems.Count == 0)
                {
                    switch (mtlControlTabs.SelectedTabPosition)
                    {
                        case 0:
                            lsvAppointments.ShowEmptyMessage(AppLocalization.Messages.appt_noUpcomingItems); break;
                        case 1:
                            lsvAppointments.ShowEmptyMessage(AppLocalization.Messages.appt_noPendingItems); break;
                        case 2:
                            lsvAppointments.ShowEmptyMessage(AppLocalization.Messages.appt_noInAppConsultationItems); break;
                    }
                }
            }
        }

        #endregion

        #region Lobby Logic
        /// <summary>
        /// Requests the number of clients waiting in the lobby on a pool thread. The banner is
        /// hidden first and shown again only for a successful response with a positive count, so a
        /// failed or zero response leaves it hidden.
        /// </summary>
        public void GetLobbyBanner()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var handler = new WebHandler();
                    // This inner try is needed because exceptions thrown inside the queued async
                    // lambda do not reach the outer catch.
                    try
                    {
                        var ret = await handler.GetLobbyCount(TelleLioApp.Auth);
                        mActivity.RunOnUiThread(() =>
                        {
                            llLobbyContainer.Visibility = ViewStates.Gone;
                            if (ret != null && ret.Success && ret.LobbyCount > 0)
                            {
                                tvLobbyCount.Text = ret.LobbyCount.ToString();
                                // The count fills both the number view and the localized label's
                                // format placeholder, for example 4 waiting clients shows "4" in
                                // both places.
                                tvLobbyLabel.Text = string.Format(AppLocalization.Labels.substatus_youHaveClientsCheckIn, ret.LobbyCount);
                                llLobbyContainer.Visibility = ViewStates.Visible;
                            }
                        });
                    }
                    catch(Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                });

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
