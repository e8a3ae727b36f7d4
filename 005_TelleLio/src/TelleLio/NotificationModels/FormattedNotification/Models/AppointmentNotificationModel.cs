/*
 * Carries the appointment details of a notification on top of the common company, type, subject
 * and body fields, naming the service, location, employee and client by both id and display name.
 */
using System;
using System.Linq.Expressions;

namespace TelleLio.NotificationModels.FormattedNotification.Models
{
    /// <summary>
    /// Unlike WaitListNotificationModel, this type does not set NotificationType itself, so it
    /// stays 0 unless whoever creates it assigns a value.
    /// </summary>
    public class AppointmentNotificationModel : BaseNotificationModel
    {
        public long ServiceId { get; set; }
        public string ServiceName { get; set; }
        public long AppointmentId { get; set; }
        public string AppointmentStatus { get; set; }
        public long AppointmentStatusId { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public long ClientId { get; set; }
        public string ClientFirstName { get; set; }
        public string ClientLastName { get; set; }
        public DateTime AppointmentDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string CardId { get; set; }
        public decimal TotalBeforeTax { get; set; }
        public bool CanCancel { get; set; }
    }
}
