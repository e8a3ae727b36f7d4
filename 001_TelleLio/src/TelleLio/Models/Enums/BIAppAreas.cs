/*
 * Ids 1 to 9 for app areas, from packages through promos. Because these are non-const statics,
 * they can't serve as switch case labels.
 */
namespace TelleLio.Models.Enums
{
    public class BIAppAreas
    {
        public BIAppAreas()
        {
        }

        static public long Packages = 1;
        static public long Services = 2;
        static public long Classes = 3;
        static public long Staff = 4;
        static public long Clients = 5;
        static public long Photos = 6;
        static public long Videos = 7;
        static public long Blogs = 8;
        static public long Promos = 9;
    }
}
