using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using BookItCore.AppLocalization;
using SharedCore.AuthServices;
using SharedCore.WebServices;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Last step of account recovery: shows the recovered account and sets its new password with
    /// the verified code as the token; then back to the login.
    /// </summary>
    [Activity(Label = "Recover Account", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class UpdateRecoveredAccountActivity : BaseActivity
    {
        public static void OpenActivity(Activity pCtx, long pCompanyId, long pUserId, string pUserName, string pEmail, string pPhoneMask,
            string pCountryCode, string pPhoneNumber, string pRecoveryMethod, long pCode)
        {
            var i = new Intent(pCtx, typeof(UpdateRecoveredAccountActivity));
            i.PutExtra("companyId", pCompanyId);
            i.PutExtra("userId", pUserId);
            i.PutExtra("userName", pUserName);
            i.PutExtra("email", pEmail);
            i.PutExtra("phone", pCountryCode + " " + pPhoneNumber);
            i.PutExtra("recoveryMethod", pRecoveryMethod);
            i.PutExtra("code", pCode);
            pCtx.StartActivity(i);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_update_recovered_account);

            long companyId = Intent.GetLongExtra("companyId", 0);
            string userName = Intent.GetStringExtra("userName");
            long code = Intent.GetLongExtra("code", 0);

            var title = FindViewById<ThemeTextView>(Resource.Id.tvRecoveredTitle);
            title.Type = LabelType.Title;
            title.Text = Labels.widget_RecoverAccount;
            FindViewById<ThemeTextView>(Resource.Id.tvRecoveredUserName).Text = userName;
            FindViewById<ThemeTextView>(Resource.Id.tvRecoveredContact).Text =
                Intent.GetStringExtra("recoveryMethod") == "Email" ? Intent.GetStringExtra("email") : Intent.GetStringExtra("phone");

            var etNew = FindViewById<EditText>(Resource.Id.etNewPassword);
            var etConfirm = FindViewById<EditText>(Resource.Id.etConfirmPassword);
            etNew.Hint = Labels.usr_password;
            etConfirm.Hint = Labels.usr_confirmPassword;

            var btnSave = FindViewById<LoadingButton>(Resource.Id.btnSave);
            btnSave.IsPrimary = true;
            btnSave.Text = Labels.recoverAccount_access;
            btnSave.Click += delegate
            {
                var valid = SharedCore.Helpers.PasswordHelper.ValidatePassword(etNew.Text, etConfirm.Text);
                if (!valid.Success)
                {
                    this.Alert(Labels.common_error, valid.Message);
                    return;
                }
                string newPw = etNew.Text;
                var auth = new LocalAuth(PackageName) { UserName = userName };
                auth.CompanyId = companyId;
                btnSave.ShowLoading();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var ret = await new WebHandler().ChangePassword(auth, code.ToString(), "", newPw);
                    RunOnUiThread(() =>
                    {
                        btnSave.HideLoading();
                        if (ret != null && ret.Success)
                        {
                            var login = new Intent(this, typeof(LoginActivity));
                            login.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                            StartActivity(login);
                        }
                        else
                        {
                            this.Alert(Labels.common_requestFailed, ret?.Message ?? Messages.common_connectionError_message);
                        }
                    });
                });
            };
        }
    }
}
