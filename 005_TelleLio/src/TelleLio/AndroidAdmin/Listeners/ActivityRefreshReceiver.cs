/*
 * Broadcast receiver that reads the "activityName" string extra from each received intent and
 * passes it to the callback given at construction. The caller's activity must stay alive while the
 * receiver is registered.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Fragment = Android.Support.V4.App.Fragment;

namespace TelleLio.AndroidAdmin.Listeners
{
    public class ActivityRefreshReceiver : BroadcastReceiver
    {
        private Action<string> action;
        private Activity thisActivity;
        private Fragment thisFragment;

        public ActivityRefreshReceiver(Action<string> action, Fragment thisFragment, Activity act)
        {
            this.action = action;
            this.thisActivity = act;
        }
        public override void OnReceive(Context context, Intent intent)
        {
            string activityName = intent.GetStringExtra("activityName");

            // The callback runs on the activity's UI thread, so it may update views even when the
            // broadcast arrives on another thread.
            thisActivity.RunOnUiThread(() =>
            {
                action.Invoke(activityName);
            });
        }
    }
}
