/*
 * Holds two shared string keys, each set to its own field name.
 */
namespace TelleLio.AndroidNS
{
    public class NotificationHandlerKeys
    {
        public static string notificationData = "notificationData";
        public static string fireNotificationAction = "fireNotificationAction";
    }
}
