/*
 * Listens for incoming SMS and pulls out verification codes. Each message whose body contains the
 * appName string resource is treated as a verification SMS. Its last space-separated word is
 * broadcast locally under the verificationAction resource, with the code stored under the
 * intentVerificationCode extra key. Any other message is ignored, and parsing errors are logged
 * through MasterLogger.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Util;
using Java.Interop;
using SharedCore.Helper;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;

namespace TelleLio.AndroidNS.Services
{
    /// <summary>
    /// Only senders holding BROADCAST_SMS can deliver intents to this exported receiver.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Name = "com.selrario.android.BookIt.Services.BISmsService", Exported = true, Permission = "android.permission.BROADCAST_SMS")]
    [IntentFilter(new[] { "android.provider.Telephony.SMS_RECEIVED" })]
    public class BISmsService : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals("android.provider.Telephony.SMS_RECEIVED"))
            {
                try
                {
                    // One incoming SMS can arrive as several parts, and each part is checked on
                    // its own.
                    IList<SmsMessage> messages = Android.Provider.Telephony.Sms.Intents.GetMessagesFromIntent(intent);
                    foreach (var message in messages)
                    {
                        if (message != null)
                        {
                            // get incoming message 
                            string _Message = message.DisplayMessageBody;
                            // check here if message contains app name else it is not an sms for 2 fa verification
                            var searchStr = context.GetString(Resource.String.appName);
                            // string.Contains is case-sensitive, so the body must include the app
                            // name exactly as spelled in the resource.
                            if (_Message.Contains(searchStr))
                            {
                                var verificationParts = _Message.Split(' ');
                                // Takes the final word: "Your appName code is 123456" gives
                                // "123456". A body ending in a space gives an empty final word, so
                                // the code is "".
                                string verificationCode = verificationParts[verificationParts.Length - 1].Trim();

                                // Listeners must register for the same action resource and read
                                // the same extra-key resource to receive the code.
                                var verificationIntent = new Intent(context.GetString(Resource.String.verificationAction));
                                verificationIntent.PutExtra(context.GetString(Resource.String.intentVerificationCode), verificationCode);
                                Android.Support.V4.Content.LocalBroadcastManager.GetInstance(context).SendBroadcast(verificationIntent);

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MasterLogger.LogMsg("SMS On Receive Error", ex);
                }
            }
        }
    }
}
