/*
 * Confirms a newly registered account with its activation code and, once the server accepts the
 * code, signs in and passes the session to StaticPreferences before opening Home. The username,
 * password and company id arrive as intent extras and are reused for the resend, activation and
 * login calls. Network work runs on the thread pool, and every result is shown through
 * RunOnUiThread. A CodeReceiver listening for the verification action on the local broadcast fills
 * the code field and starts activation on its own. It stays registered from OnCreate until
 * OnDestroy.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using BookItCore.AppLocalization;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Activates a new account with the code the server sent (typed, or read from the SMS by
    /// BISmsService), then signs in with the credentials RegisterActivity passed and opens Home.
    /// </summary>
    [Activity(Label = "Activation", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class ActivationActivity : BaseActivity
    {
        EditText etCode;
        LoadingButton btnActivate;
        CodeReceiver mCodeReceiver;
        /// <summary>
        /// Credentials from the intent, sent unchanged to ResendActivation, Activate and Login.
        /// </summary>
        string mUserName, mPassword;
        long mCompanyId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_activation);

            mUserName = Intent.GetStringExtra("username");
            mPassword = Intent.GetStringExtra("password");
            // A missing extra leaves the company id at 0, and that 0 is then sent to every call.
            mCompanyId = Intent.GetLongExtra("companyId", 0);

            var title = FindViewById<ThemeTextView>(Resource.Id.tvActivationTitle);
            title.Type = LabelType.Title;
            title.Text = Labels.widget_EnterCode + " " + mUserName;
            etCode = FindViewById<EditText>(Resource.Id.etActivationCode);

            btnActivate = FindViewById<LoadingButton>(Resource.Id.btnActivate);
            btnActivate.IsPrimary = true;
            btnActivate.Text = Labels.common_confirmBtn;
            btnActivate.Click += delegate { Activate(); };

            var btnResend = FindViewById<LoadingButton>(Resource.Id.btnResendCode);
            btnResend.IsTextLink = true;
            btnResend.Text = Labels.recoverAccount_sendnew;
            btnResend.Click += delegate
            {
                // The resend result is checked for null as well as Success. A null result means
                // there was no response, so the connection-error text is shown.
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var ret = await new WebHandler().ResendActivation(mCompanyId, mUserName, mPassword);
                    RunOnUiThread(() =>
                    {
                        if (ret != null && ret.Success) this.ToastMessage(Labels.common_submitted, ToastMessageStatus.Success);
                        else this.Alert(Labels.common_requestFailed, ret?.Message ?? Messages.common_connectionError_message);
                    });
                });
            };

            mCodeReceiver = new CodeReceiver(this);
            // Registered here and unregistered only in OnDestroy, so the receiver stays live while
            // the screen is paused and a code that arrives then is still applied.
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(mCodeReceiver, new IntentFilter(GetString(Resource.String.verificationAction)));
        }

        protected override void OnDestroy()
        {
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(mCodeReceiver);
            base.OnDestroy();
        }

        void Activate()
        {
            // The code must parse as a whole number. An empty field or "12 34" fails with an
            // alert, and "0123" is sent as 123.
            if (!long.TryParse(etCode.Text, out long code))
            {
                this.Alert(Labels.common_error, Labels.widget_EnterCode);
                return;
            }
            btnActivate.ShowLoading();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var handler = new WebHandler();
                var ret = await handler.Activate(mCompanyId, mUserName, mPassword, code);
                bool ready = false;
                if (ret != null && ret.Success)
                {
                    // Login is tried only after a successful activation. The ready flag stays
                    // false if either login or setup fails.
                    var login = await handler.Login(mCompanyId, mUserName, mPassword, AccountHandler.GetFirebaseToken(), StaticHelper.GetDeviceType(), 1L);
                    if (login != null && login.Success)
                    {
                        ready = await StaticPreferences.SetupOnLoginSuccess(this, mCompanyId, mUserName, mPassword, 1, new APPUser(login), true);
                    }
                }
                RunOnUiThread(() =>
                {
                    btnActivate.HideLoading();
                    // Outcomes are checked in order: no response, rejection with the server's
                    // message, activated but login or setup failed (the login screen opens so the
                    // user can sign in by hand), or ready.
                    if (ret == null)
                    {
                        this.Alert(Labels.common_itsUsNotYou, Messages.common_connectionError_login);
                    }
                    else if (!ret.Success)
                    {
                        this.Alert(Labels.common_requestFailed, ret.Message);
                    }
                    else if (!ready)
                    {
                        StartActivity(new Intent(this, typeof(LoginActivity)));
                        Finish();
                    }
                    else
                    {
                        var home = new Intent(this, typeof(HomeActivity));
                        // ClearTask together with NewTask empties the back stack, so Back from
                        // Home does not return to activation.
                        home.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(home);
                    }
                });
            });
        }

        class CodeReceiver : BroadcastReceiver
        {
            readonly ActivationActivity mActivity;
            public CodeReceiver(ActivationActivity pActivity) { mActivity = pActivity; }

            public override void OnReceive(Context context, Intent intent)
            {
                // The field is filled first because Activate reads the code from etCode. An extra
                // that cannot be parsed ends in the same alert as a mistyped code.
                mActivity.etCode.Text = intent.GetStringExtra(context.GetString(Resource.String.intentVerificationCode));
                mActivity.Activate();
            }
        }
    }
}
