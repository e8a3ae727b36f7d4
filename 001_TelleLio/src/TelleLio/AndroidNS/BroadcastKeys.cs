namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Action names of in-app broadcasts; senders and receivers must use the same string.
    /// </summary>
    public static class BroadcastKeys
    {
        public static string NewChat = "NewChat";
        public static string AppointmentBooked = "AppointmentBooked";
        public static string InAppConsultation = "InAppConsultation";
        public static string SilentAppointmentRefresh = "SilentAppointmentRefresh";
    }
}
