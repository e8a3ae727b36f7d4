/*
 * Keeps the app's settings in the default shared preferences, and sets up or ends a signed-in
 * session. Every write goes through Edit, which commits synchronously; reads fall back to fixed
 * defaults, and last-seen dates are stored as DateTime ticks. SetupOnLoginSuccess stores the
 * account and the login flags, then fills BookItApp's company, user and staff and starts syncing
 * and the chat connection. LogoutCurrentUser signs out on a background thread and decides whether
 * the account's credentials are kept.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Preferences;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.Models.Enums;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>The app's settings kept in the default shared preferences, and the session set up at login.</summary>
    public static class StaticPreferences
    {
        /// <summary>
        /// These strings are the preference keys; renaming one makes values stored under the old
        /// key unreadable.
        /// </summary>
        public static string userLoggedKey = "IsUserLoggedIn";
        public static string lastLoginMethod = "lastLoginMethod";
        public static string rememberMe = "rememberMe";
        public static string lastSeenActivities = "LastSeenDate_Activities";
        public static string serviceLocation = "serviceLocation";
        public static string firebase_previousToken = "firebase_previousToken";
        public static string firebase_currentToken = "firebase_currentToken";
        public static string forms_remindOnHome = "forms_remindOnHome";

        static ISharedPreferences Prefs(Context pCtx) => PreferenceManager.GetDefaultSharedPreferences(pCtx);

        static void Edit(Context pCtx, Action<ISharedPreferencesEditor> pChange)
        {
            var editor = Prefs(pCtx).Edit();
            pChange(editor);
            // Commit writes before returning, so a read right after sees the change.
            editor.Commit();
        }

        public static bool IsUserLoggedIn(Context pCtx) => Prefs(pCtx).GetBoolean(userLoggedKey, false);

        public static bool RemembersLastUser(Context pCtx) => Prefs(pCtx).GetBoolean(rememberMe, false);

        /// <summary>
        /// Saves the account, then loads the company, the user's profile and the staff into
        /// BookItApp and starts the data sync and the chat connection. False (and logged out again)
        /// when the saved account, the company or the profile cannot be had.
        /// </summary>
        public static async Task<bool> SetupOnLoginSuccess(Android.App.Activity pActivity, long pCompanyId, string pUserName,
            string pPassword, int pLoginMethod, APPUser pUser, bool pRememberMe)
        {
            // Credentials are stored first so that the LocalAuth created below can read this
            // account back.
            new LocalAuth(pActivity.PackageName).SaveCredentials(pUserName, pPassword, pCompanyId, StaticHelper.GetDeviceID(), StaticHelper.GetScreenWidthPx(),
                StaticHelper.GetDeviceType(), pUser, (int)LoginMethod.UsernamePassword);
            Edit(pActivity, e =>
            {
                e.PutBoolean(userLoggedKey, true);
                e.PutInt(lastLoginMethod, pLoginMethod);
                e.PutBoolean(rememberMe, pRememberMe);
                // A new login resets the service location to 0, the same value
                // GetServiceLocationId returns when nothing is stored.
                e.PutLong(serviceLocation, 0);
            });

            var auth = new LocalAuth(pActivity.PackageName);
            BookItApp.Auth = auth;
            BookItApp.CurrentCompany = await DataHelper.DownloadCompanyData(auth);
            await DataHelper.DownloadMyUserProfile(auth);
            BookItApp.CurrentUser = await DataHelper.GetLocalUserData(auth);
            var userService = await APPUserService.NewService();
            BookItApp.AllStaff = await userService.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser, true);

            // Success needs the saved account to belong to the user the server returned, and both
            // the company and the local profile to have loaded.
            bool success = auth.UserId == pUser.UserId && BookItApp.CurrentCompany != null && BookItApp.CurrentUser != null;
            if (!success)
            {
                Edit(pActivity, e => e.PutBoolean(userLoggedKey, false));
            }
            // Syncing and the chat connection start even when setup failed; the chat connection is
            // queued on the thread pool and not awaited.
            DataHelper.SyncLocalData(auth, true);
            ThreadPool.QueueUserWorkItem(async state => await BookItApp.ConnectToChatHub());
            return success;
        }

        /// <summary>
        /// Signs the account out on the server and drops its saved credentials (kept for the next
        /// login when it is the only account and the user asked to be remembered).
        /// </summary>
        public static void LogoutCurrentUser(Context pCtx, LocalAuth pAuth)
        {
            // The logged-in flag is cleared only when a single account is saved or the app is
            // branded; otherwise it stays set.
            if (pAuth.NumberOfAccountsSaved() == 1 || SharedConfig.AppType == AppType.Branded)
            {
                Edit(pCtx, e => e.PutBoolean(userLoggedKey, false));
            }
            // The push token is read before queuing, so the background logout sends the token that
            // is current at this moment.
            string deviceId = GetCurrentFirebaseToken(pCtx);
            ThreadPool.QueueUserWorkItem(async state =>
            {
                try
                {
                    await new WebHandler().Logout(pAuth, deviceId);
                    BookItApp.ChatHubConnection?.Stop();
                }
                catch (Exception ex)
                {
                    // A failed server logout or chat stop is only written to the console.
                    Console.WriteLine(ex.Message);
                }
            });
            // Credentials are kept only when this is the one saved account and the user chose to
            // be remembered; both account counts are read before anything is deleted.
            if (pAuth.NumberOfAccountsSaved() > 1 || !RemembersLastUser(pCtx))
            {
                pAuth.DeleteCredentials(pAuth.CompanyId, pAuth.UserName);
            }
        }

        /// <summary>
        /// A post type member named X gives the key LastSeenDate_Xs.
        /// </summary>
        static string GalleryKey(PostTypeEnum pType) => "LastSeenDate_" + pType.ToString() + "s";

        public static void SetLastSeenForGallery(Context pCtx, PostTypeEnum pType)
        {
            Edit(pCtx, e => e.PutLong(GalleryKey(pType), DateTime.Now.Ticks));
        }

        /// <summary>When the user last looked at posts of the type; a day ago if never.</summary>
        public static DateTime GetLastSeenForGallery(this Context pCtx, PostTypeEnum pType)
        {
            // The fallback is computed at each read, so a value that was never set always reads as
            // one day before now.
            return new DateTime(Prefs(pCtx).GetLong(GalleryKey(pType), DateTime.Now.AddDays(-1).Ticks));
        }

        public static void SetLastSeenForActivities(Context pCtx)
        {
            Edit(pCtx, e => e.PutLong(lastSeenActivities, DateTime.Now.Ticks));
        }

        public static DateTime GetLastSeenForActivities(Context pCtx)
        {
            return new DateTime(Prefs(pCtx).GetLong(lastSeenActivities, DateTime.Now.AddDays(-1).Ticks));
        }

        public static void SetPreviousFirebaseToken(Context pCtx, string pOldToken)
        {
            Edit(pCtx, e => e.PutString(firebase_previousToken, pOldToken));
        }

        public static void SetCurrentFirebaseToken(Context pCtx, string pToken)
        {
            Edit(pCtx, e => e.PutString(firebase_currentToken, pToken));
        }

        public static string GetCurrentFirebaseToken(Context pCtx) => Prefs(pCtx).GetString(firebase_currentToken, "");

        public static void SetServiceLocationId(Context pCtx, long? pLocationId)
        {
            // Null is stored as 0, so a read cannot tell a cleared location from one never set.
            Edit(pCtx, e => e.PutLong(serviceLocation, pLocationId ?? 0));
        }

        public static long GetServiceLocationId(Context pCtx) => Prefs(pCtx).GetLong(serviceLocation, 0);

        public static void SetDoNotRemindFormsOnHome(Context pCtx)
        {
            Edit(pCtx, e => e.PutBoolean(forms_remindOnHome, false));
        }

        /// <summary>True while the user has incomplete forms and has not asked to stop the reminder.</summary>
        public static bool ShouldRemindIncompleteForms(Context pCtx)
        {
            // The preference defaults to true, so the reminder shows until
            // SetDoNotRemindFormsOnHome stores false; nothing here sets it back to true.
            return BookItApp.CurrentUser != null && BookItApp.CurrentUser.IncompleteFormsCount > 0 && Prefs(pCtx).GetBoolean(forms_remindOnHome, true);
        }
    }
}
