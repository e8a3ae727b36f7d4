/*
 * String codes for the kinds of admin notification, grouped by prefix: appointment events, class
 * events, chat, in-app consults and payments. Being const, each value is copied into calling
 * assemblies at compile time, so changing one means rebuilding those callers.
 */
namespace TelleLio.Models.Enums
{
    public class AdminNotificationTypes
    {
        public const string AppointmentEmail = "Appt_Email";
        public const string AppointmentSMS = "Appt_SMS";
        public const string AppointmentRequests = "Appt_Requests";
        public const string AppointmentBookings = "Appt_Bookings";
        public const string AppointmentNoShows = "Appt_NoShows";
        public const string AppointmentCompleted = "Appt_Completed";
        public const string AppointmentReschedule = "Appt_Reschedule";
        /// <summary>
        /// Values are matched as exact strings, so "Appt_Edit" must be used as written, without a
        /// trailing s.
        /// </summary>
        public const string AppointmentEdits = "Appt_Edit";
        public const string AppointmentEditRequests = "Appt_EditRequests";
        public const string AppointmentCancel = "Appt_Cancel";
        public const string AppointmentCancelRequests = "Appt_CancelRequests";
        public const string AppointmentReminders = "Appt_Reminders";
        public const string AppointmentFollowupReminders = "Appt_FollowupReminders";
        public const string ClassBookings = "Class_Bookings";
        public const string ClassFull = "Class_Full";
        public const string ChatNewMessage = "Chat_NewMessage";
        public const string InAppConsultRequests = "IAC_Requests";
        public const string PaymentsPurchased = "Payment_Purchased";
    }
}
