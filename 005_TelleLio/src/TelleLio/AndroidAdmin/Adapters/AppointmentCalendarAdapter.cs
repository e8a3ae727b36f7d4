/*
 * Supplies the cells of a one-month calendar grid: leading blank cells pad the first week,
 * followed by one cell per day of the month. The constructor and UpdateData store the month's
 * length and the weekday of day 1, and Count adds the two together. GetView maps each position to
 * a date and styles the cell from state set by ShowAvailableDates and SelectDate, plus a coloured
 * dot for appointments. None of these setters call NotifyDataSetChanged, so the caller must
 * refresh the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using SharedCore.Domain;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class AppointmentCalendarAdapter : ArrayAdapter
    {
        Context mContext;

        LayoutInflater mInflater;

        DateTime mCurrentDate;

        List<APPScheduleListItem> mAppointments;

        List<DateTime> mAvailableDates;

        bool mDisplayAvailableDates;

        int mNumberOfDays;

        /// <summary>
        /// Number of blank leading cells, taken from DayOfWeek where Sunday is 0; a month whose 1st
        /// is a Wednesday gets 3.
        /// </summary>
        int mFirstDayOfWeek;

        /// <summary>
        /// Null means no day is highlighted.
        /// </summary>
        DateTime? mSelectedDate;

        public AppointmentCalendarAdapter(Context pContext, DateTime pCurrentDate, List<APPScheduleListItem> pAppointments) : base(pContext, Resource.Layout.item_calendar_day)
        {
            mContext = pContext;
            mCurrentDate = pCurrentDate;
            mAppointments = pAppointments;

            mInflater = LayoutInflater.FromContext(pContext);

            mNumberOfDays = DateTime.DaysInMonth(mCurrentDate.Year, mCurrentDate.Month);
            mFirstDayOfWeek = (int)new DateTime(mCurrentDate.Year, mCurrentDate.Month, 1).DayOfWeek;
        }

        /// <summary>
        /// Switches to a new month and appointment list and recomputes the grid size; the selection
        /// and available-dates state are kept.
        /// </summary>
        public void UpdateData(DateTime pCurrentDate, List<APPScheduleListItem> pAppointments)
        {
            mCurrentDate = pCurrentDate;
            mAppointments = pAppointments;

            mNumberOfDays = DateTime.DaysInMonth(mCurrentDate.Year, mCurrentDate.Month);
            mFirstDayOfWeek = (int)new DateTime(mCurrentDate.Year, mCurrentDate.Month, 1).DayOfWeek;
        }

        public void ShowAvailableDates(List<DateTime> pAvailableDates)
        {
            mAvailableDates = pAvailableDates;
            mDisplayAvailableDates = true;
        }

        public void SelectDate(DateTime pDate)
        {
            mSelectedDate = pDate;
        }

        /// <summary>
        /// A 30-day month starting on a Wednesday gives 30 + 3 = 33 cells; no trailing cells are
        /// added after the last day.
        /// </summary>
        public override int Count => mNumberOfDays + mFirstDayOfWeek;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            int tMonth = mCurrentDate.Month;
            int tYear = mCurrentDate.Year;

            // Derived from the same date as mFirstDayOfWeek, so it matches the offset Count used.
            int tFirstDayOfWeek = (int)new DateTime(tYear, tMonth, 1).DayOfWeek;

            View rtView = convertView;
            if (rtView == null)
            {
                rtView = mInflater.Inflate(Resource.Layout.item_calendar_day, parent, false);
            }

            LinearLayout tContainer = rtView.FindViewById<LinearLayout>(Resource.Id.llContainer);
            TextView tTvDay = rtView.FindViewById<TextView>(Resource.Id.tvDayContent);

            ImageView tIvIndicator = rtView.FindViewById<ImageView>(Resource.Id.ivIndicator);

            // Colour, font and enabled state are reset because a recycled view may still carry a
            // previous cell's styling.
            tTvDay.SetTextColor(Android.Graphics.Color.Black);

            tTvDay.SetTypeface(BookItApp.Theme.TextFont, TypefaceStyle.Normal);

            rtView.Enabled = true;

            // Padding cells are Invisible rather than Gone, so they keep their slot in the grid,
            // and they are disabled so they can't be picked.
            if (position < tFirstDayOfWeek)
            {
                tContainer.Visibility = ViewStates.Invisible;
                rtView.Enabled = false;
            }
            else
            {
                tContainer.Visibility = ViewStates.Visible;

                // Position 5 with an offset of 3 gives day 3.
                int tDayOfMonth = position - tFirstDayOfWeek + 1;
                tTvDay.Text = tDayOfMonth.ToString();

                // Hidden by default and shown below only for an active or completed appointment.
                tIvIndicator.Visibility = ViewStates.Invisible;

                DateTime tDateTime = new DateTime(tYear, tMonth, tDayOfMonth).Date;

                // When a list of available dates is shown, days in that list keep black text and
                // all other days get the pending colour.
                if (mDisplayAvailableDates && mAvailableDates != null)
                {
                    bool tHasAppointment = mAvailableDates.Any(x => x.Date.Date == tDateTime.Date);

                    if (tHasAppointment)
                        tTvDay.SetTextColor(Color.Black);
                    else
                        tTvDay.SetTextColor(BookItApp.Theme.BGPending);
                }

                // Reset to white before the selection check so that a recycled cell loses any old
                // highlight.
                tContainer.SetBackgroundColor(Color.White);

                if (mSelectedDate.HasValue)
                {
                    if (mSelectedDate.Value.Date == tDateTime.Date)
                    {
                        tContainer.SetBackgroundColor(ThemeHelper.GetColorWithAlpha(BookItApp.Theme.PrimaryColor, 0.3f));
                    }
                }

                // Only the first appointment on the day decides the dot; tDateTime is already at
                // midnight, so only the appointment's date part is compared.
                var tAppointment = mAppointments.Where(x => x.AppointmentDate.Date == tDateTime).FirstOrDefault();
                if (tAppointment != null)
                {
                    // Active takes precedence over completed; an appointment that is neither
                    // leaves the dot hidden.
                    if (tAppointment.IsActive)
                    {
                        tIvIndicator.Visibility = ViewStates.Visible;
                        var tDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_bubble);
                        tDrawable.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.PrimaryColor, PorterDuff.Mode.SrcIn));
                        tIvIndicator.SetImageDrawable(tDrawable);
                    }
                    else if (tAppointment.IsCompleted)
                    {
                        tIvIndicator.Visibility = ViewStates.Visible;
                        var tDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_bubble);
                        tDrawable.SetColorFilter(new PorterDuffColorFilter(new Color(ContextCompat.GetColor(mContext, Resource.Color.green_4AB667)), PorterDuff.Mode.SrcIn));
                        tIvIndicator.SetImageDrawable(tDrawable);
                    }
                }
            }
            return rtView;
        }
    }
}
