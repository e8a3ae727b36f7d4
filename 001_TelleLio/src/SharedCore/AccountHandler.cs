/*
 * Tracks the signed-in account's session and keeps the app-wide state in BookItApp in step with
 * it. LogoutCurrentAccount either sends the user to a landing or login screen or switches to
 * another saved account, reloads that account's company, user and staff, and restarts
 * HomeActivity. HandleUnauthorized and HandleTokenExpired use the IsShowingSessionExpiredAlert
 * flag so that only one alert is on screen at a time, and they log out when that alert is
 * dismissed. The remaining methods refresh the cached user or company when an update matches the
 * stored account, open the version prompt, cache the Firebase token, and report errors.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using TelleLio.AndroidNS;
using TelleLio.AndroidNS.Helpers;
using BookItCore.AppLocalization;
using Firebase.Iid;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace SharedCore
{
    public static class AccountHandler
    {
        public static string CustomUserAgentIdentifer = string.Empty;
        /// <summary>
        /// Keeps a second session alert from opening while one is on screen. HandleUnauthorized
        /// claims it under SessionAlertLock before posting its alert.
        /// </summary>
        static bool IsShowingSessionExpiredAlert = false;
        /// <summary>
        /// Guards only the check-and-set in TryClaimSessionAlert. The flag is reset without this
        /// lock.
        /// </summary>
        static readonly object SessionAlertLock = new object();
        /// <summary>
        /// Returns true only to the caller that finds the flag clear, and sets it in the same
        /// locked step. Until a handler clears the flag again (when the alert is dismissed, when
        /// there is no activity, or when an exception is caught), every later caller gets false.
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
        public static void LogoutCurrentAccount(Activity pContext)
        {
            var auth = new LocalAuth(pContext.ApplicationContext.PackageName);
            // Branded apps always go to LandingActivity, however many accounts are saved.
            if (SharedConfig.AppType == AppType.Branded)
            {
                StaticPreferences.LogoutCurrentUser(pContext, auth);
                var intent = new Android.Content.Intent(pContext, typeof(LandingActivity));
                // ClearTask together with NewTask makes the started activity the only one in a
                // fresh task, so Back cannot return to screens of the logged-out account.
                intent.SetFlags(Android.Content.ActivityFlags.ClearTask | Android.Content.ActivityFlags.NewTask);
                pContext.StartActivity(intent);
            }
            else
            {
                // The count is read before logout removes the current account. A count of 1
                // therefore means no saved account is left afterwards.
                int accountNumber = auth.NumberOfAccountsSaved();

                //remove this one from list
                StaticPreferences.LogoutCurrentUser(pContext, auth);
                if (accountNumber == 1)
                {
                    //Go to Login
                    var intent = new Android.Content.Intent(pContext, typeof(LoginActivity));
                    intent.SetFlags(Android.Content.ActivityFlags.ClearTask | Android.Content.ActivityFlags.NewTask);
                    pContext.StartActivity(intent);
                }
                else
                {
                    // The dialog stays open while the next account loads on a worker thread, and
                    // it is dismissed in the UI-thread callback below.
                    var progress = TelleLio.AndroidNS.Helpers.StaticHelper.GetLoadingDialog(pContext);
                    //Log in using the next saved login credentials
                    auth.SwitchAccountsToFirst();
                    // Rebuilt after SwitchAccountsToFirst so that the work below uses the account
                    // that was just selected instead of the one that logged out.
                    auth = new LocalAuth(pContext.ApplicationContext.PackageName);
                    ThreadPool.QueueUserWorkItem(async delegate
                    {
                        //Update the active user and the active company
                        BookItApp.Auth = auth;
                        // Company, user and staff are loaded in sequence with the new auth, and
                        // each is stored in BookItApp before HomeActivity starts.
                        APPCompany company = await DataHelper.GetCompany(auth);
                        BookItApp.CurrentCompany = company;
                        var user = await DataHelper.GetLocalUserData(auth);
                        BookItApp.CurrentUser = user;
                        var userService = await APPUserService.NewService();
                        // The staff list is every user whose role is not CustomerUser.
                        var allStaffResults = await userService.GetAllWithChildren(x => x.RoleId != TelleLio.Models.Enums.Roles.CustomerUser, true);
                        BookItApp.AllStaff = allStaffResults;
                        // This code runs on a thread-pool thread, so dismissing the dialog and
                        // starting the activity have to be posted to the UI thread.
                        pContext.RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                            //Restart the application by navigating back to the HomeActivity with a Head state of NEW_TASK
                            var intent = new Android.Content.Intent(pContext, typeof(HomeActivity));
                            intent.SetFlags(Android.Content.ActivityFlags.ClearTask
                                            | Android.Content.ActivityFlags.NewTask);
                            pContext.StartActivity(intent);
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Acts only when the auth that got the unauthorized result has the same UserId as the
        /// stored account. A late response for an account that has since been switched out
        /// therefore does not log out the current one, and a second call is ignored while an alert
        /// is claimed.
        /// </summary>
        public static void HandleUnauthorized(LocalAuth pAuthUsed)
        {
            var auth = new LocalAuth(Application.Context.PackageName);
            if (auth != null && pAuthUsed.UserId == auth.UserId && TryClaimSessionAlert())
            {
                try
                {
                    // With no current activity there is nowhere to show the alert, so the claim is
                    // released and a later call can try again.
                    if (BookItApp.CurrentActivity != null)
                    {
                        BookItApp.CurrentActivity.RunOnUiThread(() =>
                        {
                            IsShowingSessionExpiredAlert = true;
                            // The dismiss callback clears the flag first and then logs out from
                            // whichever activity is current at that moment.
                            BookItApp.CurrentActivity.Alert(Labels.common_something_changed, Messages.common_error_relogin_credentials_not_matching, () =>
                            {
                                IsShowingSessionExpiredAlert = false;
                                LogoutCurrentAccount(BookItApp.CurrentActivity);
                            });
                        });
                    }
                    else
                    {
                        IsShowingSessionExpiredAlert = false;
                    }
                }
                catch (Exception)
                {
                    // If posting the alert throws, the claim is released so that future session
                    // alerts are not blocked permanently.
                    IsShowingSessionExpiredAlert = false;
                }
            }
        }
        /// <summary>
        /// Follows the same claim, alert and logout flow as HandleUnauthorized, but shows the
        /// session-expired texts.
        /// </summary>
        public static void HandleTokenExpired(LocalAuth pAuthUsed)
        {
            var auth = new LocalAuth(Application.Context.PackageName);
            if (auth != null && pAuthUsed.UserId == auth.UserId && TryClaimSessionAlert())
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
                                LogoutCurrentAccount(BookItApp.CurrentActivity);
                            });
                        });
                    }
                    else
                    {
                        IsShowingSessionExpiredAlert = false;
                    }
                }
                catch (Exception)
                {
                    IsShowingSessionExpiredAlert = false;
                }
            }
        }
        /// <summary>
        /// Opens the version prompt on the UI thread. The link is the current company's
        /// AndroidAppLink, or empty when there is no company or no link.
        /// </summary>
        public static void HandleOutOfDate()
        {
            if (BookItApp.CurrentActivity != null)
            {
                BookItApp.CurrentActivity.RunOnUiThread(() =>
                {
                    // The check runs inside the UI callback so that repeated calls do not stack
                    // prompts on top of VersionPromptActivity.
                    if (!(BookItApp.CurrentActivity is VersionPromptActivity))
                    {
                        string appLink = "";
                        if (BookItApp.CurrentCompany != null && !string.IsNullOrEmpty(BookItApp.CurrentCompany.AndroidAppLink))
                        {
                            appLink = BookItApp.CurrentCompany.AndroidAppLink;
                        }

                        VersionPromptActivity.OpenActivity(BookItApp.CurrentActivity, appLink);
                    }
                });
            }
        }
        /// <summary>
        /// An update for any user other than the stored account's user is ignored.
        /// </summary>
        public static void HandleCurrentUserUpdate(APPUser pItem)
        {
            var auth = new LocalAuth(Application.Context.PackageName);
            if (auth != null && auth.UserId == pItem.UserId)
            {
                BookItApp.CurrentUser = pItem;
            }
        }
        /// <summary>
        /// The cached company is replaced only when the CompanyId matches the stored account.
        /// </summary>
        public static void HandleCurrentCompanyUpdate(APPCompany pItem)
        {
            var auth = new LocalAuth(Application.Context.PackageName);
            if (auth != null && auth.CompanyId == pItem.CompanyId)
            {
                BookItApp.CurrentCompany = pItem;
            }
        }
        /// <summary>
        /// Starts from the token saved in preferences, then overwrites it with the live Firebase
        /// token, which is saved only when it is non-empty. The saved value is returned only when
        /// reading the live token throws; if the live token is null or empty, that value is
        /// returned.
        /// </summary>
        internal static string GetFirebaseToken()
        {
            string result = StaticPreferences.GetCurrentFirebaseToken(Application.Context);
            try
            {
                result = FirebaseInstanceId.Instance.Token;

                if (!string.IsNullOrEmpty(result) && result != null)
                {
                    StaticPreferences.SetCurrentFirebaseToken(Application.Context, result);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return result;
        }
        /// <summary>
        /// Returns 0 when no auth is set.
        /// </summary>
        internal static long GetCurrentUserId()
        {
            long result = 0;
            if (BookItApp.Auth != null)
            {
                result = BookItApp.Auth.UserId;
            }
            return result;
        }
        /// <summary>
        /// Reports to App Center Crashes and writes to the console. Any exception thrown while
        /// reporting is swallowed, so logging never throws to the caller.
        /// </summary>
        public static void LogError(Exception ex)
        {
            try
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                Console.WriteLine(ex);
            }
            catch (Exception)
            {
            }
        }
    }
}
