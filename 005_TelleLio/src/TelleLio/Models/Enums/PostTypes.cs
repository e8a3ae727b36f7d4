/*
 * Numeric post type codes; Push (5) is declared before Promo (4), out of numeric order.
 */
namespace TelleLio.Models.Enums
{
    public class PostTypes
    {
        public static long Photo = 1;
        public static long Video = 2;
        public static long Blog = 3;
        public static long Push = 5;
        public static long Promo = 4;
    }
}
