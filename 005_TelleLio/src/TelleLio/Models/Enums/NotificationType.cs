/*
 * Maps the names the handlers use onto the shared NotificationTypes values, so both sides compare
 * the same long numbers.
 */
using TelleLio.NotificationModels.FormattedNotification.Enums;

namespace TelleLio.Models.Enums
{
    /// <summary>
    /// The push notification types (the "notificationType" value) under the names the apps' handlers use.
    /// </summary>
    public static class NotificationType
    {
        public const long OnWaitingListAndSlotAvail = NotificationTypes.WaitListBookable;
        public const long ApptStatusChangeToClient = NotificationTypes.AppointmentBooked;
        /// <summary>
        /// These two names share one value, so a switch cannot have both as case labels. A handler
        /// cannot tell them apart by the number alone.
        /// </summary>
        public const long PackageNearingExpiryToClient = NotificationTypes.PackageExpiry;
        public const long MemberPackageCreditsCloseToExpiry = NotificationTypes.PackageExpiry;
        public const long ConsultStatusChangeToClient = NotificationTypes.InAppConsult;
        public const long ApptReminderNotPaid = NotificationTypes.AppointmentPaymentMissed;
        public const long MessageReceived = NotificationTypes.NewChat;
        public const long ClassStatusChangedToClient = NotificationTypes.ClassCancelledByAdmin;
        public const long ApptReminder = NotificationTypes.AppointmentReminder;
    }
}
