/*
 * Receives a broadcast carrying a consult id and passes it to a callback given at construction.
 * The call is posted through the supplied activity so that it runs on the UI thread.
 */
using Android.Content;
using Android.App;

using Android.Support.V4.App;

using System;

namespace TelleLio.AndroidAdmin.Listeners {
    /// <summary>
    /// Listens for notifications about ongoing consultations
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class ConsultNotificationReceiver : BroadcastReceiver {
        
        private Action<long> action;
        private Activity thisActivity;
        private Android.Support.V4.App.Fragment thisFragment;

        public ConsultNotificationReceiver(Action<long> action, Android.Support.V4.App.Fragment thisFragment, Activity act) {
            this.action = action;
            this.thisActivity = act;
        }

        public override void OnReceive(Context context, Intent intent) {
            // Without a consultId extra the value is 0, which the callback receives unchanged.
            long consultId = intent.GetLongExtra("consultId", 0L);

            // The activity passed to the constructor must be non-null, or this line throws when a
            // broadcast arrives.
            this.thisActivity.RunOnUiThread(() => {
                action(consultId);
            });
        }
    }
}
