/*
 * Numeric source codes for app, widget, SMS and email, numbered 1 to 4.
 */
namespace TelleLio.Models.Enums
{
    public class AppointmentSubStatusSource
    {
        public static long App = 1;
        public static long Widget = 2;
        public static long SMS = 3;
        public static long Email = 4;
    }
}
