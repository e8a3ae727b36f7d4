/*
 * String keys naming the app's broadcast messages; each value equals its field name.
 */
namespace TelleLio.AndroidAdmin
{
	public static class BroadcastKeys
	{
		public static string RefreshPage = "RefreshPage";
		public static string NewChat = "NewChat";
		public static string AppointmentBooked = "AppointmentBooked";
		public static string InAppConsultation = "InAppConsultation";
		public static string EventCalendarSyncChange = "EventCalendarSyncChange";
	}
}
