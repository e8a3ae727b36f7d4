/*
 * Numeric role codes: customer user 1, global admin 2, company user 3.
 */
namespace TelleLio.Models.Enums
{
    public static class Roles
    {
        public static long CustomerUser = 1;
        public static long GlobalAdmin = 2;
        public static long CompanyUser = 3;
    }
}
