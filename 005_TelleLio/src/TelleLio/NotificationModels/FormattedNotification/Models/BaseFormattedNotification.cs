/*
 * Notification payload models, each extending BaseNotificationModel with the fields one kind of
 * notification needs: form answers, consultations, loyalty and package expiry, follow-ups and
 * classes. They are plain property bags with no logic of their own.
 */
using System;

namespace TelleLio.NotificationModels.FormattedNotification.Models
{
    /// <summary>
    /// Carries the form answer's identifiers, AnswerGuid and TrackingId, along with the appointment
    /// and customer it belongs to and a viewer URL.
    /// </summary>
    public class FormNotificationModel : BaseNotificationModel
    {
        public long AppointmentId { get; set; }
        public long CustomerId { get; set; }
        public long TrackingId { get; set; }
        public string AnswerGuid { get; set; }
        public string FormDescription { get; set; }
        public string ViewerUrl { get; set; }
        public bool NotifyForMultiple { get; set; }
    }

    /// <summary>
    /// Status is carried twice, as text in ConsultStatus and as a number in ConsultStatusId;
    /// service, location and employee each come as an id plus a name.
    /// </summary>
    public class ConsultationNotificationModel : BaseNotificationModel
    {
        public long ServiceId { get; set; }
        public string ServiceName { get; set; }
        public long ConsultId { get; set; }
        public string ConsultStatus { get; set; }
        public long ConsultStatusId { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public bool InApp { get; set; }
    }

    public class FormReminderModel
    {

    }

    /// <summary>
    /// An expiry date plus two flags for whether points and tier are reset.
    /// </summary>
    public class LoyaltyExpiryModel : BaseNotificationModel
    {
        public DateTime ExpiryDate { get; set; }
        public bool PointsReset { get; set; }
        public bool TierReset { get; set; }

    }
    /// <summary>
    /// Identifies both the package and the specific purchase; the dates are non-nullable DateTime,
    /// so any left unset default to DateTime.MinValue.
    /// </summary>
    public class PackageExpiryModel : BaseNotificationModel
    {
        public long PackageId { get; set; }
        public long LocationId { get; set; }
        public string PackageName { get; set; }
        public long PackagePurchaseId { get; set; }
        public DateTime PackagePurchaseDate { get; set; }
        public DateTime PackageExpiryDate { get; set; }
    }

    /// <summary>
    /// AppointmentStatus here is a string, not one of the numeric codes of the AppointmentStatus
    /// class.
    /// </summary>
    public class FollowUpNotificationModel : BaseNotificationModel
    {
        public long ServiceId { get; set; }
        public string ServiceName { get; set; }
        public long AppointmentId { get; set; }
        public string AppointmentStatus { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public DateTime AppointmentDate { get; set; }
    }
    /// <summary>
    /// Has the same property set as FollowUpNotificationModel but is a separate type, so neither
    /// can be passed where the other is expected.
    /// </summary>
    public class ClassNotificationModel : BaseNotificationModel
    {
        public long ServiceId { get; set; }
        public string ServiceName { get; set; }
        public long AppointmentId { get; set; }
        public string AppointmentStatus { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public DateTime AppointmentDate { get; set; }
    }
}
