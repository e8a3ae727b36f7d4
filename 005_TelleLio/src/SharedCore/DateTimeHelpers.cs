/*
 * Converts DateTime values into a target zone, maps short zone codes such as "EST" to IANA or
 * Windows ids, and counts calendar months between dates. Both conversions shift the UTC form of
 * the value by the zone's offset. The string overload resolves its code through TZLookup.
 * GetIANATimeZone and TZLookup cover the same twelve codes, match without regard to case, and
 * return an unmatched input unchanged, so an id that is already full passes through.
 */
using System;
using SharedCore.Domain;

namespace SharedCore
{
    public static class DateTimeHelpers
    {
        /// <summary>
        /// ToUniversalTime first treats Local and Unspecified values as device-local. For example,
        /// 12:00 UTC with a zone offset of -5 hours gives 07:00. The result keeps Kind Utc even
        /// though it holds the zone's wall-clock time, so do not convert it again.
        /// </summary>
        public static DateTime ToSpecificTimeZone(this DateTime source, TimeZoneInfo timeZone)
        {
            TimeSpan offset = timeZone.GetUtcOffset(source);
            DateTime result = source.ToUniversalTime() + offset;
            return result;
        }
        public static DateTime ToSpecificTimeZone(this DateTime source, string timeZone)
        {
            // An unmatched code reaches FindSystemTimeZoneById unchanged. That call throws
            // TimeZoneNotFoundException when the id is unknown to the runtime.
            var targetTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TZLookup(timeZone));
            var offset = targetTimeZone.GetUtcOffset(source);
            var result = source.ToUniversalTime() + offset;
            return result;
        }

        /// <summary>
        /// For example, "pst" gives America/Vancouver and "UTC" comes back as "UTC". A null
        /// argument throws, because Equals is called on it.
        /// </summary>
        public static string GetIANATimeZone(string pAbberviatedTimeZone)
        {
            if (pAbberviatedTimeZone.Equals("EST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Toronto";
            }
            if (pAbberviatedTimeZone.Equals("PST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Vancouver";
            }
            if (pAbberviatedTimeZone.Equals("MST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Denver";
            }
            // MST and MT are separate codes mapping to different zones, so keep both entries.
            if (pAbberviatedTimeZone.Equals("MT", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Phoenix";
            }
            if (pAbberviatedTimeZone.Equals("CST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Chicago";
            }
            if (pAbberviatedTimeZone.Equals("AST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Anguilla";
            }
            if (pAbberviatedTimeZone.Equals("HST", StringComparison.OrdinalIgnoreCase))
            {
                return "Pacific/Honolulu";
            }
            if (pAbberviatedTimeZone.Equals("NST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/St_Johns";
            }
            if (pAbberviatedTimeZone.Equals("AKST", StringComparison.OrdinalIgnoreCase))
            {
                return "US/Alaska";
            }
            if (pAbberviatedTimeZone.Equals("AWST", StringComparison.OrdinalIgnoreCase))
            {
                return "Australia/Perth";
            }
            if (pAbberviatedTimeZone.Equals("ACST", StringComparison.OrdinalIgnoreCase))
            {
                return "Australia/Darwin";
            }
            if (pAbberviatedTimeZone.Equals("AEST", StringComparison.OrdinalIgnoreCase))
            {
                return "Australia/Brisbane";
            }

            return pAbberviatedTimeZone;
        }

        /// <summary>
        /// Maps to Windows-style ids.
        /// </summary>
        static string TZLookup(string shortCode)
        {
            // Keep these entries in step with GetIANATimeZone, so a code accepted by one method is
            // accepted by the other.
            if (shortCode.Equals("EST", StringComparison.OrdinalIgnoreCase))
            {
                return "Eastern Standard Time";
            }
            if (shortCode.Equals("PST", StringComparison.OrdinalIgnoreCase))
            {
                return "Pacific Standard Time";
            }
            if (shortCode.Equals("MST", StringComparison.OrdinalIgnoreCase))
            {
                return "Mountain Standard Time";
            }
            if (shortCode.Equals("MT", StringComparison.OrdinalIgnoreCase))
            {
                return "US Mountain Standard Time";
            }
            if (shortCode.Equals("CST", StringComparison.OrdinalIgnoreCase))
            {
                return "Central Standard Time";
            }
            if (shortCode.Equals("AST", StringComparison.OrdinalIgnoreCase))
            {
                return "Atlantic Standard Time";
            }
            if (shortCode.Equals("HST", StringComparison.OrdinalIgnoreCase))
            {
                return "Hawaiian Standard Time";
            }
            if (shortCode.Equals("NST", StringComparison.OrdinalIgnoreCase))
            {
                return "Newfoundland Standard Time";
            }
            if (shortCode.Equals("AKST", StringComparison.OrdinalIgnoreCase))
            {
                return "Alaska Standard Time";
            }
            //Australia
            if (shortCode.Equals("AWST", StringComparison.OrdinalIgnoreCase))
            {
                return "W. Australia Standard Time";
            }
            if (shortCode.Equals("ACST", StringComparison.OrdinalIgnoreCase))
            {
                return "AUS Central Standard Time";
            }
            if (shortCode.Equals("AEST", StringComparison.OrdinalIgnoreCase))
            {
                return "E. Australia Standard Time";
            }

            // Passing the input through lets a caller supply a full Windows id directly.
            return shortCode;
        }


        /// <summary>
        /// Counts month boundaries only and ignores days, so the last day of one month and the
        /// first day of the next give 1. Argument order does not matter. For example, year 2 month
        /// 3 against year 1 month 1 gives 12*1 + 3 - 1 = 14.
        /// </summary>
        public static int GetMonthDifference(DateTime startDate, DateTime endDate)
        {
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart);
        }
    }
}
