/*
 * Receives a broadcast and, when the intent is flagged to fire the notification action, turns its
 * JSON list of SerializableKVP entries back into a dictionary and passes it to
 * NotificationHelper.TryHandleNotification. The data is used only while an activity is current and
 * a user is logged in; otherwise it is dropped.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SharedCore.Domain;

namespace TelleLio.AndroidAdmin.Helpers
{
    [BroadcastReceiver]
    public class NotificationDismissed : BroadcastReceiver
    {
        public override async void OnReceive(Context context, Intent intent)
        {
            if (intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
            {
                var notificationData = intent.GetStringExtra(NotificationHandlerKeys.notificationData);

                List<SerializableKVP> dict = JsonConvert.DeserializeObject<List<SerializableKVP>>(notificationData);
                var data = SerializableKVP.ToDictionary(dict);

                if (TelleLioApp.CurrentActivity != null && StaticPreferences.IsUserLoggedIn(Android.App.Application.Context))
                {
                    NotificationHelper.TryHandleNotification(TelleLioApp.CurrentActivity, data);
                }
            }
        }
    }
}
