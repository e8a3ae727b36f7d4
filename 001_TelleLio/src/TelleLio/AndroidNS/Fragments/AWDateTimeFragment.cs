/*
 * Shows one day's free times for the appointment being booked and lets the user step from day to
 * day, never before today. Times come from the server a week at a time and are cached per day in
 * the request item's DateTimeAvailabilities. RefreshAvailabilities empties that cache to force a
 * reload. SetTimes records the chosen day and, once OnViewCreated has wired the views, either
 * shows cached times or starts a background load whose result is posted back to the UI thread.
 * Picking a row goes through SelectTime, which either hands the slot to the reselect delegate or
 * writes it onto the wizard's item and reserves it before moving on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Delegates;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// Wizard page where the user picks a day and one of its free times. Picking a time reserves
    /// it on the wizard's quote (the add-service flow hands the item back instead). Built with an
    /// IAppointmentReselectDateTimeDelegate it picks a new time for an item of the review page.
    /// </summary>
    public class AWDateTimeFragment : AWFragment
    {
        /// <summary>
        /// One request covers this many days from the requested date. Asking for Monday loads
        /// Monday through Sunday, so moving to Tuesday needs no new call.
        /// </summary>
        const int DaysPerRequest = 7;

        /// <summary>
        /// Holds a date with no time part. It may be set before the views exist, and OnViewCreated
        /// then shows that day.
        /// </summary>
        public DateTime? mSelectedDate;
        IAppointmentReselectDateTimeDelegate mReselectDelegate;
        Android.App.Activity mActivity;
        ThemeTextView tvSelectedDate, tvNoTimes;
        ProgressBar pbLoader;
        ListView lvTimes;
        SimpleRowAdapter<BIAvailability> mAdapter;
        bool mViewsInitialized;

        public override string Identifier => "AWDateTime";

        public AWDateTimeFragment() { }

        public AWDateTimeFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            mActivity = pInstanceActivity;
            WizardTitle = AppLocalization.Labels.appt_wizard_chooseDateTime;
        }

        public AWDateTimeFragment(AppointmentDetailFragment pDelegate) : base(pDelegate.AWController)
        {
            mReselectDelegate = pDelegate;
            mActivity = pDelegate.mActivity;
            // The reselect page opens on the day of the appointment being changed.
            mSelectedDate = mReselectDelegate.OriginalStartDate.Date;
            WizardTitle = AppLocalization.Labels.appt_wizard_chooseDateTime;
        }

        /// <summary>
        /// The item whose times are loaded: the reselect delegate's item when reselecting,
        /// otherwise the wizard's.
        /// </summary>
        APPAppointmentItem RequestItem => mReselectDelegate != null ? mReselectDelegate.ReselectRequestItem : AWRequestItem;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Replaces whatever activity a constructor set with the hosting activity. This is the
            // only place it is set when the parameterless constructor was used.
            mActivity = Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.frag_awdatetime, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            tvSelectedDate = view.FindViewById<ThemeTextView>(Resource.Id.tvSelectedDate);
            tvSelectedDate.Type = LabelType.Subtitle;
            tvNoTimes = view.FindViewById<ThemeTextView>(Resource.Id.tvNoTimes);
            tvNoTimes.Text = AppLocalization.Messages.appt_noAvailability;
            pbLoader = view.FindViewById<ProgressBar>(Resource.Id.pbTimesLoader);
            lvTimes = view.FindViewById<ListView>(Resource.Id.lvTimes);
            lvTimes.ItemClick += (s, e) => SelectTime(mAdapter[e.Position]);
            // Days before today cannot be booked.
            view.FindViewById<ImageView>(Resource.Id.ivPreviousDay).Click += (s, e) =>
            {
                // mSelectedDate holds only dates, so today is not later than today and the back
                // arrow stops there. With no selected day it does nothing.
                if (mSelectedDate.HasValue && mSelectedDate.Value > DateTime.Today)
                {
                    SetTimes(mSelectedDate.Value.AddDays(-1));
                }
            };
            // With no day selected yet, the next arrow moves to tomorrow.
            view.FindViewById<ImageView>(Resource.Id.ivNextDay).Click += (s, e) => SetTimes((mSelectedDate ?? DateTime.Today).AddDays(1));
            mViewsInitialized = true;

            if (mSelectedDate.HasValue)
            {
                SetTimes(mSelectedDate.Value);
            }
        }

        public override bool ShouldShowPage()
        {
            // Hidden when there is no wizard and when the wizard lists this page type to skip.
            return AWController != null && !AWController.mSkipPages.Contains(typeof(AWDateTimeFragment));
        }

        /// <summary>Times are asked for again (the choices before this page may have changed), from the preselected date or today.</summary>
        public override Task GetPrereqData()
        {
            mActivity.RunOnUiThread(() =>
            {
                RefreshAvailabilities();
                // The day shown falls back from the current choice to the wizard's preselected
                // booking date, then to today. The returned task completes before the times have
                // loaded.
                SetTimes(mSelectedDate ?? AWController.mPreSelectedBookingDate?.Date ?? DateTime.Today);
            });
            return Task.CompletedTask;
        }

        /// <summary>Forgets the times loaded so far, so the next SetTimes asks the server again.</summary>
        public void RefreshAvailabilities()
        {
            RequestItem.DateTimeAvailabilities = new Dictionary<DateTime, List<BIAvailability>>();
        }

        /// <summary>Shows the free times of a day, loading a week of times from the server when that day is not loaded yet.</summary>
        public void SetTimes(DateTime pDate)
        {
            // Stored before the view check, so a call made before OnViewCreated is replayed there.
            mSelectedDate = pDate.Date;
            if (!mViewsInitialized)
            {
                return;
            }
            tvSelectedDate.Text = pDate.ToString("dddd, MMMM d, yyyy");
            var item = RequestItem;
            // Days are looked up by date only, so a time part on pDate still finds a cached day.
            if (item.DateTimeAvailabilities.ContainsKey(pDate.Date))
            {
                ShowTimes(item.DateTimeAvailabilities[pDate.Date]);
                return;
            }

            pbLoader.Visibility = ViewStates.Visible;
            lvTimes.Visibility = ViewStates.Gone;
            tvNoTimes.Visibility = ViewStates.Gone;
            // The request runs on a pool thread. Views are touched only inside the RunOnUiThread
            // call below.
            ThreadPool.QueueUserWorkItem(async state =>
            {
                // A mobile booking sends no store location, and an employee is sent only when the
                // user picked a specific one.
                var request = new AvailabilityRequest
                {
                    StartDate = pDate.Date,
                    NumberOfDays = DaysPerRequest,
                    ServiceId = item.ServiceId,
                    LocationId = item.IsMobile ? null : item.StoreLocation?.LocationId,
                    ClosestLocationId = item.MobileLocationDistance?.FromLocationId,
                    EmployeeId = item.SelectedSpecificEmployee ? item.Staff?.EmployeeId : null,
                    PackageId = item.PackageId,
                    PackagePurchaseId = item.PackagePurchaseId,
                    IsMobile = item.IsMobile,
                    CustomerId = BookItApp.Auth.UserId,
                    BypassCanBook = mReselectDelegate != null && mReselectDelegate.ShouldBypassCanBook
                };
                if (item.SelectedAddOns != null)
                {
                    request.AddOns = item.SelectedAddOns;
                    request.AddOnIds = item.SelectedAddOns.Select(x => x.AddOnId).ToList();
                }
                var ret = await new WebHandler().GetAvailability(BookItApp.Auth, request);

                mActivity.RunOnUiThread(() =>
                {
                    pbLoader.Visibility = ViewStates.Gone;
                    // On a null or failed reply nothing is cached, so coming back to this day asks
                    // the server again.
                    if (ret == null || !ret.Success)
                    {
                        mActivity.Alert(AppLocalization.Labels.common_unavailable, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                        return;
                    }
                    // Every day of the week asked for is kept, also the days without times.
                    for (int i = 0; i < DaysPerRequest; i++)
                    {
                        var day = pDate.Date.AddDays(i);
                        item.DateTimeAvailabilities[day] = ret.Availability.Where(x => x.Date.Date == day).OrderBy(x => x.StartTime).ToList();
                    }
                    // If the user moved to another day while this week was loading, the week is
                    // cached but not shown.
                    if (mSelectedDate == pDate.Date)
                    {
                        ShowTimes(item.DateTimeAvailabilities[pDate.Date]);
                    }
                });
            });
        }

        void ShowTimes(List<BIAvailability> pTimes)
        {
            // StartTime is a time of day, added to today's date only to format it, so 14:30 shows
            // as "2:30 PM". The adapter is rebuilt for each day, and the list's click handler
            // indexes this current adapter.
            mAdapter = new SimpleRowAdapter<BIAvailability>(mActivity, pTimes, x => DateTime.Today.Add(x.StartTime).ToString("h:mm tt"));
            lvTimes.Adapter = mAdapter;
            lvTimes.Visibility = pTimes.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            tvNoTimes.Visibility = pTimes.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The chosen time goes on the request. Reselecting hands it to the review page and closes
        /// this page; the add-service flow moves on (and so returns the item); otherwise the time
        /// is reserved on the quote first and the wizard moves on only when that succeeded.
        /// </summary>
        void SelectTime(BIAvailability pTime)
        {
            // A row can be clicked only after SetTimes has shown a day, so a date is set here.
            var date = mSelectedDate.Value;
            if (mReselectDelegate != null)
            {
                // The reselect path changes nothing on the wizard's item and reserves nothing. The
                // delegate takes the slot and this page is popped.
                mReselectDelegate.ReselectedAvailability(date, pTime);
                ((Android.Support.V4.App.FragmentActivity)mActivity).SupportFragmentManager.PopBackStack();
                return;
            }

            var item = AWRequestItem;
            item.AppointmentDate = date;
            item.TimeFrom = pTime.StartTime;
            item.TimeTo = pTime.EndTime;
            // A booking from an owned package reserves its time on that package.
            if (AWController.mRedeemFromPackage != null)
            {
                item.PackageId = AWController.mRedeemFromPackage.PackageId;
                item.PackagePurchaseId = AWController.mRedeemFromPackage.PackagePurchaseId;
            }

            // The add-service flow takes the slot without reserving it.
            if (AWController.mState == AWStates.CreateAddServiceAppointment)
            {
                AWController.GoNext();
                return;
            }

            AWController.ShowLoadingPB();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                // The item's earlier reservation is released before the new time is reserved.
                await AWController.ReleaseQuoteItem(item);
                // The last callback clears the cached times and reloads this day whenever
                // ReserveQuote invokes it.
                var reserved = await AWController.ReserveQuote(item, true, null, null, null, () =>
                {
                    RefreshAvailabilities();
                    SetTimes(date);
                });
                mActivity.RunOnUiThread(() =>
                {
                    AWController.HideLoadingPB();
                    // When the reservation fails, GoNext is not called, so the user stays on this
                    // page with the loader hidden.
                    if (reserved)
                    {
                        AWController.GoNext();
                    }
                });
            });
        }
    }
}
