/*
 * String keys for admin notification categories, grouped by prefix: appointment events, class
 * events, in-app consult requests, purchased payments and new chat messages. The fields are static
 * but neither readonly nor const, so any code can reassign them at run time and every later
 * comparison would see the new text.
 */
namespace TelleLio.Models.Enums
{
    public class AdminNotificationTypes
    {
        public static string AppointmentRequests = "Appt_Requests";
        public static string AppointmentBookings = "Appt_Bookings";
        public static string AppointmentNoShows = "Appt_NoShows";
        public static string AppointmentCompleted = "Appt_Completed";
        public static string AppointmentReschedule = "Appt_Reschedule";
        public static string AppointmentCancel = "Appt_Cancel";
        public static string ClassBookings = "Class_Bookings";
        public static string ClassFull = "Class_Full";
        public static string InAppConsultRequests = "IAC_Requests";
        public static string PaymentsPurchased = "Payment_Purchased";
        public static string ChatNewMessage = "Chat_NewMessage";
        public static string AppointmentEmail = "Appt_Email";
        public static string AppointmentSMS = "Appt_SMS";
    }
}
