/*
 * Lookback windows for customer activity, each a count of days: 7, 14, 30, 60, 90, and FourMonths
 * as 120.
 */
namespace TelleLio.Models.Enums
{
    public class CustomerActivityFilter
    {
        public CustomerActivityFilter()
        {
        }

        public static long SevenDays = 7;
        public static long FourteenDays = 14;
        public static long ThirtyDays = 30;
        public static long SixtyDays = 60;
        public static long NinetyDays = 90;
        public static long FourMonths = 120;
    }
}
