/*
 * Numeric push landing page codes 1 to 5, from Photos to Blogs.
 */
namespace TelleLio.Models.Enums
{
    public class PushLandingPages
    {
        public static long Photos = 1;
        public static long BookAppointment = 2;
        public static long Videos = 3;
        public static long Promos = 4;
        public static long Blogs = 5;
    }
}
