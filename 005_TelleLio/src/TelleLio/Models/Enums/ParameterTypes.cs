/*
 * Numeric parameter codes 1 to 8, made up of show toggles for app sections and, at 7, the theme.
 */
namespace TelleLio.Models.Enums
{
    public class ParameterTypes
    {
        public static long ShowPhotos = 1;
        public static long ShowVideos = 2;
        public static long ShowLoyalty = 3;
        public static long ShowShop = 4;
        public static long ShowBlog = 5;
        public static long ShowPromo = 6;
        public static long Theme = 7;
        public static long ShowClasses = 8;
    }
}
