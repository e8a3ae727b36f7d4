using System;
using System.Globalization;

namespace SharedCore.Helpers
{
    /// <summary>
    /// Texts of amounts, dates and lengths as the screens show them. Amounts use the company's currency
    /// symbol, set when the company is loaded.
    /// </summary>
    public static class StringFormatHelper
    {
        public static string mCompanyCurrencySymbol = "$";

        public static string GetCurrency(this decimal pAmount)
        {
            var format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            format.CurrencySymbol = mCompanyCurrencySymbol ?? "";
            return pAmount.ToString("C", format);
        }

        /// <summary>
        /// The Microsoft JSON date ("/Date(ms)/") the booking service reads.
        /// </summary>
        public static string GetJsonFormatString(DateTime pDate)
        {
            var ms = (long)(DateTime.SpecifyKind(pDate, DateTimeKind.Utc) - DateTime.UnixEpoch).TotalMilliseconds;
            return "/Date(" + ms + ")/";
        }

        /// <summary>
        /// E.g. "Tuesday, March 5, 2024 · 9:00 AM - 10:30 AM".
        /// </summary>
        public static string GetFullDateAndTimeLine(DateTime pDate, TimeSpan pFrom, TimeSpan pTo)
        {
            return pDate.ToString("D") + " · " + DateTime.Today.Add(pFrom).ToString("t") + " - " + DateTime.Today.Add(pTo).ToString("t");
        }

        /// <summary>
        /// E.g. 90 → "1h 30min", 45 → "45min".
        /// </summary>
        public static string GetTimeLength(this long pMinutes)
        {
            var hours = pMinutes / 60;
            var minutes = pMinutes % 60;
            if (hours == 0)
            {
                return minutes + "min";
            }
            return minutes == 0 ? hours + "h" : hours + "h " + minutes + "min";
        }

        public static string GetActivityDateFormat(DateTime pDate)
        {
            return pDate.ToString("MMM d, yyyy h:mm tt");
        }

        /// <summary>
        /// E.g. 13:05 → "1:05 PM".
        /// </summary>
        public static string Get12HrTime(this TimeSpan pTime)
        {
            return DateTime.Today.Add(pTime).ToString("h:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// E.g. "Tuesday, March 5".
        /// </summary>
        public static string GetFullDate(this DateTime pDate)
        {
            return pDate.ToString("dddd, MMMM d, yyyy");
        }

        public static string GetWeekdayMonthDayLong(this DateTime pDate)
        {
            return pDate.ToString("dddd, MMMM d");
        }

        public static DateTime ToDateTime(this string pValue)
        {
            return DateTime.Parse(pValue, CultureInfo.InvariantCulture);
        }
    }
}
