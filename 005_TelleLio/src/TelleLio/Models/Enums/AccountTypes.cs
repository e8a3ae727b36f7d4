/*
 * Numeric account-type codes, one for registered users and one for each named external service,
 * held as mutable static long fields.
 */
namespace TelleLio.Models.Enums
{
    public static class AccountTypes
    {
        public static long RegisteredUser = 1;
        public static long Instagram = 2;
        public static long Microsoft = 3;
        public static long LinkedIn = 4;
        public static long Google = 5;
        public static long Facebook = 6;
    }
}
