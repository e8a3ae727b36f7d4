/*
 * Ids 1 to 4 for the source of an appointment sub-status: app, widget, SMS or email.
 */
namespace TelleLio.Models.Enums
{
    public class AppointmentSubStatusSource
    {
        public AppointmentSubStatusSource()
        {
        }

        static public long App = 1;
        static public long Widget = 2;
        static public long SMS = 3;
        static public long Email = 4;
    }
}
