/*
 * Broadcast receiver that reads the appointment id, title and body from an intent and passes them
 * to a callback on the given activity's UI thread. The constructor chosen sets either the id-only
 * callback or the one that takes title and body, and OnReceive invokes whichever is set.
 */
using System;
using Android.Content;
using Android.Support.V4.App;
using Android.App;
using Android.OS;

namespace TelleLio.AndroidNS.Listeners
{
	public class AppointmentNotificationReceiver:BroadcastReceiver
	{
		System.Action<long> action;
		System.Action<long,string,string> actionWithTitle;

		Activity thisActivity;

		public AppointmentNotificationReceiver(System.Action<long> action, Android.Support.V4.App.Fragment thisFragment, Activity act)
		{
			this.action = action;
			thisActivity = act;
		}

		public AppointmentNotificationReceiver(System.Action<long,string,string> action, Android.Support.V4.App.Fragment thisFragment, Activity act)
		{
			this.actionWithTitle = action;
			thisActivity = act;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			// A missing appointmentId extra arrives as 0, and missing title or body extras arrive
			// as null.
			long apptId = intent.GetLongExtra("appointmentId", 0);
			string title = intent.GetStringExtra("title");
			string body = intent.GetStringExtra("body");
			if (action != null)
			{
				thisActivity.RunOnUiThread(() =>
				{
					action(apptId);
				});
			}

			if (actionWithTitle != null)
			{
				thisActivity.RunOnUiThread(() =>
				{
					actionWithTitle(apptId,title,body);
				});
			}

		}

	}
}
