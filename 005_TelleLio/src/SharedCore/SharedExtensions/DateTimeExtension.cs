/*
 * Formats a date as its full month name and day with an English ordinal suffix, optionally
 * followed by the 12-hour time.
 */
using System;

namespace SharedCore.SharedExtensions
{
    public static class DateTimeExtension
    {
        public static string ToMonthDaySuffix(this DateTime pDate, bool pAddTime = false)
        {
            // Days 11, 12 and 13 keep "th", while 21 gets "st" and 22 gets "nd".
            string suffix = pDate.Day % 10 == 1 && pDate.Day % 100 != 11 ? "st" : pDate.Day % 10 == 2 && pDate.Day % 100 != 12 ? "nd" : pDate.Day % 10 == 3 && pDate.Day % 100 != 13 ? "rd" : "th";
            string l_date = pDate.ToString("MMMM d") + suffix;
            if (pAddTime)
            {
                l_date = l_date + " " + pDate.ToString("h:mm tt");
            }
            return l_date;
        }
    }
}
