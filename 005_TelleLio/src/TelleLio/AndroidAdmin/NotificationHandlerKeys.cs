/*
 * Two string keys, each equal to its field name, for notification data and actions.
 */
namespace TelleLio.AndroidAdmin
{
    public class NotificationHandlerKeys
    {
        public NotificationHandlerKeys()
        {
        }

        public static string notificationData = "notificationData";
        public static string fireNotificationAction = "fireNotificationAction";
    }
}
