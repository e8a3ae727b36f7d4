/*
 * Numeric codes 1 to 5 for push action button labels, from BookNow to ShopNow.
 */
namespace TelleLio.Models.Enums
{
    public class PushActionButtons
    {
        public static long BookNow = 1;
        public static long CheckItOut = 2;
        public static long LearnMore = 3;
        public static long View = 4;
        public static long ShopNow = 5;
    }
}
