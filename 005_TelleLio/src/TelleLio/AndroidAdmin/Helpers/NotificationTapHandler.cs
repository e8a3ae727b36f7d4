namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// Named by the detail activities' using static; the tap handling itself is
    /// NotificationHelper.TryHandleNotification.
    /// </summary>
    public static class NotificationTapHandler
    {
    }
}
