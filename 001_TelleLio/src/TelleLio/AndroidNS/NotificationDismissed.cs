/*
 * A broadcast receiver that acts only when the intent carries the fire-action flag. It rebuilds
 * the notification payload, logs it to App Center, and passes it to NotificationHelper only when
 * an activity is current and a user is logged in. Otherwise the payload is dropped.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using System.Collections.Generic;
using SharedCore.Domain;
using System.Linq;

namespace TelleLio.AndroidNS
{
    [BroadcastReceiver]
    public class NotificationDismissed : BroadcastReceiver
    {
        public override async void OnReceive(Context context, Intent intent)
        {
            Android.Util.Log.Debug("NOTIF LOG", "Entered NotificationDismissed.OnReceive");
            if (intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
            {
                var rawSerializedNotificationData = intent.GetStringExtra(NotificationHandlerKeys.notificationData);
                // The extra holds a JSON list of SerializableKVP entries, which is turned into a
                // dictionary here.
                var incomingNotificationData = SerializableKVP.ToDictionary(JsonConvert.DeserializeObject<List<SerializableKVP>>(rawSerializedNotificationData));
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("NotificationDismissed - Deserializing: ", incomingNotificationData);

                Android.Util.Log.Debug("NOTIF LOG", "Checking: BookItApp.CurrentActivity != null && StaticPreferences.IsUserLoggedIn(Application.Context)");
                // With no current activity, or no logged-in user, nothing further happens.
                if (BookItApp.CurrentActivity != null && StaticPreferences.IsUserLoggedIn(Application.Context))
                {
                    Android.Util.Log.Debug("NOTIF LOG", "about to TryHandleNotification");
                    NotificationHelper.TryHandleNotification(BookItApp.CurrentActivity, incomingNotificationData);
                }
            }
        }
    }
}
