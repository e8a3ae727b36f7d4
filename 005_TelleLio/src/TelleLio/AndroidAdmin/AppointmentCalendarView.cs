/*
 * Month-grid calendar control that shows one month at a time and reports navigation and day picks
 * to an optional delegate. init inflates the layout, wires the arrow and grid handlers, and
 * creates the adapter from the current date and appointment list. The arrows move mCurrentDate by
 * one month, rewrite the header, re-feed the adapter and notify the delegate. A grid tap is turned
 * into a day of the shown month using the weekday offset of the 1st. SelectDate then passes it to
 * the adapter and the delegate. SetAppointments and SetAvailableDates replace data and push it to
 * the adapter, which init must have created first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Delegates;
using SharedCore.Domain;


namespace TelleLio.AndroidAdmin
{
    public class AppointmentCalendarView : LinearLayout
    {
        Context mContext;
        View mRootView;
        AppointmentCalendarAdapter mAdapter;
        ImageView ivPrevMonth, ivNextMonth;
        ThemeTextView tvCurrentMonthYear;
        GridView gvCalendar;
        /// <summary>
        /// Only its year and month drive the grid. It starts at DateTime.Now. The header and
        /// adapter are refreshed only by this class's methods, not by writing the field directly.
        /// </summary>
        public DateTime mCurrentDate;
        List<APPScheduleListItem> mAppointments;
        List<DateTime> mAvailableDates;
        /// <summary>
        /// Optional; every callback below is null-checked, so the view works without one.
        /// </summary>
        ICalendarChangeActionDelegate mChangeDelegate;

        #region Constructure
        public AppointmentCalendarView(Context context) : base(context)
        {
            init(context);
        }

        public AppointmentCalendarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init(context);
        }
        #endregion

        #region Public methods

        public void SetChangeDelegate(ICalendarChangeActionDelegate pChangeDelegate)
        {
            mChangeDelegate = pChangeDelegate;
        }

        public DateTime GetCurrentDate()
        {
            return mCurrentDate;
        }

        #endregion

        /// <summary>
        /// Both constructors run this. FindViewById only finds the child views after Inflate
        /// attaches the layout to this view.
        /// </summary>
        private void init(Context context)
        {
            mCurrentDate = DateTime.Now;
            mAppointments = new List<APPScheduleListItem>();
            mContext = context;
            mRootView = Inflate(context, Resource.Layout.layout_appointments_calendar_view, this);
            ivPrevMonth = mRootView.FindViewById<ImageView>(Resource.Id.imgPrevMonth);
            ivNextMonth = mRootView.FindViewById<ImageView>(Resource.Id.imgNextMonth);
            tvCurrentMonthYear = mRootView.FindViewById<ThemeTextView>(Resource.Id.tvMonthYear);
            tvCurrentMonthYear.Type = LabelType.SubtitleText;
            gvCalendar = mRootView.FindViewById<GridView>(Resource.Id.gvCalendar);
            gvCalendar.ItemClick += ClickDate;
            tvCurrentMonthYear.Text = mCurrentDate.ToString("MMMM yyyy");
            ivPrevMonth.Click += IvPrevMonth_Click;
            ivNextMonth.Click += IvNextMonth_Click;

            // The adapter gets the same list instance as mAppointments; SetAppointments later
            // swaps the reference and re-sends it through UpdateData.
            mAdapter = new AppointmentCalendarAdapter(mContext, mCurrentDate, mAppointments);
            gvCalendar.Adapter = mAdapter;
        }


        /// <summary>
        /// Marks the day and notifies, but leaves mCurrentDate and the header unchanged.
        /// </summary>
        public void SelectDate(DateTime pDate)
        {
            mAdapter.SelectDate(pDate);
            mAdapter.NotifyDataSetChanged();
            if (mChangeDelegate != null)
            {
                mChangeDelegate.SelectedDate(pDate);
            }
        }

        void ClickDate(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (mAdapter != null)
            {
                // DayOfWeek counts Sunday as 0. If the 1st is a Wednesday (3), positions 0–2 are
                // leading blanks, position 3 is day 1 and position 10 is day 8.
                int firstDayOfTheMonth = (int)new DateTime(mCurrentDate.Year, mCurrentDate.Month, 1).DayOfWeek;
                // Taps on the leading blank cells are ignored.
                if (e.Position >= firstDayOfTheMonth)
                {
                    int date = e.Position - firstDayOfTheMonth + 1;
                    // The adapter has no cells past the last day (Count = offset + days), so the
                    // day is always in range here.
                    DateTime selectedDate = new DateTime(mCurrentDate.Year, mCurrentDate.Month, date).Date;
                    SelectDate(selectedDate);
                }
            }
        }

        private void IvNextMonth_Click(object sender, System.EventArgs e)
        {
            // AddMonths clamps the day to the target month's length; only year and month matter
            // here.
            mCurrentDate = mCurrentDate.AddMonths(1);
            tvCurrentMonthYear.Text = mCurrentDate.ToString("MMMM yyyy");
            SetupAdapter();
            if (mChangeDelegate != null)
            {
                mChangeDelegate.TappedNext();
            }
        }

        private void IvPrevMonth_Click(object sender, System.EventArgs e)
        {
            mCurrentDate = mCurrentDate.AddMonths(-1);
            tvCurrentMonthYear.Text = mCurrentDate.ToString("MMMM yyyy");
            SetupAdapter();
            if (mChangeDelegate != null)
            {
                mChangeDelegate.TappedPrevious();
            }
        }

        /// <summary>
        /// Re-sends the current month and appointments, then redraws the grid.
        /// </summary>
        void SetupAdapter()
        {
            mAdapter.UpdateData(mCurrentDate, mAppointments);
            mAdapter.NotifyDataSetChanged();
        }

        public void SetAppointments(List<APPScheduleListItem> pAppts)
        {
            mAppointments = pAppts;
            SetupAdapter();
        }

        public void SetAvailableDates(List<DateTime> pDates, bool pSetFirstAvailable = false)
        {
            mAvailableDates = pDates;
            // With an empty list this branch is skipped, but the list is still passed to the
            // adapter below.
            if (pSetFirstAvailable && pDates.Count > 0)
            {
                DateTime firstDate = pDates.First();
                // Jumps to the list's first entry in list order, which is the earliest only if the
                // caller sorted it.
                mCurrentDate = firstDate;
                // The delegate hears SelectedDate before the grid is rebuilt for the new month.
                SelectDate(firstDate);
                tvCurrentMonthYear.Text = mCurrentDate.ToString("MMMM yyyy");
                SetupAdapter();
            }
            // Runs on every call, after any month change above.
            mAdapter.ShowAvailableDates(pDates);
            mAdapter.NotifyDataSetChanged();
        }
    }
}
