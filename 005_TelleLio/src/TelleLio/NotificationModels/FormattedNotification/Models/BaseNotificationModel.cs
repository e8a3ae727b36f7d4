/*
 * Holds the fields every formatted notification shares; NotificationType takes a code from
 * NotificationTypes.
 */
using System.Linq.Expressions;

namespace TelleLio.NotificationModels.FormattedNotification.Models
{
    public class BaseNotificationModel
    {
        public long CompanyId { get; set; }
        public long NotificationType { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
