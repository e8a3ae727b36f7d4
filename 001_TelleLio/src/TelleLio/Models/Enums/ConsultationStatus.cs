/*
 * Consultation status ids start at zero, so Requested equals the default value of an unset long.
 */
namespace TelleLio.Models.Enums
{
    public class ConsultationStatus
    {
        public ConsultationStatus()
        {
        }

        public static long Requested = 0;
        public static long Approved = 1;
        public static long Rejected = 2;
        public static long Pending = 3;
        public static long Edited = 4;
        public static long Completed = 5;
    }
}
