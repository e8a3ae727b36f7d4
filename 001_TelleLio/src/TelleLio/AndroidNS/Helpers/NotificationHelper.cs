/*
 * Handles push data held as string pairs. GenerateNotification posts a notification whose tap
 * sends the serialized data to NotificationIntentService. TryHandleNotification filters by
 * business, and HandleNotifications chooses the screen to open; every value is read through
 * GetLong. The channel constants are the channel ids the builder posts to.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SharedCore;
using TelleLio.Models.Enums;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>
    /// Shows push messages as notifications and opens the screen a tapped notification is about.
    /// </summary>
    public static class NotificationHelper
    {
        public const string CHANNEL_MISC = "MISC";
        public const string CHANNEL_APPTS = "APPT";
        public const string CHANNEL_CONSULT = "CONSULT";
        public const string CHANNEL_CHAT = "CHAT";

        static long GetLong(IDictionary<string, string> userInfo, string pKey)
        {
            // Missing keys and values that aren't whole numbers both give 0, which callers treat
            // as absent.
            long value = 0;
            if (userInfo.ContainsKey(pKey))
            {
                long.TryParse(userInfo[pKey], out value);
            }
            return value;
        }

        /// <summary>
        /// Acts on a notification of the signed-in business (or of no business in particular);
        /// one sent for another business is left alone.
        /// </summary>
        public static void TryHandleNotification(Activity pActivity, IDictionary<string, string> userInfo)
        {
            if (pActivity == null || userInfo == null)
            {
                return;
            }
            long companyId = GetLong(userInfo, "companyId");
            // Branded apps handle every notification; otherwise the companyId must be 0 or the
            // signed-in company.
            if (SharedConfig.AppType == AppType.Branded || companyId == 0 || companyId == BookItApp.Auth.CompanyId)
            {
                HandleNotifications(pActivity, userInfo);
            }
        }

        /// <summary>
        /// Opens the appointment, consultation or package that the notification names, or the list
        /// of posts (PushLandingPages) a post's push lands on.
        /// </summary>
        public static void HandleNotifications(Activity pActivity, IDictionary<string, string> userInfo)
        {
            try
            {
                long type = GetLong(userInfo, "notificationType");
                long appointmentId = GetLong(userInfo, "appointmentId");
                long consultId = GetLong(userInfo, "consultId");
                // Order matters: a MessageReceived with an appointment id opens the appointment
                // with its chat, and only without one does it fall to the consultation branch
                // below.
                if ((type == NotificationType.ApptStatusChangeToClient || type == NotificationType.ClassStatusChangedToClient
                    || type == NotificationType.MessageReceived || type == NotificationType.ApptReminder) && appointmentId > 0)
                {
                    Data.ShowAppointmentDetails(pActivity, appointmentId, type == NotificationType.MessageReceived);
                }
                else if ((type == NotificationType.ConsultStatusChangeToClient || type == NotificationType.MessageReceived) && consultId > 0)
                {
                    Data.ShowConsultationDetails(pActivity, consultId);
                }
                else if (type == NotificationType.PackageNearingExpiryToClient && GetLong(userInfo, "packageId") > 0)
                {
                    Data.GoToPurchasedPackage(pActivity, BookItApp.Auth, GetLong(userInfo, "packageId"));
                }
                else if (GetLong(userInfo, "landingPage") > 0)
                {
                    // Any other notification with a positive landingPage opens the post list for
                    // that page; one that matches none of these branches does nothing.
                    PostListContainerActivity.OpenActivity(pActivity, GetLong(userInfo, "landingPage"));
                }
            }
            catch (Exception e)
            {
                // Errors are reported to App Center instead of escaping the handler.
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Posts a notification with the message's subject and body; tapping it hands the data to
        /// NotificationIntentService. A later message about the same item replaces the earlier one.
        /// </summary>
        public static void GenerateNotification(Context pContext, Dictionary<string, string> userInfo)
        {
            var intent = new Intent(pContext, typeof(NotificationIntentService));
            intent.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
            // The dictionary goes into the intent as a JSON list of key-value pairs.
            intent.PutExtra(NotificationHandlerKeys.notificationData, JsonConvert.SerializeObject(SerializableKVP.ListFromDictionary(userInfo)));

            long type = GetLong(userInfo, "notificationType");
            string channel = CHANNEL_MISC;
            long itemId = 0;
            // Appointment types, MessageReceived included, post to the appointment channel keyed
            // by appointmentId. A consultation status change posts to the consultation channel
            // keyed by consultId. All others go to MISC with no item id.
            if (type == NotificationType.ApptStatusChangeToClient || type == NotificationType.ApptReminder || type == NotificationType.MessageReceived)
            {
                channel = CHANNEL_APPTS;
                itemId = GetLong(userInfo, "appointmentId");
            }
            if (type == NotificationType.ConsultStatusChangeToClient)
            {
                channel = CHANNEL_CONSULT;
                itemId = GetLong(userInfo, "consultId");
            }
            // The same type and item always give the same id, so a newer notification replaces the
            // older one; type 3 with item 42 gives 3000042. Without an item id, the current ticks
            // cast to int give an id that is usually new.
            int notificationId = itemId > 0 ? (int)(type * 1000000 + itemId) : (int)DateTime.Now.Ticks;
            // The same id serves as the request code, and UpdateCurrent refreshes the extras of an
            // existing pending intent with that code, so the tap carries the latest data; OneShot
            // lets it fire once.
            var pendingIntent = PendingIntent.GetService(pContext, notificationId, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            // The data must hold "subject" and "body", because a missing key makes the indexer
            // throw.
            var builder = new NotificationCompat.Builder(pContext, channel)
                .SetAutoCancel(true)
                .SetSmallIcon(Resource.Drawable.ic_launcher)
                .SetContentTitle(userInfo["subject"])
                .SetContentText(userInfo["body"])
                .SetContentIntent(pendingIntent);
            var manager = (NotificationManager)pContext.GetSystemService(Context.NotificationService);
            manager.Notify(notificationId, builder.Build());
        }
    }
}
