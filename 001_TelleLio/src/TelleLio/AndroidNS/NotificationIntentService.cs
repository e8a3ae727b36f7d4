/*
 * An intent service that unpacks a notification payload the same way as NotificationDismissed. If
 * an activity is current and a user is logged in, it hands the payload to NotificationHelper. If
 * no activity is current, it relaunches the app through SplashScreen and forwards the payload so
 * the notification can be handled after startup.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Widget;
using BookIt.Shared.Helpers;
using BookIt.Shared.Models;
using Firebase.Messaging;
using Android.Content;
using Newtonsoft.Json;
using UniversalImageLoaderBinding;
using UniversalImageLoaderBinding.Core;
using System.Linq;
using SharedCore.Domain;

namespace TelleLio.AndroidNS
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
            Log.Debug("NOTIF LOG", "Entered NotificationIntentService.OnReceive");
            if (intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
            {
                var rawSerializedNotificationData = intent.GetStringExtra(NotificationHandlerKeys.notificationData);
                var incomingNotificationData = SerializableKVP.ToDictionary(JsonConvert.DeserializeObject<List<SerializableKVP>>(rawSerializedNotificationData));
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("NotificationDismissed - Deserializing: ", incomingNotificationData);

                if (BookItApp.CurrentActivity != null && StaticPreferences.IsUserLoggedIn(Application.Context))
                {
                    NotificationHelper.TryHandleNotification(BookItApp.CurrentActivity, incomingNotificationData);
                }
                else if (BookItApp.CurrentActivity == null)
                {
                    Intent gotoSplashScreen = new Intent(this, typeof(SplashScreen));
                    gotoSplashScreen.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                    // The raw JSON string is forwarded under the same keys, so the receiving side
                    // can read it exactly as it arrived here.
                    gotoSplashScreen.PutExtra(NotificationHandlerKeys.notificationData, rawSerializedNotificationData);
                    // NewTask is needed because a service has no activity task of its own.
                    // ClearTask makes SplashScreen the root of a fresh task, replacing any
                    // leftover activities.
                    gotoSplashScreen.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    StartActivity(gotoSplashScreen);
                }
            }
        }
    }
}
