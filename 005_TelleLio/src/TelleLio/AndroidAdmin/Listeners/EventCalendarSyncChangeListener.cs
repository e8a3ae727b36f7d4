/*
 * Reacts to any broadcast it is registered for by running a parameterless callback on the given
 * activity's UI thread. The intent's contents are never read.
 */
using System;

using Android.App;
using Android.Content;

using Android.Support.V4.App;

namespace TelleLio.AndroidAdmin.Listeners {
    public class EventCalendarSyncChangeListener : BroadcastReceiver {
        private Action action;
        private Activity thisActivity;
        private Android.Support.V4.App.Fragment thisFragment;

        public EventCalendarSyncChangeListener(Action action, Android.Support.V4.App.Fragment thisFragment, Activity act) {
            this.action = action;
            this.thisActivity = act;
        }

        public override void OnReceive(Context context, Intent intent) {
            // Posting through the activity lets the callback update views from the UI thread.
            this.thisActivity.RunOnUiThread(() => {
                action();
            });
        }
    }
}
