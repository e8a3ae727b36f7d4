/*
 * Static helpers that keep sign-in state, last-seen times, push tokens, chosen locations, a
 * reminder flag and saved addresses in the app's default Android SharedPreferences, opened fresh
 * from the given Context on each call. SetupOnLoginSuccess is the sign-in path: it saves
 * credentials and flags, then loads the company, the current user and all staff into the
 * TelleLioApp statics, and finally starts a data sync and a chat hub connection. LogoutCurrentUser
 * is the reverse path: it may clear the signed-in flag, tells the server on a background thread,
 * and may delete the stored credentials. Times are stored as DateTime ticks in longs, and the
 * address list is stored as one JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SharedCore.Domain;
using TelleLio.Models.Enums;
using SharedCore.Helpers;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;
using SharedCore.AuthServices;
using SharedCore;
using Microsoft.AppCenter.Crashes;
using TelleLio.AndroidAdmin.Views.Acceptance;
using Android.Content;
using Android.Preferences;
using TelleLio.AndroidAdmin.Interfaces;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.Enums;
using TelleLio.AndroidAdmin.Views.Events;
using SharedCore.WebServices;
using SharedCore.Domain.Calendar;
using TelleLio.AndroidAdmin.Adapters;
using Android.Locations;
using Android.Views.InputMethods;
using SharedCore.DataServices.Implementation;

namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// All members are static and share one preference store. The key fields are public and
    /// mutable, and their string values are what is persisted, so changing a value leaves data
    /// saved under the old key unreachable.
    /// </summary>
    public class StaticPreferences
    {
        /// <summary>
        /// Keys for sign-in state, last-seen timestamps per content type, selected locations, saved
        /// addresses and the current and previous Firebase tokens.
        /// </summary>
        public static string userLoggedKey = "IsUserLoggedIn";
        public static string lastLoginMethod = "lastLoginMethod";
        public static string rememberMe = "rememberMe";
        public static string lastSeenActivities = "LastSeenDate_Activities";
        public static string lastSeenDatePhoto = "LastSeenDate_Photos";
        public static string lastSeenDateVideo = "LastSeenDate_Videos";
        public static string lastSeenDateBlog = "LastSeenDate_Blogs";
        public static string lastSeenDatePromo = "LastSeenDate_Promos";
        public static string serviceLocation = "serviceLocation";
        public static string classLocation = "classLocation";
        public static string homeLocation = "homeLocation";
        public static string savedAddresses = "savedAddresses";
        public static string firebase_previousToken = "firebase_previousToken";
        public static string firebase_currentToken = "firebase_currentToken";

        public static string forms_remindOnHome = "forms_remindOnHome";

        /// <summary>
        /// Keys for calendar sync settings, kept here beside the other preference keys.
        /// </summary>
        public static string apptSyncNOD = "apptSync_NumberOfDays";
        public static string lastCalendarSyncDateTicks = "lastCalendarSyncDateTicks";
        public static string allowCalendarSync = "allowCalendarSync";
        public static string promptedCalendarSync = "promptedCalendarSync";
        /// <summary>
        /// The key includes the company id, so each company keeps its own calendar id. For example,
        /// CompanyId 12 gives "eventCalendarID_12". TelleLioApp.Auth must be set before this is
        /// read.
        /// </summary>
        public static string eventCalendarID => "eventCalendarID_" + TelleLioApp.Auth.CompanyId.ToString();


        /// <summary>
        /// Returns false when the key has never been written, for example on a fresh install.
        /// </summary>
        public static bool IsUserLoggedIn(Context pCtx)
        {
            BIUserSettings currentUser = new BIUserSettings();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            return prefs.GetBoolean(userLoggedKey, false);
        }

        /// <summary>
        /// Deserializes whatever JSON string is stored under the literal key "User"; the initial
        /// new BIUser is discarded and replaced by the deserialization result.
        /// </summary>
        public static BIUser GetSavedUser(Context ctx)
        {
            BIUser currentUser = new BIUser();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ctx);
            currentUser = JsonConvert.DeserializeObject<BIUser>(prefs.GetString("User", ""));

            return currentUser;
        }

        /// <summary>
        /// Commit writes the cleared flag synchronously before the credentials are deleted through
        /// a LocalAuth built from the package name; only ctx affects what happens.
        /// </summary>
        public static void DeleteUser(Context ctx, string pUserName, string pPassword, APPUser pUser)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ctx);

            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(userLoggedKey, false);
            editor.Commit();

            LocalAuth auth = new LocalAuth(ctx.PackageName);
            auth.DeleteCredentials();
        }
        public static void LogoutCurrentUser(Context pCtx, LocalAuth pAuth)
        {
            // The flag is cleared only for a single saved account or a branded app; with several
            // accounts in a non-branded app it stays true.
            if (pAuth.NumberOfAccountsSaved() == 1 || SharedConfig.AppType == AppType.Branded)
            {
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
                ISharedPreferencesEditor editor = prefs.Edit();
                editor.PutBoolean(userLoggedKey, false);

                editor.Commit();
            }

            // The token is read on the calling thread before the background work starts, so the
            // server logout uses the token stored at this moment.
            string deviceID = StaticPreferences.GetCurrentFirebaseToken(pCtx);

            // The caller does not wait: the delegate runs on a new thread until its first await,
            // then continues on the thread pool. Any exception from the logout call or the chat
            // hub disconnect is only printed to the console and does not reach the caller.
            new Thread(async delegate () {
                try
                {
                    WebHandler wh = new WebHandler();
                    SvcReturn sr = await wh.Logout(pAuth, deviceID);

                    if(TelleLioApp.ChatHubProxy != null && TelleLioApp.ChatHubConnection != null)
                    {
                        await TelleLioApp.ChatHubProxy.Invoke("Disconnect");
                        TelleLioApp.ChatHubConnection.Stop();
                    }
                    
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }).Start();

            // Example: one saved account with remember-me on clears the flag above but keeps the
            // credentials here; two saved accounts keep the flag but delete this account's
            // credentials.
            if (pAuth.NumberOfAccountsSaved() > 1 || !RemembersLastUser(pCtx))
            { 
                pAuth.DeleteCredentials(pAuth.CompanyId, pAuth.UserName);
            }

        }


        /// <summary>
        /// Saves the credentials and the sign-in flags, then loads company, profile and staff data
        /// into TelleLioApp. Returns false if the stored user id does not match pUser, or if the
        /// company or the current user could not be loaded.
        /// </summary>
        public static async Task<bool> SetupOnLoginSuccess(Android.App.Activity pActivity, long pCompanyId, string pUserName,
            string pPassword, int pLoginMethod, APPUser pUser, bool pRememberMe)
        {
            // Starts true and is only ever set to false; a failed step does not stop the later
            // loading steps, all of which still run.
            bool success = true;
            // Credentials must be saved first, because the new LocalAuth created below reads them
            // back.
            new LocalAuth(pActivity.PackageName).SaveCredentials(pUserName, pPassword, pCompanyId, StaticHelper.GetDeviceID(), StaticHelper.GetScreenWidthPx(),
                    StaticHelper.GetDeviceType(), pUser, (int)LoginMethod.UsernamePassword);
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pActivity);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(userLoggedKey, true);
            editor.PutInt(lastLoginMethod, pLoginMethod);
            editor.PutBoolean(rememberMe, pRememberMe);
            editor.Commit();

            // Both location selections are reset to 0, the same value their getters return when
            // nothing is stored.
            SetServiceLocationId(pActivity, 0);
            SetClassLocationId(pActivity, 0);

            LocalAuth auth = new LocalAuth(pActivity.PackageName);
            // A reloaded user id that differs from pUser marks the sign-in as failed, but loading
            // carries on.
            if (auth.UserId != pUser.UserId)
            {
                success = false;
            }
            // Auth is set before any download; eventCalendarID and other readers of
            // TelleLioApp.Auth depend on it.
            TelleLioApp.Auth = auth;
            //reload the company and staff
            APPCompany comp = await DataHelper.DownloadCompanyData(auth);
            // Cleared before the null check so a company from an earlier session cannot survive a
            // failed download.
            TelleLioApp.CurrentCompany = null;

            if (comp != null)
            {
                TelleLioApp.CurrentCompany = comp;
            }

            if (TelleLioApp.CurrentCompany == null)
            {
                success = false;
            }

            // The profile is downloaded first so that the local read on the next line sees the
            // fresh data.
            await DataHelper.DownloadMyUserProfile(auth);

            APPUser user = await DataHelper.GetLocalUserData(auth);
            // Same pattern as the company: a failed local read leaves CurrentUser null instead of
            // the previous user.
            TelleLioApp.CurrentUser = null;

            if (user != null)
            {
                TelleLioApp.CurrentUser = user;
            }

            if (TelleLioApp.CurrentUser == null)
            {
                success = false;
            }

            APPUserService service = await APPUserService.NewService();
            // Staff means every user whose role is not CustomerUser, loaded with their children.
            List<APPUser> users = await service.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser, true);

            TelleLioApp.AllStaff = users;

            // Reuses the earlier editor to overwrite the true written above, so a failed setup
            // leaves the app marked as signed out.
            if (!success)
            {
                editor.PutBoolean(userLoggedKey, false);
                editor.Commit();
            }
            // Neither the sync nor the chat hub connection is awaited, and both start whether or
            // not the setup succeeded.
            DataHelper.SyncLocalData(auth, true);
            ThreadPool.QueueUserWorkItem(new WaitCallback(async (state) =>
            {
                TelleLioApp.ConnectToChatHub();
            }));


            return success;
        }

        /// <summary>
        /// Falls back to UsernamePassword when no method has been stored.
        /// </summary>
        public static int GetLastLoginMethod(Context pCtx)
        {
            int method = (int)(LoginMethod.UsernamePassword);

            BIUserSettings currentUser = new BIUserSettings();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            method = prefs.GetInt(lastLoginMethod, (int)(LoginMethod.UsernamePassword));

            return method;
        }

        public static bool RemembersLastUser(Context pCtx)
        {
            BIUserSettings currentUser = new BIUserSettings();
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            return prefs.GetBoolean(rememberMe, false);
        }

        /// <summary>
        /// Stores the current local time as ticks under the key for the given post type; any other
        /// PostTypeEnum value commits without writing anything.
        /// </summary>
        public static void SetLastSeenForGallery(Context pCtx, PostTypeEnum pType)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);

            ISharedPreferencesEditor editor = prefs.Edit();

            switch (pType)
            {
                case PostTypeEnum.Photo:
                    editor.PutLong(lastSeenDatePhoto, DateTime.Now.Ticks);
                    break;
                case PostTypeEnum.Promo:
                    editor.PutLong(lastSeenDatePromo, DateTime.Now.Ticks);
                    break;
                case PostTypeEnum.Video:
                    editor.PutLong(lastSeenDateVideo, DateTime.Now.Ticks);
                    break;
                case PostTypeEnum.Blog:
                    editor.PutLong(lastSeenDateBlog, DateTime.Now.Ticks);
                    break;
            }

            editor.Commit();
        }

        /// <summary>
        /// When a type was never marked as seen, the result is one day before now. For a
        /// PostTypeEnum value outside the four cases the result is simply DateTime.Now.
        /// </summary>
        public static DateTime GetLastSeenForGallery(Context pCtx, PostTypeEnum pType)
        {
            DateTime lastSeen = DateTime.Now;

            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);

            switch (pType)
            {
                case PostTypeEnum.Photo:
                    lastSeen = new DateTime(prefs.GetLong(lastSeenDatePhoto, DateTime.Now.AddDays(-1).Ticks));
                    break;
                case PostTypeEnum.Promo:
                    lastSeen = new DateTime(prefs.GetLong(lastSeenDatePromo, DateTime.Now.AddDays(-1).Ticks));
                    break;
                case PostTypeEnum.Video:
                    lastSeen = new DateTime(prefs.GetLong(lastSeenDateVideo, DateTime.Now.AddDays(-1).Ticks));
                    break;
                case PostTypeEnum.Blog:
                    lastSeen = new DateTime(prefs.GetLong(lastSeenDateBlog, DateTime.Now.AddDays(-1).Ticks));
                    break;
            }

            return lastSeen;
        }

        public static void SetLastSeenForActivities(Context pCtx)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutLong(lastSeenActivities, DateTime.Now.Ticks);
            editor.Commit();
        }
        /// <summary>
        /// Same one-day-back default as the gallery times when the key is missing.
        /// </summary>
        public static DateTime GetLastSeenForActivities(Context pCtx)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            return new DateTime(prefs.GetLong(lastSeenActivities, DateTime.Now.AddDays(-1).Ticks));
        }

        /// <summary>
        /// Apply writes the token asynchronously, while most setters in this class use Commit; the
        /// new value is visible to reads at once either way.
        /// </summary>
        public static void SetPreviousFirebaseToken(Context pCtx, string pOldToken)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(firebase_previousToken, pOldToken);
            editor.Apply();
        }
        public static string GetPreviousFirebaseToken(Context pCtx)
        {
            string token = "";
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            token = prefs.GetString(firebase_previousToken, "");
            return token;
        }
        public static void SetCurrentFirebaseToken(Context pCtx, string pToken)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(firebase_currentToken, pToken);
            editor.Apply();
        }
        /// <summary>
        /// Returns an empty string when no token is stored; LogoutCurrentUser passes this value to
        /// the server as the device id.
        /// </summary>
        public static string GetCurrentFirebaseToken(Context pCtx)
        {
            string token = "";
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            token = prefs.GetString(firebase_currentToken, "");
            return token;
        }

        /// <summary>
        /// A value of 0 is also what the getter returns when nothing is stored, so 0 stands for no
        /// chosen location.
        /// </summary>
        public static void SetServiceLocationId(Context pCtx, long pLocationId)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutLong(serviceLocation, pLocationId);
            editor.Commit();
        }
        public static long GetServiceLocationId(Context pCtx)
        {
            long locationId = 0;
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            locationId = prefs.GetLong(serviceLocation, 0);
            return locationId;
        }
        public static void SetClassLocationId(Context pCtx, long pLocationId)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutLong(classLocation, pLocationId);
            editor.Commit();
        }
        public static long GetClassLocationId(Context pCtx)
        {
            long locationId = 0;
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            locationId = prefs.GetLong(classLocation, 0);
            return locationId;
        }

        /// <summary>
        /// The reminder flag defaults to true when unset, so reminders apply until this is called
        /// once.
        /// </summary>
        public static void SetDoNotRemindFormsOnHome(Context pCtx)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(forms_remindOnHome, false);
            editor.Commit();
        }

        /// <summary>
        /// True only when a current user is loaded, has at least one incomplete form, and reminders
        /// have not been turned off; with no current user it returns false without reading the
        /// flag.
        /// </summary>
        public static bool ShouldRemindIncompleteForms(Context pCtx)
        {
            bool shouldRemind = false;

            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            if (TelleLioApp.CurrentUser != null)
            {
                if (TelleLioApp.CurrentUser.IncompleteFormsCount > 0 && prefs.GetBoolean(forms_remindOnHome, true))
                {
                    shouldRemind = true;
                }
            }

            return shouldRemind;
        }


        /// <summary>
        /// Adds the address unless one with the same Address1 and PostalCode is already saved;
        /// other fields are not compared, so a duplicate leaves the stored list as it was. Any
        /// exception, such as unreadable stored JSON, is swallowed and nothing is added.
        /// </summary>
        public static void TrySaveAddressToList(Context pCtx, APPAddress pItem)
        {
            List<APPAddress> list = new List<APPAddress>();
            try
            {
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
                ISharedPreferencesEditor editor = prefs.Edit();

                var json = prefs.GetString(savedAddresses, string.Empty);

                if (!string.IsNullOrEmpty(json))
                {
                    list = JsonConvert.DeserializeObject<List<APPAddress>>(json);

                    if (list.Where(x => x.Address1 == pItem.Address1 && x.PostalCode == pItem.PostalCode).Count() == 0)
                    {
                        list.Add(pItem);

                        var jsonList = JsonConvert.SerializeObject(list);

                        editor.PutString(savedAddresses, jsonList);
                    }
                }
                else
                {
                    list.Add(pItem);

                    var jsonList = JsonConvert.SerializeObject(list);

                    editor.PutString(savedAddresses, jsonList);
                }

                editor.Commit();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns an empty list when nothing is stored, when the JSON deserializes to null, or
        /// when it cannot be parsed.
        /// </summary>
        public static List<APPAddress> GetSavedAddresses(Context pCtx)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            List<APPAddress> list = new List<APPAddress>();

            try
            {
                var json = prefs.GetString(savedAddresses, string.Empty);

                if (!string.IsNullOrEmpty(json))
                {
                    var convertedList = JsonConvert.DeserializeObject<List<APPAddress>>(json);
                    if (convertedList != null)
                    {
                        list = convertedList;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return list;
        }
        /// <summary>
        /// Single throws when no saved address or more than one matches on Address1 and PostalCode;
        /// the exception is caught and the stored list stays unchanged.
        /// </summary>
        public static void TryRemoveAddressFromList(Context pCtx, APPAddress pItem)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            ISharedPreferencesEditor editor = prefs.Edit();
            List<APPAddress> list = new List<APPAddress>();

            try
            {
                var json = prefs.GetString(savedAddresses, string.Empty);

                if (!string.IsNullOrEmpty(json))
                {
                    var convertedList = JsonConvert.DeserializeObject<List<APPAddress>>(json);
                    if (convertedList != null)
                    {
                        list = convertedList;

                        APPAddress toRemove = list.Single(x => x.Address1 == pItem.Address1 && x.PostalCode == pItem.PostalCode);
                        list.Remove(toRemove);
                        var jsonList = JsonConvert.SerializeObject(list);
                        editor.PutString(savedAddresses, jsonList);
                        editor.Commit();

                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
