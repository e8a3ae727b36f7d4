/*
 * Lists the numeric codes, 1 to 17, that identify each kind of formatted notification.
 */
namespace TelleLio.NotificationModels.FormattedNotification.Enums
{
    /// <summary>
    /// These are plain long constants rather than an enum, so they compare directly with
    /// BaseNotificationModel.NotificationType; each code is distinct, and a new kind needs the next
    /// unused value.
    /// </summary>
    public class NotificationTypes
    {
        public const long WaitListBookable = 1;
        public const long AppointmentBooked = 2;
        public const long FollowUpReminder = 3;
        public const long RecurringReminder = 4;
        public const long ClassReminder = 5;
        public const long PackageExpiry = 6;
        public const long InAppConsult = 7;
        public const long Loyalty = 8;
        public const long Payment = 9;
        public const long AppointmentComplete = 10;
        public const long AppointmentPaymentMissed = 11;
        public const long NewChat = 12;
        public const long ClassCancelledByAdmin = 13;
        public const long AppointmentReminder = 14;
        public const long ClientArrival = 15;
        public const long FormReminder = 16;
        public const long FormComplete = 17;
    }

}
