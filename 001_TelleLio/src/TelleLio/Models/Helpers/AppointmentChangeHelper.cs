/*
 * Treats AppointmentChanges as bit flags packed into a long, for combining, testing and counting
 * them. FromDB and ToDB are plain casts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Enums;

namespace TelleLio.Models.Helpers
{
    public class AppointmentChangeHelper
    {
        /// <summary>
        /// True only when every bit of pAppt is set. With pChanges 6 (110), flag 2 gives 6&amp;2=2,
        /// so true; flag 1 gives 0, so false. A zero flag always passes.
        /// </summary>
        public static bool IsChanged(long pChanges, AppointmentChanges pAppt)
        {
            long appt = (long)pAppt;

            return (pChanges & appt) == appt;
        }

        /// <summary>
        /// Counts the 1 digits in the binary text, so 6 ("110") gives 2.
        /// </summary>
        public static int CountChanges(long pChanges)
        {
            return Convert.ToString(pChanges, 2).ToCharArray().Count(c => c == '1');
        }

        /// <summary>
        /// ORs the list into one value. An empty list gives 0, and duplicates add nothing.
        /// </summary>
        public static AppointmentChanges BuildChanges(List<AppointmentChanges> pAppts)
        {
            long retVal = 0;
            foreach (AppointmentChanges appt in pAppts)
            {
                retVal |= (long)appt;
            }

            return (AppointmentChanges)retVal;
        }

        public static AppointmentChanges FromDB(long pAppts)
        {
            return (AppointmentChanges)pAppts;
        }

        public static long ToDB(AppointmentChanges pAppts)
        {
            return (long)pAppts;
        }

    }
}
