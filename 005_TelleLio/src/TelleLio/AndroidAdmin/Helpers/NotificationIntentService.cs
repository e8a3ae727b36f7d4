/*
 * Handles the tap on a notification from NotificationHelper.GenerateNotification, whose
 * PendingIntent targets this service, and runs on the IntentService worker thread. It decodes the
 * JSON list of SerializableKVP entries into a dictionary. With a current activity and a logged-in
 * user it calls TryHandleNotification. With no current activity it relaunches the app at
 * SplashActivity, carrying the same flag and raw payload, and an activity without a logged-in user
 * gets nothing.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SharedCore.Domain;
using Xamarin.Auth;

namespace TelleLio.AndroidAdmin.Helpers
{
    [Service]
    public class NotificationIntentService : IntentService
    {
        public override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnHandleIntent(Intent intent)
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
                else if (TelleLioApp.CurrentActivity == null)
                {
                    Intent goSplashPage = new Intent(this, typeof(SplashActivity));
                    goSplashPage.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                    goSplashPage.PutExtra(NotificationHandlerKeys.notificationData, notificationData);
                    // NewTask is required to start an activity from a service, and ClearTask makes
                    // the splash the task's only activity.
                    goSplashPage.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    this.StartActivity(goSplashPage);
                }
            }
        }
    }
}
