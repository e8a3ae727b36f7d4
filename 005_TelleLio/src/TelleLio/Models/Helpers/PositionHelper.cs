/*
 * UserPermissions values are handled as bit flags in a long: BuildPermissions ORs a list together
 * (an empty list gives 0), HasPermission tests a flag, and FromDB and ToDB only cast.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Helpers
{
    public class PositionHelper
    {
        public static bool HasPermission(long pPermissions, Models.Enums.UserPermissions pPerm)
        {
            // Every bit of the flag must be set; permissions 6 with flag 2 gives true, while with
            // flag 9 it gives false.
            long flag = (long)pPerm;
            return (pPermissions & flag) == flag;
        }
        public static Models.Enums.UserPermissions BuildPermissions(List<Models.Enums.UserPermissions> pPerms)
        {
            long result = 0;
            foreach (var item in pPerms)
            {
                result = result | (long)item;
            }
            return (Models.Enums.UserPermissions)result;
        }
        public static Models.Enums.UserPermissions FromDB(long pPerms)
        {
            return (Models.Enums.UserPermissions)pPerms;
        }
        public static long ToDB(Models.Enums.UserPermissions pPerms)
        {
            return (long)pPerms;
        }
    }
}
