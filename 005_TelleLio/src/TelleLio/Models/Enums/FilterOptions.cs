/*
 * Numeric filter kinds: Text is 1 and PeriodDays is 2.
 */
namespace TelleLio.Models.Enums
{
    public class FilterOptions
    {
        public static long Text = 1;
        public static long PeriodDays = 2;
    }
}
