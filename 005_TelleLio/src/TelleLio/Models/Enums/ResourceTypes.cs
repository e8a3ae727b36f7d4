/*
 * Numeric resource codes: photo 1, video 2, blog 3, the same numbers PostTypes uses for these
 * three.
 */
namespace TelleLio.Models.Enums
{
    public class ResourceTypes
    {
        public static long Photo = 1;
        public static long Video = 2;
        public static long Blog = 3;
    }
}
