/*
 * Shows class schedules for one location as a calendar with a sliding list of classes over it, and
 * either lists them for staff or lets a member pick a class to redeem a package against.
 * OnViewCreated finds the views, registers this fragment as the calendar's change delegate and
 * calls SetupLocationSpinner. That method loads locations on a thread-pool thread, then picks a
 * location and selects today on the UI thread. A date tap stores the date and calls
 * DownloadClasses, which fills mAllClasses and rebuilds the list adapter. mSelectedLocationId,
 * mSelectedDate and mAllClasses are written from both thread-pool work and UI-thread callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Animations;
using TelleLio.AndroidAdmin.Delegates;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.Models.Models;
using BookItCore;
using BookItCore.AppLocalization;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Implements ICalendarChangeActionDelegate so the calendar reports month navigation and date
    /// taps back to this fragment.
    /// </summary>
    public class ClassesFragment : Android.Support.V4.App.Fragment, ICalendarChangeActionDelegate
    {
        private List<DateTime> mLoadedMonths = new List<DateTime>();
        private ClassesAdapter mAdapter;

        private Spinner spnServiceLocations;
        private AppointmentCalendarView acvCalendar;
        private LinearLayout llFloatingView;
        private ListView lvClasses;
        private ImageView ivToggleView;
        private ThemeTextView tvFloatingViewTitle;

        private Android.App.Activity mActivity;
        private View layout;
        private ViewGroup mParentContainer;

        /// <summary>
        /// Null means no single day is chosen: DownloadClasses then requests seven days instead of
        /// one and also refreshes the calendar markers.
        /// </summary>
        public DateTime? mSelectedDate;
        private List<APPClassSchedule> mAllClasses;
        /// <summary>
        /// Zero means no location is known yet; DownloadClasses then falls back to the user's home
        /// location.
        /// </summary>
        public long mSelectedLocationId;
        private List<APPCompanyLocation> mLocationsList;
        /// <summary>
        /// When this is non-null the fragment is in redeem mode: only the package's location is
        /// offered, classes are filtered to its RedeemableClassIds, and tapping a class returns it
        /// to the calling activity.
        /// </summary>
        public SelectRedeemableClassDelegate mRedeemableClassDelegate;

        private bool mViewsInitialized;
        /// <summary>
        /// Tracks the list position so the toggle button knows whether to pan down or up next.
        /// </summary>
        private bool mIsListUp;
        private bool mInitAvailabilityLoad = true;
        private bool mInitLoadDone;

        private ViewMarginAnimation mFloatingViewAnimation;

        public ClassesFragment() { }

        /// <summary>
        /// Redeem-mode constructor; it reads PurchasedPackage.LocationId at once, so the delegate
        /// and its package must be non-null.
        /// </summary>
        public ClassesFragment(SelectRedeemableClassDelegate pRedeemableDelegate)
        {
            mRedeemableClassDelegate = pRedeemableDelegate;
            mSelectedLocationId = pRedeemableDelegate.PurchasedPackage.LocationId;
        }

        public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			// The activity is cached because background work later reaches the UI thread through
			// mActivity.RunOnUiThread.
			mActivity = this.Activity;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

            layout = base.LayoutInflater.Inflate(Resource.Layout.classes_fragment_layout, container, false);
            // Kept so OnViewCreated can hand the container to the floating list's touch listener.
            mParentContainer = container;

            return inflater.Inflate(Resource.Layout.classes_fragment_layout, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

            AppCompatActivity parentActivity = (AppCompatActivity)Activity;
            ThemeHelper.ThemeSetting themeSettings = BookItApp.Theme;

            acvCalendar = view.FindViewById<AppointmentCalendarView>(Resource.Id.acv_calendar);
            // From here on TappedPrevious, TappedNext and SelectedDate on this fragment are driven
            // by the calendar.
            acvCalendar.SetChangeDelegate(this);

            llFloatingView = view.FindViewById<LinearLayout>(Resource.Id.ll_floatingview_list);
            lvClasses = view.FindViewById<ListView>(Resource.Id.lv_appointments_daylist);
            lvClasses.ItemClick += ClickClass;
            tvFloatingViewTitle = view.FindViewById<ThemeTextView>(Resource.Id.tv_floatingview_title);
            tvFloatingViewTitle.Text = "";

            ivToggleView = view.FindViewById<ImageView>(Resource.Id.iv_toggle_view);
            ivToggleView.Clickable = true;
            ivToggleView.Click += this.IvToggleView_Click;

            FloatingListOnTouchListener touchListener = new FloatingListOnTouchListener(mParentContainer);
            llFloatingView.SetOnTouchListener(touchListener);
            // One animation object is created here and reused by PanListUp and PanListDown, which
            // only change its values through Set.
            mFloatingViewAnimation = new ViewMarginAnimation(llFloatingView);

            // Runs after every other view is found, because the spinner's UI callback uses
            // acvCalendar, lvClasses and the pan animation.
            SetupLocationSpinner(view);

			mViewsInitialized = true;
		}

		public override void OnResume() {
			base.OnResume();
		}

        public void SetupLocationSpinner(View view)
        {
            try
            {
                spnServiceLocations = view.FindViewById<Spinner>(Resource.Id.spn_locations);

                // Service and web calls are awaited on a thread-pool thread; views are touched
                // only inside the RunOnUiThread callback below.
                ThreadPool.QueueUserWorkItem(async (object state) => {
                    mLocationsList = new List<APPCompanyLocation>();

                    APPUser user = await (await APPUserService.NewService()).GetWithChildren(BookItApp.Auth.UserId, true);

                    List<APPCompanyLocation> allCompanyLocations = await DataHelper.GetCompanyLocations(BookItApp.Auth);
                    BIClassLocationReturn response = new BIClassLocationReturn();
                    // In redeem mode with a known location only that company location is offered;
                    // if no company location has that id the list stays empty and the no-classes
                    // message is shown.
                    if (mSelectedLocationId > 0 && mRedeemableClassDelegate != null) {
                        APPCompanyLocation location = allCompanyLocations.Where(x => x.LocationId == mSelectedLocationId).FirstOrDefault();
                        if (location != null) {
                            mLocationsList.Add(location);
                        }
                    } else {
                        // Otherwise the server lists locations that have classes, and each one
                        // gets its address from the company location with the same LocationId, or
                        // null when none matches.
                        response = await new WebHandler().GetClassesLocations(BookItApp.Auth);
                        if (response != null && response.Success) {
                            foreach (BICompanyLocation loc in response.Locations) {
                                APPCompanyLocation newLocation = new APPCompanyLocation(loc);
                                newLocation.Address = allCompanyLocations.Where(x => x.LocationId == loc.LocationId).Select(x => x.Address).FirstOrDefault();

                                mLocationsList.Add(newLocation);
                            }
                        }
                    }

                    mActivity.RunOnUiThread(() => {
                        if (mLocationsList != null) {
                            // The spinner is shown only when there is a choice to make. With zero
                            // or one location it is hidden and the list is lowered over the
                            // calendar; a single location is selected and starts on today.
                            if (mLocationsList.Count > 1) {
                                spnServiceLocations.Visibility = ViewStates.Visible;

                                var locationsStringsList = mLocationsList.Select(x => x.LocationName).ToList();
                                var adapter = new ArrayAdapter<string>(mActivity, Resource.Layout.spinner_item, locationsStringsList);
                                spnServiceLocations.Adapter = adapter;
                                spnServiceLocations.ItemSelected += SpnServiceLocations_ItemSelected;

                                // Restores the last location chosen in the spinner; if the stored
                                // id is the second entry, index 1 is selected, and if it is not in
                                // the list the first location is used while the spinner stays on
                                // item 0.
                                int itemToSelectIndex = mLocationsList.FindIndex(x => x.LocationId == StaticPreferences.GetClassLocationId(mActivity));
                                if (itemToSelectIndex > -1) {
                                    spnServiceLocations.SetSelection(itemToSelectIndex);
                                    mSelectedLocationId = mLocationsList[itemToSelectIndex].LocationId;
                                } else {
                                    mSelectedLocationId = mLocationsList[0].LocationId;
                                }
                                acvCalendar.SelectDate(DateTime.Now.Date);
                            } else if (mLocationsList.Count == 1) {
                                spnServiceLocations.Visibility = ViewStates.Gone;
                                mSelectedLocationId = mLocationsList[0].LocationId;
                                this.PanListDown();
                                acvCalendar.SelectDate(DateTime.Now.Date);
                            } else {
                                spnServiceLocations.Visibility = ViewStates.Gone;
                                // No location at all, so there is nothing to download and the
                                // empty message is shown directly.
                                lvClasses.ShowEmptyMessage(Messages.class_noClassesAvailable, false);
                                this.PanListDown();
                            }
                        } else {
                            spnServiceLocations.Visibility = ViewStates.Gone;
                            this.PanListDown();
                        }
                    });
                });
            } catch (Exception) { }
        }

        /// <summary>
        /// Saves the chosen location so the next visit starts on it, then reloads classes for the
        /// currently selected date.
        /// </summary>
        private void SpnServiceLocations_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            Spinner spinner = (Spinner)sender;

            mSelectedLocationId = mLocationsList[e.Position].LocationId;
            StaticPreferences.SetClassLocationId(mActivity, mSelectedLocationId);

            this.DownloadClasses(mSelectedDate);
        }

        private void ClickClass(object sender, AdapterView.ItemClickEventArgs e) {
            ViewExtensions.ShowSelectedView(e.View, false);

            var selectedItem = mAdapter.GetItemFromPosition(e.Position);
            if (selectedItem != null) {
                APPClassSchedule classItem = selectedItem;

                ViewExtensions.ShowSelectedView(e.View, false);

                // Redeem mode: the tapped class is sent back as JSON in the "data" extra and the
                // activity finishes with Ok.
                if (mRedeemableClassDelegate != null) {
                    // Booking member package
                    Intent classDetailsIntent = new Intent();
                    classDetailsIntent.PutExtra("data", JsonConvert.SerializeObject(classItem));

                    mActivity.SetResult(Result.Ok, classDetailsIntent);
                    mActivity.Finish();
                } else {
                    // Viewing staff classes
                    ThreadPool.QueueUserWorkItem(async (object state) => {
                        WebHandler webHandler = new WebHandler();
                        BIClassReturn ret = await webHandler.GetClass(BookItApp.Auth, classItem.ClassId, classItem.ClassScheduleMasterId);
                        if(ret == null) return;

                        mActivity.RunOnUiThread(() => {
                            if (ret.Success && ret.Classes.Count > 0) {
                                BIClass bookedClass = ret.Classes.First();
                                // The schedule is matched to the tapped item by calendar date,
                                // time of day and staff member.
                                BIClassSchedule classSchedule = bookedClass.Schedules.Where(x => x.StartTime.Date == classItem.Date.Date && x.StartTime.TimeOfDay == classItem.StartTime && x.StaffId == classItem.StaffId).FirstOrDefault();
                            } else {
                                mActivity.Alert(Labels.common_connectionError, Messages.common_pleaseTryAgainLater, null);
                            }
                        });
                    });
                }
            }
        }

        private void IvToggleView_Click(object sender, EventArgs e) {
            if (mIsListUp) {
                this.PanListDown();
            } else {
                this.PanListUp();
            }
        }

        /// <summary>
        /// Passes 100 as the second value to Set so the list rises over the calendar, and swaps the
        /// arrow to point down.
        /// </summary>
        private void PanListUp() {
            mFloatingViewAnimation.Set(null, 100, null, null, 500);
            llFloatingView.StartAnimation(mFloatingViewAnimation);
            ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.ic_keyboard_arrow_down));
            mIsListUp = true;
        }

        private void PanListDown() {
            // The offset follows the calendar's measured height so the list sits below it; before
            // the calendar is measured that height is 0 and the offset is only 50.
            mFloatingViewAnimation.Set(null, acvCalendar.MeasuredHeight + 50, null, null, 500);
            llFloatingView.StartAnimation(mFloatingViewAnimation);
            ivToggleView.SetImageDrawable(mActivity.GetDrawable(Resource.Drawable.ic_keyboard_arrow_up));
            mIsListUp = false;
        }

        /// <summary>
        /// Resets the list to a loading state, resolves the location, downloads classes and then
        /// redraws the list, all from whichever thread calls it.
        /// </summary>
        public async Task DownloadClasses(DateTime? pStartDate = null, Action completionHandler = null)
        {
            // The completion source makes the calling thread wait until the UI thread has cleared
            // the list and shown the loading message.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            mActivity.RunOnUiThread(() => {
                lvClasses.ShowEmptyMessage(Labels.class_loadingClasses, false);
                mAdapter = new ClassesAdapter(mActivity, new List<APPClassSchedule>(), mSelectedLocationId);
                lvClasses.Adapter = mAdapter;
                mAdapter.NotifyDataSetChanged();
                
                tcs.TrySetResult(true);
            });
            tcs.Task.Wait();

            // Get staffs locations
            // TASK 1 : Get Staff's home location
            if (mSelectedLocationId == 0) {
                APPUser user = await (await APPUserService.NewService()).GetWithChildren(BookItApp.Auth.UserId, true);
                mSelectedLocationId = user.HomeLocationId;
            }

            // TASK 2 : get classes
            mAllClasses = await DataHelper.DownloadClasses(BookItApp.Auth, mSelectedLocationId, mSelectedDate, mSelectedDate.HasValue ? 1 : 7);

            if (mRedeemableClassDelegate != null) {
                // In redeem mode only classes the package can be used for remain; with ids 3 and
                // 7, a class with ClassId 5 is dropped.
                mAllClasses = mAllClasses.Where(x => mRedeemableClassDelegate.RedeemableClassIds.Contains(x.ClassId)).ToList();
            }

            mActivity.RunOnUiThread(() => {
                lvClasses.HideEmptyMessage();

                // With a date chosen only classes on that exact day count toward the empty check;
                // without one any downloaded class does.
                if (mSelectedDate != null) {
                    if (mAllClasses.Where(x => x.Date.Date == mSelectedDate.Value.Date).Count() == 0) {
                        lvClasses.ShowEmptyMessage(Messages.class_noClasses_date, false);
                    }
                } else if (mAllClasses.Count == 0) {
                    lvClasses.ShowEmptyMessage(Messages.class_noClasses_location, false);
                }

                this.RefreshData();
                // Calendar markers are only rebuilt after a download that was not limited to one
                // day.
                if(mSelectedDate == null) {
                    this.SetClassesOnCalendar();
                }
                tcs.TrySetResult(true);
            });
            tcs.Task.Wait();
        }

        /// <summary>
        /// Marks on the calendar the booked classes at the selected location that fall in the
        /// calendar's shown month and year; a null mAllClasses is treated as empty.
        /// </summary>
        private void SetClassesOnCalendar() {
            List<APPScheduleListItem> events = new List<APPScheduleListItem>();
            var filteredClasses = (mAllClasses ?? new List<APPClassSchedule>()).Where(x => {
                // Both month and year must match, so a class in month 3 of the previous year is
                // not marked when month 3 is shown.
                if (x.Date.Month == acvCalendar.mCurrentDate.Month) {
                    if (x.Date.Year == acvCalendar.mCurrentDate.Year && x.LocationId == mSelectedLocationId) {
                        return x.IsBooked;
                    }
                }
                return false;
            }).ToList();
            filteredClasses.ForEach(x => {
                events.Add(new APPScheduleListItem(x));
            });
            acvCalendar.SetAppointments(events);
        }

        /// <summary>
        /// After moving back a month the markers are rebuilt from already loaded classes, the list
        /// is lowered and the first day of the newly shown month is selected.
        /// </summary>
        void ICalendarChangeActionDelegate.TappedPrevious() {
            SetClassesOnCalendar();
            this.PanListDown();
            acvCalendar.SelectDate(new DateTime(acvCalendar.mCurrentDate.Year, acvCalendar.mCurrentDate.Month, 1));
        }

        /// <summary>
        /// Same steps as TappedPrevious, for the following month.
        /// </summary>
        void ICalendarChangeActionDelegate.TappedNext() {
            SetClassesOnCalendar();
            this.PanListDown();
            acvCalendar.SelectDate(new DateTime(acvCalendar.mCurrentDate.Year, acvCalendar.mCurrentDate.Month, 1));
        }

        /// <summary>
        /// Stores the tapped date first, because DownloadClasses reads mSelectedDate rather than
        /// its argument to choose the range.
        /// </summary>
        void ICalendarChangeActionDelegate.SelectedDate(DateTime pDate) {
            mSelectedDate = pDate;
            ThreadPool.QueueUserWorkItem(async (object state) => {
                await this.DownloadClasses(pDate);
                mActivity.RunOnUiThread(() => {
                    // The list is raised only when the download found classes, leaving the
                    // calendar visible on empty days.
                    if (mAllClasses.Count > 0) {
                        this.PanListUp();
                    }
                });
            });
        }

        /// <summary>
        /// Builds a new adapter each time instead of updating the old one, passing the current
        /// location id along with the classes.
        /// </summary>
        private void RefreshData() {
            mAdapter = new ClassesAdapter(mActivity, mAllClasses, mSelectedLocationId);
            lvClasses.Adapter = mAdapter;
            mAdapter.NotifyDataSetChanged();
        }
    }
}
