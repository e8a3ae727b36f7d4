/*
 * Numeric consultation status codes 1 to 5: approved, rejected, pending, edited and completed.
 */
namespace TelleLio.Models.Enums
{
    public class ConsultationStatus
    {
        public static long Approved = 1;
        public static long Rejected = 2;
        public static long Pending = 3;
        public static long Edited = 4;
        public static long Completed = 5;
    }
}
