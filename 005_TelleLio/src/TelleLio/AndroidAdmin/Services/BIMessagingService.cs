/*
 * Receives Firebase push messages and turns them into local broadcasts and system notifications.
 * The message data is copied into a dictionary and logged to analytics. While
 * BookItApp.ShouldHoldNotications is set, the dictionary is queued in
 * BookItApp.PendingNotifications and nothing else happens. Otherwise "notificationType" picks the
 * path: 12 for chat, 2 or 13 for booked appointments, 7 for in-app consultations, and anything
 * else only posts a notification. Chat notifications are skipped while the matching appointment or
 * consultation screen is in front. Any exception is written to the console and drops the message.
 */
using Android.App;
using Firebase.Messaging;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using SharedCore.AuthServices;
using TelleLio.AndroidAdmin.Helpers;
using Xamarin.Auth;
using System;
using TelleLio.AndroidAdmin.Fragments;
using Android.Support.V4.Content;
using Android.Content;

namespace TelleLio.AndroidAdmin.Services
{
    /// <summary>
    /// Exported and enabled, and bound to the Firebase MESSAGING_EVENT action.
    /// </summary>
    [Service(Name = "com.selrario.BookIt.AndroidNS.Services.BIMessagingService", Exported = true, Enabled = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class BIMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                // Copying into a Dictionary gives one object that can be passed to analytics,
                // queued and handed to NotificationHelper.
                Dictionary<string, string> properties = new Dictionary<string, string>();
                foreach (var item in message.Data)
                {
                    properties.Add(item.Key, item.Value);
                }
                // The event name includes the current long date, so each day produces a different
                // event name.
                Analytics.TrackEvent("Calling- OnMessageReceived - " + System.DateTime.Now.ToLongDateString(), properties);

                // Held messages are queued and the method returns without broadcasting or
                // notifying. The list is created on the first held message.
                if (BookItApp.ShouldHoldNotications)
                {
                    if (BookItApp.PendingNotifications != null)
                    {
                        BookItApp.PendingNotifications.Add(properties);
                    }
                    else
                    {
                        BookItApp.PendingNotifications = new List<Dictionary<string, string>>();
                        BookItApp.PendingNotifications.Add(properties);
                    }
                    return;
                }

                if (properties.ContainsKey("notificationType"))
                {
                    // The value must parse as a long; otherwise long.Parse throws and the catch
                    // drops the message.
                    var type = long.Parse(properties["notificationType"].ToString());
                    if (type == 12)
                    {
                        // Ids stay 0 when the key is absent or fails TryParse, because TryParse
                        // writes 0 on failure.
                        long apptId = 0;
                        long consultId = 0;
                        if (properties.ContainsKey("appointmentId"))
                        {
                            long.TryParse(properties["appointmentId"].ToString(), out apptId);
                        }
                        if (properties.ContainsKey("consultId"))
                        {
                            long.TryParse(properties["consultId"].ToString(), out consultId);
                        }

                        // Every chat message is broadcast, with both ids, even when no system
                        // notification is shown.
                        Intent intent = new Intent(BroadcastKeys.NewChat);
                        intent.PutExtra("appointmentId", apptId);
                        intent.PutExtra("consultId", consultId);
                        LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);


                        // The appointment id takes precedence. For example, appointmentId 5 with
                        // consultId 9 only checks the appointment screen. When both ids are 0, no
                        // system notification is posted.
                        if (apptId > 0)
                        {
                            bool inAppointmentWithId = false;
                            if (BookItApp.CurrentActivity is TelleLio.AndroidAdmin.AppointmentDetailActivity)
                            {
                                var detailsActivity =
                                    BookItApp.CurrentActivity as TelleLio.AndroidAdmin.AppointmentDetailActivity;
                                if (detailsActivity.mAppointment != null &&
                                    detailsActivity.mAppointment.AppointmentId == apptId)
                                {
                                    inAppointmentWithId = true;
                                }
                            }

                            // The notification is suppressed only when AppointmentDetailActivity
                            // is current and showing this same appointment id.
                            if (!inAppointmentWithId)
                            {
                                NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                            }
                        }
                        else if (consultId > 0)
                        {
                            bool inAppointmentWithId = false;
                            if (BookItApp.CurrentActivity is TelleLio.AndroidAdmin.AppConsultContainerActivity)
                            {
                                var consultActivity =
                                    BookItApp.CurrentActivity as TelleLio.AndroidAdmin.AppConsultContainerActivity;
                                if (consultActivity.mPage != null && consultActivity.mPage.mConsultation != null &&
                                    consultActivity.mPage.mConsultation.ServiceConsultationId == consultId)
                                {
                                    inAppointmentWithId = true;
                                }
                            }

                            // Likewise, the notification is suppressed only when the consultation
                            // container is showing this consultation id.
                            if (!inAppointmentWithId)
                            {
                                NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                            }
                        }
                    }
                    else if (type == 2 || type == 13)
                    {
                        // The extras match what AppointmentNotificationReceiver reads:
                        // appointmentId, title and body.
                        Intent intent = new Intent(BroadcastKeys.AppointmentBooked);

                        long apptId = 0;
                        if (properties.ContainsKey("appointmentId"))
                        {
                            long.TryParse(properties["appointmentId"].ToString(), out apptId);
                        }
                        // The indexer throws if "subject" or "body" is missing. The catch then
                        // drops the message before either the broadcast or the notification is
                        // sent.
                        string title = (properties["subject"]).ToString();
                        string body = (properties["body"]).ToString();

                        intent.PutExtra("appointmentId", apptId);
                        intent.PutExtra("title", title);
                        intent.PutExtra("body", body);
                        LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
                        NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                    }
                    else if (type == 7)
                    {
                        // Only the consultation id is broadcast, and it defaults to 0 when absent
                        // or unparsable.
                        Intent intent = new Intent(BroadcastKeys.InAppConsultation);
                        long consultId = 0;
                        if (properties.ContainsKey("consultId"))
                        {
                            long.TryParse(properties["consultId"].ToString(), out consultId);
                        }

                        intent.PutExtra("consultId", consultId);
                        LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
                        NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                    }
                    else
                    {
                        // Any other notification type is shown as a system notification without a
                        // broadcast.
                        NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                    }
                }
                else
                {
                    NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }

        }
    }
}
