/*
 * Converts DateTime values into a named time zone and maps short zone codes such as EST or AEST to
 * full zone IDs. There are two mappings that cover the same twelve codes: GetIANATimeZone returns
 * IANA region names, while the private TZLookup returns the IDs that ToSpecificTimeZone passes to
 * FindSystemTimeZoneById. In both mappings an unknown code is returned unchanged, so a caller can
 * pass a full ID instead. GetMonthDifference counts calendar months between two dates.
 */
using System;
using System.Linq;

namespace SharedCore
{
    /// <summary>
    /// Use to get/set date and time, convert into supported time zone
    /// from DataTime object
    /// </summary>
    public static class DateTimeHelpers
    {
        /// <summary>
        /// Converts a DateTime source into another timezone
        /// </summary>
        /// <param name="source">Souce DateTime</param>
        /// <param name="timeZone">Target TimeZone</param>
        public static DateTime ToSpecificTimeZone(this DateTime source, TimeZoneInfo timeZone)
        {
            // The offset is taken for the source instant and added to its UTC form, and adding a
            // TimeSpan keeps the Utc Kind. For example, a winter source of 17:00 UTC with Eastern
            // time gives an offset of minus 5 hours, so the result is 12:00.
            var offset = timeZone.GetUtcOffset(source);
            return source.ToUniversalTime() + offset;
        }

        public static DateTime ToSpecificTimeZone(this DateTime source, string timeZone)
        {
            // A null code throws NullReferenceException at the first Equals call. A code that
            // neither table lists, and that is not an existing system ID, makes
            // FindSystemTimeZoneById throw TimeZoneNotFoundException.
            var abreviatedTimeZone = TZLookup(timeZone);
            var zone = TimeZoneInfo.FindSystemTimeZoneById(abreviatedTimeZone);
            var offset = zone.GetUtcOffset(source);
            return source.ToUniversalTime() + offset;
        }

        /// <summary>
        /// Matching ignores case, so "est" and "EST" both return America/Toronto. MT maps to a
        /// different region from MST, and any code not listed is returned as it stands.
        /// </summary>
        public static string GetIANATimeZone(string pAbberviatedTimeZone)
        {
            if (pAbberviatedTimeZone.Equals("EST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Toronto";
            }
            else if (pAbberviatedTimeZone.Equals("PST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Vancouver";
            }
            else if (pAbberviatedTimeZone.Equals("MST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Denver";
            }
            else if (pAbberviatedTimeZone.Equals("MT", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Phoenix";
            }
            else if (pAbberviatedTimeZone.Equals("CST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Chicago";
            }
            else if (pAbberviatedTimeZone.Equals("AST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/Anguilla";
            }
            else if (pAbberviatedTimeZone.Equals("HST", StringComparison.OrdinalIgnoreCase))
            {
                return "Pacific/Honolulu";
            }
            else if (pAbberviatedTimeZone.Equals("NST", StringComparison.OrdinalIgnoreCase))
            {
                return "America/St_Johns";
            }
            else if (pAbberviatedTimeZone.Equals("AKST", StringComparison.OrdinalIgnoreCase))
            {
                return "US/Alaska";
            }
            //Australia
            else if (pAbberviatedTimeZone.Equals("AWST", StringComparison.OrdinalIgnoreCase))
            {
                return "Australia/Perth";
			}
			else if (pAbberviatedTimeZone.Equals("ACST", StringComparison.OrdinalIgnoreCase))
			{
				return "Australia/Darwin";
			}
			else if (pAbberviatedTimeZone.Equals("AEST", StringComparison.OrdinalIgnoreCase))
			{
				return "Australia/Brisbane";
			}
			else
            {
                return pAbberviatedTimeZone;
            }
        }

        /// <summary>
        /// Get time zone with code
        /// </summary>
        private static string TZLookup(string shortCode)
        {
            if (shortCode.Equals("EST", StringComparison.OrdinalIgnoreCase))
            {
                return "Eastern Standard Time";
            }
            else if (shortCode.Equals("PST", StringComparison.OrdinalIgnoreCase))
            {
                return "Pacific Standard Time";
            }
            else if (shortCode.Equals("MST", StringComparison.OrdinalIgnoreCase))
            {
                return "Mountain Standard Time";
            }
            else if (shortCode.Equals("MT", StringComparison.OrdinalIgnoreCase))
            {
                return "US Mountain Standard Time";
            }
            else if (shortCode.Equals("CST", StringComparison.OrdinalIgnoreCase))
            {
                return "Central Standard Time";
            }
            else if (shortCode.Equals("AST", StringComparison.OrdinalIgnoreCase))
            {
                return "Atlantic Standard Time";
            }
            else if (shortCode.Equals("HST", StringComparison.OrdinalIgnoreCase))
            {
                return "Hawaiian Standard Time";
            }
            else if (shortCode.Equals("NST", StringComparison.OrdinalIgnoreCase))
            {
                return "Newfoundland Standard Time";
            }
            else if (shortCode.Equals("AKST", StringComparison.OrdinalIgnoreCase))
            {
                return "Alaska Standard Time";
			}
            //Australia
            else if (shortCode.Equals("AWST", StringComparison.OrdinalIgnoreCase))
            {
                return "W. Australia Standard Time";
            }
            else if (shortCode.Equals("ACST", StringComparison.OrdinalIgnoreCase))
            {
                return "AUS Central Standard Time";
            }
            else if (shortCode.Equals("AEST", StringComparison.OrdinalIgnoreCase))
            {
                return "E. Australia Standard Time";
            }
            else
            {
                return shortCode;
            }
        }

        /// <summary>
        /// Only the year and month fields are used, and the sign is dropped, so the order of the
        /// arguments does not matter. For example, a start one year after the end, in March against
        /// November, gives 12*1+3-11 = 4. The day is ignored, so the 31st of one month and the 1st
        /// of the next count as 1.
        /// </summary>
        public static int GetMonthDifference(DateTime startDate, DateTime endDate)
        {
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart);
        }
	}
}
