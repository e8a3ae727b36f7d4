/*
 * Bit-flag handling for UserPermissions, in the same pattern as AppointmentChangeHelper.
 * BuildPermissions ORs a list into one mask, and an empty list gives 0. HasPermission needs every
 * bit of the requested permission to be set; for example, mask 5 holds 1 and 4 but not 2.
 */
using System.Collections.Generic;
using TelleLio.Models.Enums;

namespace TelleLio.Models.Helpers
{
    public class PositionHelper
    {

        public static bool HasPermission(long pPermissions, UserPermissions pPerm)
        {
            long perm = (long)pPerm;

            return (pPermissions & perm) == perm;
        }

        public static UserPermissions BuildPermissions(List<UserPermissions> pPerms)
        {
            long retVal = 0;
            foreach(UserPermissions perm in pPerms)
            {
                retVal |= (long)perm;
            }

            return (UserPermissions)retVal;
        }

        public static UserPermissions FromDB(long pPerms)
        {
            return (UserPermissions)pPerms;
        }

        public static long ToDB(UserPermissions pPerms)
        {
            return (long) pPerms;
        }

    }
}
