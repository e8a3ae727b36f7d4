/*
 * Two broadcast receivers that read ids from an intent and hand them to a callback posted onto the
 * given activity's UI thread. ConsultNotificationReceiver reads consultId, and ChatReceiver reads
 * both appointmentId and consultId.
 */
using System;
using Android.Content;
using Android.Support.V4.App;
using Android.App;
using Android.OS;

namespace TelleLio.AndroidNS.Listeners
{
	public class ConsultNotificationReceiver : BroadcastReceiver
	{
		System.Action<long> action;

		Activity thisActivity;
		Android.Support.V4.App.Fragment thisFragment;

		public ConsultNotificationReceiver(System.Action<long> action, Android.Support.V4.App.Fragment thisFragment, Activity act)
		{
			this.action = action;
			thisActivity = act;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			// If the extra is absent, the callback receives 0 as the consult id.
			long consultId = intent.GetLongExtra("consultId", 0);

			thisActivity.RunOnUiThread(() =>
				{
					action(consultId);
				});
		}
	}
		public class ChatReceiver:BroadcastReceiver
		{
			System.Action<long,long> action;

			Activity thisActivity;
			Android.Support.V4.App.Fragment thisFragment;

			public ChatReceiver(System.Action<long,long> action, Android.Support.V4.App.Fragment thisFragment, Activity act)
			{
				this.action = action;
				thisActivity = act;
			}

			public override void OnReceive(Context context, Intent intent)
			{
				// Each id defaults to 0 when its extra is missing, so one or both arguments can be
				// 0.
				long apptId = intent.GetLongExtra("appointmentId", 0);
				long consultId = intent.GetLongExtra("consultId", 0);

				// The callback runs through RunOnUiThread, so it can update views directly.
				thisActivity.RunOnUiThread(() =>
					{
						action(apptId, consultId);
					});
			}
	}
}
