/*
 * Routes push-notification payloads, held as string dictionaries, to screens and builds the system
 * notifications that carry them. GenerateNotification stores the payload in a PendingIntent for
 * NotificationIntentService and picks a notification id and channel from the notification type,
 * and a tap leads back to TryHandleNotification. That method first makes sure the payload's
 * company is the signed-in one. When it is not, it logs into a matching saved account on a worker
 * thread and restarts HomeActivity with the payload. Otherwise HandleNotifications maps each type
 * to a screen or prompt, using ConvertToModel to read typed fields from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelleLio.Models.Models;
using TelleLioCore.AppLocalization;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Auth;
using static Android.Support.V7.Widget.RecyclerView;
using Android.Support.V4.App;
using Intent = Android.Content.Intent;
using AndroidAdmin.Resources.layout;
using SharedCore.Services;
using System.Threading.Tasks;
using TelleLio.Models.Enums;
using Microsoft.AppCenter.Analytics;
using TelleLio.NotificationModels.FormattedNotification.Models;

namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// All members are static and read or set the app-wide TelleLioApp state: current activity,
    /// auth, company and user.
    /// </summary>
    public class NotificationHelper
    {
        public const string RELOAD_INBOX = "RELOAD_INBOX";
        /// <summary>
        /// Channel ids for the Android 8+ builder; GenerateNotification starts with MISC and
        /// switches to the appointment, consult or chat channel by type.
        /// </summary>
        public const string CHANNEL_MISC = "MISC";
        public const string CHANNEL_APPTS = "APPT";
        public const string CHANNEL_CONSULT = "CONSULT";
        public const string CHANNEL_CHAT = "CHAT";

        /// <summary>
        /// Creates a T with its parameterless constructor and, for each public property whose name
        /// matches a payload key ignoring case, parses the string into the property's type. Only
        /// long, decimal, double, float, string, bool and DateTime properties are set; other types,
        /// and properties with no matching key, keep their defaults. A value that does not parse
        /// throws out of this method. Example: key "appointmentId" with value "42" sets a long
        /// AppointmentId to 42.
        /// </summary>
        public static T ConvertToModel<T>(IDictionary<string, string> userInfo) where T : new()
        {
            var Model = new T();
            var props = Model.GetType().GetProperties();

            foreach (var item in props)
            {
                // Any then First find the entry whose key matches ignoring case; if two keys
                // differ only by case, the first one enumerated is used.
                if (userInfo.Any(x => x.Key.Equals(item.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    var thisEntry = userInfo.First(x => x.Key.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
                    var propType = Model.GetType().GetProperty(item.Name).PropertyType;
                    if (propType == typeof(long))
                    {
                        // Reading with the matched entry's exact key, not the property name,
                        // avoids a miss in a case-sensitive dictionary.
                        var newProp = long.Parse(userInfo[thisEntry.Key].ToString());
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(decimal))
                    {
                        var newProp = decimal.Parse(userInfo[thisEntry.Key].ToString());
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(double))
                    {
                        var newProp = double.Parse(userInfo[thisEntry.Key].ToString());
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(float))
                    {
                        var newProp = float.Parse(userInfo[thisEntry.Key].ToString());
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(string))
                    {
                        var newProp = userInfo[thisEntry.Key].ToString();
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(bool))
                    {
                        var newProp = bool.Parse(userInfo[thisEntry.Key].ToString());
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                    else if (propType == typeof(DateTime))
                    {
                        var newProp = userInfo[thisEntry.Key].ToString().ToDateTime();
                        Model.GetType().GetProperty(item.Name).SetValue(Model, newProp, null);
                    }
                }
            }

            return Model;
        }

        /// <summary>
        /// Branded apps, payloads without companyId and payloads for the current company go
        /// straight to HandleNotifications. A payload for another company is handled only if a
        /// saved account carries that CompanyId; without one it is ignored. With one, the switch
        /// runs in the background: log in, save credentials, point TelleLioApp at the new account's
        /// auth, company and user data, call ConnectToChatHub, then restart HomeActivity with the
        /// payload.
        /// </summary>
        public static void TryHandleNotification(Activity pActivity, IDictionary<string, string> userInfo)
        {
            if (SharedConfig.AppType == AppType.Branded)
            {
                HandleNotifications(pActivity, userInfo);
                return;
            }
            // mAuth gives the signed-in CompanyId compared below; accounts is searched for a saved
            // account of the payload's company.
            LocalAuth mAuth = new LocalAuth(pActivity.PackageName);
            var accounts = mAuth.GetAllSavedAccounts();
            
            ProgressDialog progress = new ProgressDialog(pActivity);
            try
            {
                if (!userInfo.ContainsKey("companyId"))
                {
                    HandleNotifications(pActivity, userInfo);
                    return;
                }

                // A non-numeric companyId makes long.Parse throw; the catch writes it to the
                // console and reports it to Crashes.
                long companyId = long.Parse(userInfo["companyId"].ToString());
                if (mAuth.CompanyId != companyId)
                {
                    LocalAuth targetAuth;
                    var deviceId = AccountHandler.GetFirebaseToken();
                    var deviceName = StaticHelper.GetDeviceType();
                    // Saved accounts hold the company id as a string property, so the payload id
                    // is compared as text; FirstOrDefault yields null when no account matches,
                    // e.g. payload 42 with saved accounts for 7 and 9.
                    var accoundSaved = accounts.Where(x => x.Properties["CompanyId"] == companyId.ToString()).FirstOrDefault();
                    if (accoundSaved != null)
                    {
                        targetAuth = new LocalAuth(accoundSaved);

                        // Login and data loading run on a thread-pool thread, so
                        // TryHandleNotification returns before they finish; each branch inside
                        // posts its UI work back through RunOnUiThread.
                        ThreadPool.QueueUserWorkItem(async state => {
                            // tcs holds the worker until the posted UI action has run, so on
                            // success the worker item ends only after HomeActivity has been
                            // started.
                            var tcs = new TaskCompletionSource<bool>();
                            WebHandler handler = new WebHandler();
                            // Logs in again with the saved account's user name, stored password
                            // and login method, sending the Firebase token and device type; a null
                            // response is treated like a failure.
                            var ret = await handler.Login(targetAuth.CompanyId, targetAuth.UserName, targetAuth.ClearPassword, deviceId, deviceName, targetAuth.LoginMethod);

                            if (ret != null)
                            {
                                if (ret.Success)
                                {
                                    #region Update View
                                    // RunOnUiThread only queues this save when called from the
                                    // worker, so the data loading below can start before the
                                    // credentials are written.
                                    pActivity.RunOnUiThread(() => {
                                        LocalAuth _auth = new LocalAuth(pActivity.PackageName);
                                        _auth.SaveCredentials(targetAuth.UserName, targetAuth.ClearPassword, targetAuth.CompanyId, StaticHelper.GetDeviceID(),
                                            StaticHelper.GetScreenWidthPx(), StaticHelper.GetDeviceType(), new APPUser(ret), 1);
                                    });

                                    ////retrieve Company and User Data
                                    TelleLioApp.Auth = targetAuth;

                                    // After TelleLioApp.Auth points at the target account, its
                                    // locally stored company and user data replace the current
                                    // globals; a null result leaves the previous value in place.
                                    var localCompanyData = await DataHelper.GetLocalCompanyData(targetAuth);
                                    if (localCompanyData != null)
                                    {
                                        TelleLioApp.CurrentCompany = localCompanyData;
                                    }

                                    var localUserData = await DataHelper.GetLocalUserData(targetAuth);
                                    if (localUserData != null)
                                    {
                                        TelleLioApp.CurrentUser = localUserData;
                                    }

                                    await TelleLioApp.ConnectToChatHub();

                                    pActivity.RunOnUiThread(() => {

                                        progress.Dismiss();
                                        // HomeActivity gets the fire flag and the original payload
                                        // as JSON; ClearTask with NewTask replaces the whole task,
                                        // so screens from the previous company are not left on the
                                        // back stack.
                                        Intent goNewHomeActivity = new Intent(pActivity, typeof(HomeActivity));
                                        goNewHomeActivity.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                                        goNewHomeActivity.PutExtra(NotificationHandlerKeys.notificationData, JsonConvert.SerializeObject(userInfo));
                                        goNewHomeActivity.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);

                                        pActivity.StartActivity(goNewHomeActivity);
                                        tcs.TrySetResult(true);
                                    });
                                    tcs.Task.Wait();
                                    #endregion
                                }
                                else
                                {
                                    // A failed login only dismisses the dialog: TelleLioApp.Auth
                                    // is not changed and the notification is not handled.
                                    pActivity.RunOnUiThread(() =>
                                    {
                                        progress.Dismiss();
                                        tcs.TrySetResult(true);
                                    });
                                    tcs.Task.Wait();
                                }
                            }
                            else
                            {
                                pActivity.RunOnUiThread(() => {
                                    progress.Dismiss();
                                    tcs.TrySetResult(true);
                                });
                                tcs.Task.Wait();
                            }
                        });
                    }
                    else
                    {
                        // No saved account exists for the payload's company, so the notification
                        // is dropped without any message.
                        return;
                    }
                }
                else
                {
                    HandleNotifications(pActivity, userInfo);
                    return;
                }
            }
            catch (Exception e)
            {
                // Only errors raised before the work item is queued arrive here, such as a bad
                // companyId; errors inside the worker do not.
                progress.Dismiss();
                Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Parses notificationType and tests it against each handled type in order; a branch that
        /// returns ends handling, and a missing or unmatched type does nothing. Status changes for
        /// appointments, classes and consultations refresh the open screen when it already shows
        /// the same record, and open its detail screen otherwise. Any exception, such as a field
        /// that fails to parse, is written to the console and reported to Crashes instead of
        /// propagating.
        /// </summary>
        public static void HandleNotifications(Activity pActivity, IDictionary<string, string> userInfo)
        {
            try
            {
                // The whole payload is sent as App Center event properties before any parsing.
                Analytics.TrackEvent("Calling- HandleNotifications", userInfo);
                var curAuth = TelleLioApp.Auth;
                if (userInfo.ContainsKey("notificationType"))
                {
                    // A non-numeric notificationType makes long.Parse throw into the catch below.
                    var thisType = long.Parse(userInfo["notificationType"].ToString());

                    if (thisType == NotificationType.ApptStatusChangeToClient)
                    {
                        var thisModel = ConvertToModel<AppointmentNotificationModel>(userInfo);
                        bool handled = false;
                        // When AppointmentDetailActivity is in front with the same AppointmentId,
                        // its page prompts a refresh with the subject and body instead of a second
                        // detail screen opening; a null mAppointment counts as no match.
                        if (TelleLioApp.CurrentActivity is AppointmentDetailActivity curAct)
                        {
                            if(curAct.mAppointment != null && curAct.mAppointment.AppointmentId == thisModel.AppointmentId)
                            {
                                handled = true;
                                curAct.mPage.PromptRefreshAppointment(thisModel.Subject, thisModel.Body);
                            }
                        }
                        if(!handled)
                        AppointmentDetailActivity.OpenActivity(pActivity, thisModel.AppointmentId);
                    }
                    //appointment prompt for checkin
                    if (thisType == 15)
                    {
                        var thisModel = ConvertToModel<AppointmentNotificationModel>(userInfo);
                        // Only shows the prompt; the check-in call is made only if the user picks
                        // the check-in action.
                        PromptCheckInClient(pActivity, thisModel.Subject, thisModel.Body, thisModel.AppointmentId);
                        return;
                    }
                    //Class Actions
                    if (thisType == NotificationType.ClassStatusChangedToClient)
                    {
                        var thisModel = ConvertToModel<ClassNotificationModel>(userInfo);

                        bool handled = false;
                        // Class notifications carry an AppointmentId too and reuse the appointment
                        // detail screen and its refresh prompt.
                        if (TelleLioApp.CurrentActivity is AppointmentDetailActivity curAct)
                        {
                            if (curAct.mAppointment != null && curAct.mAppointment.AppointmentId == thisModel.AppointmentId)
                            {
                                handled = true;
                                curAct.mPage.PromptRefreshAppointment(thisModel.Subject, thisModel.Body);
                            }
                        }
                        if (!handled)
                            AppointmentDetailActivity.OpenActivity(pActivity, thisModel.AppointmentId);
                        return;
                    }
                    if (thisType == NotificationType.ConsultStatusChangeToClient)
                    {
                        var thisModel = ConvertToModel<ConsultationNotificationModel>(userInfo);
                        //if we are on the consult, reload
                        bool handled = false;
                        if (TelleLioApp.CurrentActivity is AppConsultContainerActivity curAct)
                        {
                            // A match needs the container's page and consultation to be set and
                            // ServiceConsultationId to equal ConsultId; otherwise the consultation
                            // details open.
                            if (curAct.mPage != null && curAct.mPage.mConsultation != null && curAct.mPage.mConsultation.ServiceConsultationId == thisModel.ConsultId)
                            {
                                handled = true;
                                curAct.mPage.PromptRefreshConsultation(thisModel.Subject, thisModel.Body);
                            }
                        }

                        if (!handled)
                            Data.ShowConsultationDetails(pActivity, thisModel.ConsultId);
                        return;
                    }

                    if (thisType == NotificationType.PackageNearingExpiryToClient)
                    {
                        var thisModel = ConvertToModel<PackageExpiryModel>(userInfo);
                        // Opens the purchased package by PackageId using the current
                        // TelleLioApp.Auth.
                        Data.GoToPurchasedPackage(pActivity, TelleLioApp.Auth, thisModel.PackageId);
                        return;
                    }
                    //to admin chat
                    if (thisType == NotificationType.MessageReceived)
                    {
                        // Absent or non-numeric ids stay 0, because TryParse writes 0 on failure.
                        // An appointment id wins and opens the appointment screen with an extra
                        // true argument. Otherwise a consult id opens the consultation, and with
                        // neither, nothing opens. Example: appointmentId "abc" and consultId "12"
                        // open consultation 12.
                        long appointmentId = 0;
                        long consultId = 0;

                        if (userInfo.ContainsKey("appointmentId"))
                        {
                            long.TryParse(userInfo["appointmentId"].ToString(), out appointmentId);
                        }
                        if (userInfo.ContainsKey("consultId"))
                        {
                            long.TryParse(userInfo["consultId"].ToString(), out consultId);
                        }
                        if (appointmentId > 0)
                        {
                            AppointmentDetailActivity.OpenActivity(pActivity, appointmentId, true);
                            return;
                        }
                        if (consultId > 0)
                        {
                            Data.ShowConsultationDetails(pActivity, consultId);
                            return;
                        }
                    }
                }


                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Posts a two-choice alert to the UI thread with the not-yet and check-in labels; one
        /// callback is empty and the other calls CheckInClient for the appointment. A null activity
        /// shows nothing.
        /// </summary>
        public static void PromptCheckInClient(Activity pActivity, string pTitle, string pBody, long pAppointmentId)
        {
            if (pActivity != null)
            {
                
                pActivity.RunOnUiThread(() =>
                {
                    pActivity.Alert(pTitle, pBody, AppLocalization.Labels.common_notYet, AppLocalization.Labels.substatus_checkIn,
                        () => {
                        },
                        () =>
                        {
                            CheckInClient(pActivity, pAppointmentId);
                        });

                });
            }
        }

        /// <summary>
        /// Sends the check-in for the appointment on a thread-pool thread with a LocalAuth built
        /// from the application's package name. Back on the UI thread it dismisses the loading
        /// dialog and shows success, the server's message, or a connection error when the response
        /// is null. pContext must be an Activity, as it is cast for RunOnUiThread and the alerts.
        /// </summary>
        private static void CheckInClient(Android.Content.Context pContext, long pAppointmentId)
        {
            WebHandler handler = new WebHandler();
            ProgressDialog progressDialog = new ProgressDialog(pContext);
            progressDialog = StaticHelper.GetLoadingDialog(pContext);

            try
            {
                ThreadPool.QueueUserWorkItem(async state => {
                    LocalAuth mAuth = new LocalAuth(Application.Context.PackageName);
                    var ret = await handler.UpdateCustomerCheckedIn(mAuth, pAppointmentId);

                    ((Activity)pContext).RunOnUiThread(() =>
                    {
                        progressDialog.Dismiss();
                        if (ret != null)
                        {
                            if (ret.Success)
                            {
                                ((Activity)pContext).Alert(AppLocalization.Labels.subsatus_checkedIn, AppLocalization.Messages.substatus_admin_checkIn_success);
                            }
                            else
                            {
                                ((Activity)pContext).Alert("Error", ret.Message);
                            }
                        }
                        else
                            ((Activity)pContext).Alert("Error", "Could not process the request, please make sure you are connected to the internet.");
                    });
                });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Maps a push action button code to its localized label; any other code gives the literal
        /// "OK".
        /// </summary>
        public static string GetActionButtonString(long pActionInt)
        {
            var ret = "OK";
            if (pActionInt == PushActionButtons.BookNow)
            {
                ret = AppLocalization.Labels.push_btn_bookNow;
            }
            else if (pActionInt == PushActionButtons.CheckItOut)
            {
                ret = AppLocalization.Labels.push_btn_checkItOut;
            }
            else if (pActionInt == PushActionButtons.LearnMore)
            {
                ret = AppLocalization.Labels.push_btn_learnMore;
            }
            else if (pActionInt == PushActionButtons.View)
            {
                ret = AppLocalization.Labels.push_btn_view;
            }
            else if (pActionInt == PushActionButtons.ShopNow)
            {
                ret = AppLocalization.Labels.push_btn_shopNow;
            }
            return ret;
        }

        /// <summary>
        /// Posts a system notification whose tap starts NotificationIntentService with the payload
        /// as a JSON list of SerializableKVP entries. subject and body must be present, or the
        /// dictionary indexer throws KeyNotFoundException; so must the id key each type rule reads.
        /// Type rules build the id by joining the type number and an entity id, so a later
        /// notification for the same entity shares the id and replaces the earlier one.
        /// </summary>
        public static void GenerateNotification(Android.Content.Context pContext, Dictionary<string, string> userInfo)
        {
            Intent settingsIntent = new Intent(pContext, typeof(NotificationIntentService));
            settingsIntent.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);

            Analytics.TrackEvent("GenerateNotification - Serializing: ", userInfo);
            var dict = SerializableKVP.ListFromDictionary(userInfo);
            settingsIntent.PutExtra(NotificationHandlerKeys.notificationData, JsonConvert.SerializeObject(dict));

            var messageTitle = userInfo["subject"].ToString();
            var messageText = userInfo["body"].ToString();

            // The fallback id is the low 32 bits of the current tick count, which changes between
            // calls, so notifications with no type keep separate entries; the cast may give a
            // negative id.
            int notificationId = (int)DateTime.Now.Ticks;
            string notificationChannel = CHANNEL_MISC;

            //Normal stuff
            if (userInfo.ContainsKey("notificationType"))
            {
                var thisType = long.Parse(userInfo["notificationType"].ToString());

                //appt reminder
                if (thisType == NotificationType.ApptReminder)
                {
                    // Example: if the type were 3 and classId 42, the text "342" gives id 342.
                    // When the joined text is too long for an int, TryParse fails and sets the id
                    // to 0, replacing the tick fallback.
                    string sAppointmentId = thisType.ToString() + userInfo["classId"].ToString();
                    int.TryParse(sAppointmentId, out notificationId);
                    notificationChannel = CHANNEL_APPTS;
                }
                if (thisType == NotificationType.ApptStatusChangeToClient)
                {
                    string sAppointmentId = thisType.ToString() + userInfo["serviceId"].ToString();
                    int.TryParse(sAppointmentId, out notificationId);
                    notificationChannel = CHANNEL_APPTS;
                }
                if (thisType == NotificationType.ConsultStatusChangeToClient)
                {
                    string sConsultId = thisType.ToString() + userInfo["consultId"].ToString();
                    int.TryParse(sConsultId, out notificationId);
                    notificationChannel = CHANNEL_CONSULT;
                }
                // This rule and the next three keep the MISC channel.
                if (thisType == NotificationType.PackageNearingExpiryToClient)
                {
                    string sPackageId = thisType.ToString() + userInfo["packagePurchaseId"].ToString();
                    int.TryParse(sPackageId, out notificationId);
                }
                if (thisType == NotificationType.ApptReminderNotPaid)
                {
                    // Only the type number is used, so all notifications of this type share one id
                    // and each replaces the last.
                    string sPackageId = thisType.ToString();
                    int.TryParse(sPackageId, out notificationId);
                }
                if (thisType == NotificationType.OnWaitingListAndSlotAvail)
                {
                    string sId = thisType.ToString() + userInfo["serviceId"].ToString();
                    int.TryParse(sId, out notificationId);
                }
                if (thisType == NotificationType.MemberPackageCreditsCloseToExpiry)
                {
                    string sId = thisType.ToString() + userInfo["serviceId"].ToString();
                    int.TryParse(sId, out notificationId);
                }
                if (thisType == NotificationType.MessageReceived)
                {
                    long appointmentId = 0;
                    long consultId = 0;

                    if (userInfo.ContainsKey("appointmentId"))
                    {
                        long.TryParse(userInfo["appointmentId"].ToString(), out appointmentId);
                    }
                    if (userInfo.ContainsKey("consultId"))
                    {
                        long.TryParse(userInfo["consultId"].ToString(), out consultId);
                    }
                    // appointmentId is used when it parses above 0; otherwise the consultId key is
                    // read, and its absence throws.
                    if (appointmentId > 0)
                    {
                        string sId = thisType.ToString() + userInfo["appointmentId"].ToString();
                        int.TryParse(sId, out notificationId);
                    }
                    else
                    {
                        string sId = thisType.ToString() + userInfo["consultId"].ToString();
                        int.TryParse(sId, out notificationId);
                    }
                    notificationChannel = CHANNEL_CHAT;
                }
                // Types 10 and 15 both read appointmentId and use the appointment channel.
                if (thisType == 10)
                {
                    string sId = thisType.ToString() + userInfo["appointmentId"].ToString();
                    int.TryParse(sId, out notificationId);
                    notificationChannel = CHANNEL_APPTS;
                }
                if (thisType == 15)
                {
                    string sId = thisType.ToString() + userInfo["appointmentId"].ToString();
                    int.TryParse(sId, out notificationId);
                    notificationChannel = CHANNEL_APPTS;
                }
            }

            // The notification id is the request code, so each notification keeps its own
            // PendingIntent and payload; only a notification that replaces it updates it.
            var pendingIntent = PendingIntent.GetService(pContext, notificationId, settingsIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            // Below API 26 the compat builder has no channel; it sets default sound, vibration and
            // lights plus maximum priority instead, then posts under the same id.
            if ((int)Android.OS.Build.VERSION.SdkInt < 26)
            {
                var bigTextStyle = new NotificationCompat.BigTextStyle();
                bigTextStyle.BigText(messageText);
                var notificationBuilder = new NotificationCompat.Builder(pContext)
                    .SetDefaults((int)NotificationDefaults.All)
                    .SetAutoCancel(true)
                    .SetSmallIcon(Resource.Drawable.ic_launcher)
                    .SetContentTitle(messageTitle)
                    .SetContentText(messageText)
                    .SetPriority((int)NotificationCompat.PriorityMax)
                    .SetContentIntent(pendingIntent)
                    .SetStyle(bigTextStyle)
                    .SetNumber(1);

                NotificationManager notificationManager = (NotificationManager)pContext.GetSystemService(Context.NotificationService);
                notificationManager.Notify(notificationId, notificationBuilder.Build());
                return;
            }

            var bigTextStyleO = new Android.App.Notification.BigTextStyle();
            bigTextStyleO.BigText(messageText);
            // From API 26 the builder takes the channel chosen above; Android shows the
            // notification only if a channel with that id has been created.
            var notificationBuilderO = new Android.App.Notification.Builder(pContext, notificationChannel)
                    .SetAutoCancel(true)
                    .SetSmallIcon(Resource.Drawable.ic_launcher)
                    .SetContentTitle(messageTitle)
                    .SetContentText(messageText)
                    .SetContentIntent(pendingIntent)
                    .SetStyle(bigTextStyleO)
                    .SetNumber(1);

            Android.App.NotificationManager notificationManagerO = (Android.App.NotificationManager)pContext.GetSystemService(Context.NotificationService);
            notificationManagerO.Notify(notificationId, notificationBuilderO.Build());
        }
    }
}
