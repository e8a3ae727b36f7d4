/*
 * Describes a wait-list notification for a class, carrying the class, wait-list, location,
 * employee and schedule ids plus the scheduled time.
 */
using System;
using TelleLio.NotificationModels.FormattedNotification.Enums;

namespace TelleLio.NotificationModels.FormattedNotification.Models
{
    public class WaitListNotificationModel : BaseNotificationModel
    {
        /// <summary>
        /// Fixes the type to WaitListBookable, so deserialized instances get it too unless the
        /// incoming data sets another value.
        /// </summary>
        public WaitListNotificationModel()
        {
            NotificationType = NotificationTypes.WaitListBookable;
        }

        public long ClassId { get; set; }
        public long WaitListId { get; set; }
        public string ClassName { get; set; }
        public long LocationId { get; set; }
        public long EmployeeId { get; set; }
        public long ClassScheduleMasterId { get; set; }
        public DateTime ClassSchedule { get; set; }
    }
}
