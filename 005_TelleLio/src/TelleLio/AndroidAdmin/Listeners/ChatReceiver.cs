/*
 * Receives a broadcast carrying an appointment id and a consult id and hands both to a callback
 * given at construction. The call is posted through the supplied activity so that it runs on the
 * UI thread, where the callback may touch views.
 */
using Android.Content; 
using Android.App;

using Android.Support.V4.App;

using System;

namespace TelleLio.AndroidAdmin.Listeners {

    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class ChatReceiver : BroadcastReceiver {

        private Action<long, long> action;
        private Activity thisActivity;
        private Android.Support.V4.App.Fragment thisFragment;

        public ChatReceiver(Action<long, long> action, Android.Support.V4.App.Fragment thisFragment, Activity act) {
            this.action = action;
            this.thisActivity = act;
        }

        public override void OnReceive(Context context, Intent intent) {
            // If an extra is missing, its id reads as 0, and the callback gets that 0 unchanged.
            long apptId = intent.GetLongExtra("appointmentId", 0L);
            long consultId = intent.GetLongExtra("consultId", 0L);

            thisActivity.RunOnUiThread(() => {
                action(apptId, consultId);
            });
        }
    }
}
