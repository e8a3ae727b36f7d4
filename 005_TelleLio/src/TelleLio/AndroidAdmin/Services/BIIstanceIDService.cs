/*
 * Reacts to Firebase instance-id refreshes by keeping the previous and current push tokens in
 * preferences and reporting the change to the server. Nothing happens when the current token
 * equals the stored one. Otherwise, the server is updated only if both the saved LocalAuth and the
 * preferences say the user is logged in. A branded app updates the main account only; other app
 * types update every saved account, or the main account when there is no saved-account list.
 * Exceptions in the synchronous part are logged. The queued work runs outside this try block.
 */
using System;
using System.Threading;
using Android.App;
using TelleLio.AndroidAdmin;
using TelleLio.AndroidAdmin.Helpers;
using Firebase.Iid;
using SharedCore;
using SharedCore.AuthServices;
using Xamarin.Auth;

namespace TelleLio.AndroidAdmin.Services
{
    /// <summary>
    /// Registered under a fixed Java service name and bound to the Firebase INSTANCE_ID_EVENT
    /// action.
    /// </summary>
    [Service(Name = "com.selrario.BookIt.AndroidNS.Services.BIInstanceIDService"), IntentFilter(new[]
      {
         "com.google.firebase.INSTANCE_ID_EVENT"
      })]
    public class BIIstanceIDService : FirebaseInstanceIdService
    {

        public override void OnTokenRefresh()
        {
            try
            {
                string oldToken = StaticPreferences.GetCurrentFirebaseToken(this);
                string newToken = FirebaseInstanceId.Instance.Token;

                // If the stored token is null, Equals throws, the catch logs the error, and
                // nothing is saved or sent.
                if (oldToken.Equals(newToken))
                {
                    return;
                }

                // The old token is saved as the previous token before the current one is
                // overwritten, so both are still known when the server is told about the change.
                StaticPreferences.SetPreviousFirebaseToken(this, oldToken);
                StaticPreferences.SetCurrentFirebaseToken(this, newToken);

                var mainAuth = new LocalAuth(Application.Context.PackageName);
                if (mainAuth != null && mainAuth.IsLoggedIn() && StaticPreferences.IsUserLoggedIn((Application.Context)))
                {
                     // Server calls run on a thread-pool thread so the callback returns without
                     // waiting for them. Exceptions thrown there after an await are not caught by
                     // the surrounding try.
                     ThreadPool.QueueUserWorkItem(async (object state) =>
                    {
                        if (SharedConfig.AppType == AppType.Branded)
                        {
                            SharedCore.WebServices.WebHandler handler = new SharedCore.WebServices.WebHandler();
                            await handler.UpdateDeviceId(mainAuth, oldToken, newToken);
                        }
                        else
                        {
                            var accounts = mainAuth.GetAllSavedAccounts();
                            if (accounts != null)
                            {
                                // Each saved account gets its own LocalAuth and WebHandler. The
                                // awaits run one after another, so the accounts are updated in
                                // sequence.
                                foreach (Account savedAccount in accounts)
                                {
                                    var tmpAuth = new LocalAuth(savedAccount);
                                    if (tmpAuth != null)
                                    {
                                        SharedCore.WebServices.WebHandler handler = new SharedCore.WebServices.WebHandler();
                                        await handler.UpdateDeviceId(tmpAuth, oldToken, newToken);
                                    }
                                }
                            }
                            else
                            {
                                SharedCore.WebServices.WebHandler handler = new SharedCore.WebServices.WebHandler();
                                await handler.UpdateDeviceId(mainAuth, oldToken, newToken);
                            }
                        }
                    });
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}
