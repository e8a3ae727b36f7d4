/*
 * Handles Firebase push messages and token changes. OnMessageReceived copies the message data into
 * a dictionary and logs it to App Center Analytics. While BookItApp.ShouldHoldNotications is set,
 * it queues that dictionary in BookItApp.PendingNotifications. Otherwise it routes the message by
 * notificationType: local broadcasts go to open screens, and NotificationHelper raises a system
 * notification, which type 12 skips when the matching appointment or consultation is already on
 * screen. OnTokenRefresh stores the old and new tokens in StaticPreferences and, when the user is
 * signed in, sends the change to the server from a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using Firebase.Iid;
using Firebase.Messaging;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.WebServices;
using Xamarin.Auth;

namespace TelleLio.AndroidNS.Services
{
    /// <summary>
    /// Exported and bound to the Firebase MESSAGING_EVENT action, so incoming data messages are
    /// delivered to OnMessageReceived.
    /// </summary>
    [Service(Exported = true, Enabled = true, Name = "com.selrario.BookIt.AndroidNS.Services.BIMessagingService"), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class BIMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                // One dictionary serves three uses: the analytics properties, the queued payload
                // and the argument to NotificationHelper.
                Dictionary<string, string> properties = new Dictionary<string, string>();
                foreach (var data in message.Data)
                {
                    properties.Add(data.Key, data.Value);
                }

                // The event name includes the long date, so each day's messages are logged under a
                // different event name.
                Analytics.TrackEvent("Calling- OnMessageReceived - " + DateTime.Now.ToLongDateString(), properties);
			// A held message is only queued: no broadcast is sent and no notification is raised
			// here.
			if (BookItApp.ShouldHoldNotications)
			{
				// The pending list is created on first use, so the first held message both creates
				// the list and becomes its only entry.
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

			// A message without notificationType skips all routing and goes straight to a
			// notification.
			if (properties.ContainsKey("notificationType"))
            {
                // long.Parse throws on a non-numeric value such as "abc"; the outer catch then
                // prints it, and no broadcast or notification happens.
                long notificationType = long.Parse(properties["notificationType"].ToString());
                if (notificationType == 12)
                {
                    // TryParse leaves 0 when an id is missing or unparsable, and 0 is treated as
                    // "no id" by the checks below.
                    long appointmentId = 0, consultId = 0;
                    if (properties.ContainsKey("appointmentId"))
                    {
                        long.TryParse(properties["appointmentId"].ToString(), out appointmentId);
                    }
                    if (properties.ContainsKey("consultId"))
                    {
                        long.TryParse(properties["consultId"].ToString(), out consultId);
                    }

                    // The NewChat broadcast is sent before any id check, so receivers get it even
                    // when both ids are 0.
                    var newConsultIntent = new Intent(BroadcastKeys.NewChat);
                    newConsultIntent.PutExtra("appointmentId", appointmentId);
                    newConsultIntent.PutExtra("consultId", consultId);
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(newConsultIntent);
                    // The appointment id wins over the consultation id. For example,
                    // appointmentId=5 and consultId=9 only compare against
                    // AppointmentDetailActivity. When both ids are 0, no notification is raised at
                    // all.
                    if (appointmentId > 0)
                    {
                        // The notification is suppressed only if the current activity shows this
                        // same appointment. An AppointmentDetailActivity showing appointment 4
                        // still gets a notification for appointment 5.
                        bool isInView = false;
                        if (BookItApp.CurrentActivity is AppointmentDetailActivity)
                        {
                            AppointmentDetailActivity detailsPage = (BookItApp.CurrentActivity as AppointmentDetailActivity);
                            if (detailsPage.mAppointment != null && detailsPage.mAppointment.AppointmentId == appointmentId)
                            {
                                isInView = true;
                            }
                        }

                        if (!isInView)
                        {
                            NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                        }

                    }
                    else if (consultId > 0)
                    {
                        // Mirrors the appointment check, but also needs mPage and its
                        // mConsultation to be non-null before comparing ServiceConsultationId.
                        bool isInView = false;
                        if (BookItApp.CurrentActivity is AppConsultContainerActivity)
                        {
                            AppConsultContainerActivity detailsPage = (BookItApp.CurrentActivity as AppConsultContainerActivity);
                            if (detailsPage.mPage != null && detailsPage.mPage.mConsultation != null && detailsPage.mPage.mConsultation.ServiceConsultationId == consultId)
                            {
                                isInView = true;
                            }
                        }

                        if (!isInView)
                        {
                            NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                        }
                    }
                }
                else if (notificationType == 2 || notificationType == 13)
                {
                    // Types 2 and 13 share one path: they broadcast AppointmentBooked and then
                    // always notify, whatever screen is current.
                    var intent = new Intent(BroadcastKeys.AppointmentBooked);
                    long appointmentId = 0;
                    if (properties.ContainsKey("appointmentId"))
                    {
                        long.TryParse(properties["appointmentId"].ToString(), out appointmentId);
                    }

                    // Indexing throws KeyNotFoundException when subject or body is absent. The
                    // catch then swallows it, and neither the broadcast nor the notification is
                    // sent.
                    string title = properties["subject"].ToString();
                    string body = properties["body"].ToString();

                    intent.PutExtra("appointmentId", appointmentId);
                    intent.PutExtra("title", title);
                    intent.PutExtra("body", body);

                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
                    NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                }
                else if (notificationType == 7)
                {
                    // Type 7 broadcasts the consultation id, which is 0 if missing or unparsable,
                    // and then always notifies.
                    var intent = new Intent(BroadcastKeys.InAppConsultation);
                    long consultId = 0;
                    if (properties.ContainsKey("consultId"))
                    {
                        long.TryParse(properties["consultId"].ToString(), out consultId);
                    }
                    intent.PutExtra("consultId", consultId);
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
                    NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                }
                else
                {
                    // Any other numeric type only raises a notification.
                    NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
                }
            }
            else
            {
                NotificationHelper.GenerateNotification(this.ApplicationContext, properties);
            }
            }
            catch(Exception ex)
            {
                // Failures are only printed to the console; the message is not retried or queued.
                Console.WriteLine(ex);
            }
        }
    }
    /// <summary>
    /// Bound to the Firebase INSTANCE_ID_EVENT action, so Firebase calls OnTokenRefresh when the
    /// device token changes.
    /// </summary>
    [Service(Name = "com.selrario.BookIt.AndroidNS.Services.BIInstanceIDService"), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class BIIstanceIDService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            try
            {
                // The stored token is compared with the new one; when they are equal, nothing is
                // saved and no server call is made.
                var oldToken = StaticPreferences.GetCurrentFirebaseToken(this);
                var refreshedToken = FirebaseInstanceId.Instance.Token;
                //compare tokens here, if same, noop else update profile
                if (oldToken.Equals(refreshedToken))
                {
                    return;
                }
                //Store both old and current in case the profile update has to retry
                StaticPreferences.SetPreviousFirebaseToken(this, oldToken);
                // The new token is saved before any server update runs, so the next refresh
                // compares against it whatever the server result.
                StaticPreferences.SetCurrentFirebaseToken(this, refreshedToken);

                // Both the LocalAuth store and StaticPreferences must report a login; otherwise
                // the tokens are only saved locally.
                var mainAuth = new LocalAuth(Android.App.Application.Context.PackageName);
                if (mainAuth != null && mainAuth.IsLoggedIn() && StaticPreferences.IsUserLoggedIn(Android.App.Application.Context))
                {
                    // The async lambda runs on a thread-pool thread, so exceptions thrown after
                    // its first await are outside this method's try block.
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        // Branded apps send a single update for the main account.
                        if (SharedConfig.AppType == SharedCore.AppType.Branded)
                        {
                            WebHandler handler = new WebHandler();
                            await handler.UpdateDeviceId(mainAuth, oldToken, refreshedToken);
                        }
                        else
                        {
                            // Each saved account is updated in turn with the same old/new token
                            // pair, awaited one after another. A null list falls back to the main
                            // account, while an empty list sends no update.
                            var accounts = mainAuth.GetAllSavedAccounts();
                            if (accounts != null)
                            {
                                foreach (var account in accounts)
                                {
                                    LocalAuth innerAuth = new LocalAuth(account);
                                    if (innerAuth != null)
                                    {
                                        WebHandler handler = new WebHandler();
                                        await handler.UpdateDeviceId(innerAuth, oldToken, refreshedToken);
                                    }
                                }
                            }
                            else
                            {
                                WebHandler handler = new WebHandler();
                                await handler.UpdateDeviceId(mainAuth, oldToken, refreshedToken);
                            }
                        }
                    });


                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
