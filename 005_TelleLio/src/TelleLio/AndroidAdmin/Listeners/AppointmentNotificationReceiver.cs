/*
 * Broadcast receiver that turns appointment intents into calls to one of two callbacks. Each
 * constructor stores only its own callback, so an instance fires either the id-only callback or
 * the id, title and body callback, never both. Both run on the given activity's UI thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Fragment = Android.Support.V4.App.Fragment;

namespace TelleLio.AndroidAdmin.Listeners
{
    public class AppointmentNotificationReceiver : BroadcastReceiver
    {
        private Action<long> action;
        private Action<long, string, string> actionWithTitle;
        private Activity thisActivity;

        public AppointmentNotificationReceiver(Action<long> action, Fragment thisFragment, Activity act)
        {
            this.action = action;
            this.thisActivity = act;
        }

        /// <summary>
        /// Overload for listeners that also need the notification text; the id-only callback stays
        /// null.
        /// </summary>
        public AppointmentNotificationReceiver(Action<long, string, string> action, Fragment thisFragment, Activity act)
        {
            this.actionWithTitle = action;
            this.thisActivity = act;
        }


        public override void OnReceive(Context context, Intent intent)
        {
            // A missing "appointmentId" extra yields 0, and missing title or body extras yield
            // null, which are still passed to the callback.
            long apptId = intent.GetLongExtra("appointmentId", 0);
            string title = intent.GetStringExtra("title");
            string body = intent.GetStringExtra("body");

            // Only the callback set by the chosen constructor is non-null, so exactly one of these
            // two blocks runs.
            if (action != null)
            {
                thisActivity.RunOnUiThread(() =>
                {
                    action.Invoke(apptId);
                });
            }

            if (actionWithTitle != null)
            {
                thisActivity.RunOnUiThread(() =>
                {
                    actionWithTitle.Invoke(apptId, title, body);
                });
            }
        }
    }
}
