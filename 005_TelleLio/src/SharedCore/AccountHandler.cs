/*
 * Reacts to session and account events: an unauthorized or expired-token result for the signed-in
 * user shows one alert on the current activity. When that alert is dismissed, the user is logged
 * out and the login screen is started. Both session paths share one flag, guarded by a lock, so
 * only one such alert is on screen at a time. An out-of-date result opens the version prompt
 * activity with a store link unless that activity is already current. User and company updates
 * replace the cached app-wide copy only when they match the signed-in ids. The remaining helpers
 * read the push token and current user id, and report errors to App Center Crashes and the
 * console.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.ViewComponents;
using BookItCore;
using BookItCore.AppLocalization;
using Firebase.Iid;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;

namespace SharedCore
{
    public static class AccountHandler
    {
        public static string CustomUserAgentIdentifer = "Business";
        /// <summary>
        /// Shared by HandleUnauthorized and HandleTokenExpired, so only one of the two sign-out
        /// alerts is shown at a time. Each claims it under SessionAlertLock before posting its
        /// alert, and it is cleared when that alert is dismissed.
        /// </summary>
        static bool IsShowingSessionExpiredAlert = false;
        static bool IsShowingOutOfDatePrompt = false;
        static readonly object SessionAlertLock = new object();
        /// <summary>
        /// Checks and sets the shared flag under the lock, so only the first caller gets true. If
        /// an unauthorized and an expired-token failure arrive together, they produce a single
        /// alert. The flag is cleared again on dismissal, or when posting the alert fails.
        /// </summary>
        static bool TryClaimSessionAlert()
        {
            lock (SessionAlertLock)
            {
                if (IsShowingSessionExpiredAlert)
                {
                    return false;
                }
                IsShowingSessionExpiredAlert = true;
                return true;
            }
        }

        public static void HandleUnauthorized(LocalAuth pAuthUsed)
        {
            // Reads the auth stored for this package at call time, so the check below compares
            // against whoever is signed in now rather than the auth the failing request used.
            LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);

            if (auth != null)
            {
                // The id test runs first and short-circuits, so a failure for a user who is no
                // longer signed in is ignored and never takes the flag.
                if (pAuthUsed.UserId == auth.UserId && TryClaimSessionAlert())
                {
                    // Any exception while posting also releases the flag through the catch, so the
                    // flag is not left set with no alert on screen.
                    try
                    {
                        if (BookItApp.CurrentActivity != null)
                        {
                            // The alert is posted to the UI thread so this handler can be called
                            // from any thread. The flag is already claimed, so a second call
                            // arriving before this runs is turned away.
                            BookItApp.CurrentActivity.RunOnUiThread(() =>
                            {
                                IsShowingSessionExpiredAlert = true;
                                BookItApp.CurrentActivity.Alert(Labels.common_something_changed, Messages.common_error_relogin_credentials_not_matching, () =>
                                {
                                    // Released before logout, so a session failure after the user
                                    // signs in again can show its own alert.
                                    IsShowingSessionExpiredAlert = false;
                                    // Auth is read again at dismissal, since the stored session
                                    // may have changed while the alert was open.
                                    LocalAuth pUpdatedAuth = new LocalAuth(BookItApp.CurrentActivity.ApplicationContext.PackageName);
                                    StaticPreferences.LogoutCurrentUser(BookItApp.CurrentActivity, pUpdatedAuth);
                                    var intent = new Intent(BookItApp.CurrentActivity, typeof(LoginActivity));
                                    // NewTask lets the login screen start from the
                                    // application-level activity reference, and ClearTop removes
                                    // activities above an existing login instance.
                                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                    BookItApp.CurrentActivity.StartActivity(intent);
                                });
                            });
                        }
                        else
                        {
                            // With no activity to host the alert, the claim is released so the
                            // next failure can try again.
                            IsShowingSessionExpiredAlert = false;
                        }
                    }
                    catch (Exception) { IsShowingSessionExpiredAlert = false; }
                }
            }
        }

        /// <summary>
        /// Same flow as HandleUnauthorized, differing only in the alert title and message. Both
        /// take the same claim, so at most one of the two alerts is showing.
        /// </summary>
        public static void HandleTokenExpired(LocalAuth pAuthUsed)
        {
            LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);

            if (auth != null)
            {
                if (pAuthUsed.UserId == auth.UserId && TryClaimSessionAlert())
                {
                    try
                    {
                        if (BookItApp.CurrentActivity != null)
                        {
                            BookItApp.CurrentActivity.RunOnUiThread(() =>
                            {
                                IsShowingSessionExpiredAlert = true;
                                BookItApp.CurrentActivity.Alert(Labels.common_sessionExpired, Messages.common_sessionExpired, () =>
                                {
                                    IsShowingSessionExpiredAlert = false;
                                    LocalAuth pUpdatedAuth = new LocalAuth(BookItApp.CurrentActivity.ApplicationContext.PackageName);
                                    StaticPreferences.LogoutCurrentUser(BookItApp.CurrentActivity, pUpdatedAuth);
                                    var intent = new Intent(BookItApp.CurrentActivity, typeof(LoginActivity));
                                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                    BookItApp.CurrentActivity.StartActivity(intent);
                                });
                            });
                        }
                        else
                        {
                            IsShowingSessionExpiredAlert = false;
                        }
                    }
                    catch (Exception) { IsShowingSessionExpiredAlert = false; }
                }
            }
        }

        public static void HandleOutOfDate()
        {
            if (BookItApp.CurrentActivity != null)
            {
                // Repeat calls are filtered only by the activity-type check inside, which runs on
                // the UI thread after the post.
                BookItApp.CurrentActivity.RunOnUiThread(() =>
                {
                    // If we are already on the VersionPromptActivity, don't do anything here
                    if (!(BookItApp.CurrentActivity is VersionPromptActivity))
                    {
                        string appstoreLink = "";
                        if (!String.IsNullOrEmpty("https://play.google.com/store/apps/details?id=com.example.bookings.android"))
                        {
                            appstoreLink = "https://play.google.com/store/apps/details?id=com.example.bookings.android";
                        }

                        // Opens the prompt on top of whichever activity is current, passing the
                        // Play Store link chosen above.
                        VersionPromptActivity.OpenActivity(BookItApp.CurrentActivity, appstoreLink);
                    }
                });
            }
        }

        /// <summary>
        /// Takes an updated user and caches it as BookItApp.CurrentUser only when its id equals the
        /// signed-in user's; updates for other users are dropped.
        /// </summary>
        public static void HandleCurrentUserUpdate(APPUser pItem)
        {
            LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);

            if (auth != null && auth.UserId == pItem.UserId)
            {
                BookItApp.CurrentUser = pItem;
            }
        }

        /// <summary>
        /// Same rule as HandleCurrentUserUpdate, keyed on CompanyId, for BookItApp.CurrentCompany.
        /// </summary>
        public static void HandleCurrentCompanyUpdate(APPCompany pItem)
        {
            LocalAuth auth = new LocalAuth(Android.App.Application.Context.PackageName);

            if (auth != null && auth.CompanyId == pItem.CompanyId)
            {
                BookItApp.CurrentCompany = pItem;
            }
        }

        internal static string GetFirebaseToken()
        {
            // The token last saved in preferences is the fallback result if the Firebase call
            // below throws.
            string refreshedToken = StaticPreferences.GetCurrentFirebaseToken(Android.App.Application.Context);

            try
            {
                // If this returns null or empty without throwing, that value is returned and
                // preferences keep the old token; only a non-empty token is saved back.
                refreshedToken = FirebaseInstanceId.Instance.Token;
                if (!String.IsNullOrEmpty(refreshedToken) && refreshedToken != null)
                {
                    StaticPreferences.SetCurrentFirebaseToken(Android.App.Application.Context, refreshedToken);
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); Console.WriteLine(ex); }

            return refreshedToken;
        }

        /// <summary>
        /// Returns 0 when no auth is loaded, so 0 stands for no signed-in user.
        /// </summary>
        internal static long GetCurrentUserId()
        {
            long userId = 0;
            if (BookItApp.Auth != null)
            {
                userId = BookItApp.Auth.UserId;
            }
            return userId;
        }

        //=== Error Handling ===

        public static void LogError(Exception ex)
        {
            // Reports to App Center Crashes and the console. A failure in reporting is swallowed,
            // so logging never throws into the caller.
            try
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
            }
            catch (Exception) { }
        }
    }
}
