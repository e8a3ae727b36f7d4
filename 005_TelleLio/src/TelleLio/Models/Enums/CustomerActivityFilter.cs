/*
 * Activity filter periods whose values equal their length in days; for example, FourMonths is 120.
 */
namespace TelleLio.Models.Enums
{
    public class CustomerActivityFilter
    {
        public static long SevenDays = 7;
        public static long FourteenDays = 14;
        public static long ThirtyDays = 30;
        public static long SixtyDays = 60;
        public static long NinetyDays = 90;
        public static long FourMonths = 120;
    }
}
