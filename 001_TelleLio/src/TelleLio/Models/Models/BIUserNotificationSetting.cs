/*
 * Per-notification-type switches for immediate sending and for inclusion in a summary.
 */
namespace TelleLio.Models.Models
{
	public class BIUserNotificationSetting
	{
		public BIUserNotificationSetting()
		{
		}

		public string NotificationType { get; set; }
		public bool SendAdHoc { get; set; }
		public bool SendSummary { get; set; }
	}


}
