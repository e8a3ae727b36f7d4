/*
 * Signs the user in with a numeric business id, a user name and a password. Login checks the
 * fields on the UI thread, then runs the server call and StaticPreferences.SetupOnLoginSuccess on
 * a thread-pool thread behind a loading dialog. Back on the UI thread it dismisses the dialog and
 * either alerts or opens Home. The forgot-password and register links open on top of this screen.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using BookItCore.AppLocalization;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Sign-in with the business id, user name and password; on success the session is set up and
    /// Home opens as a new task. Links lead to registration and account recovery.
    /// </summary>
    [Activity(Theme = "@style/MyAppTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class LoginActivity : BaseActivity
    {
        EditText txtCompany;
        EditText txtLogin;
        EditText txtPassword;
        CheckBox chkRemember;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_login);
            var theme = BookItApp.Theme;
            FindViewById<LinearLayout>(Resource.Id.llLogin).SetBackgroundColor(theme.LoginBackgroundColor);
            var title = FindViewById<ThemeTextView>(Resource.Id.tvLoginTitle);
            title.Type = LabelType.Title;
            title.Text = GetString(Resource.String.app_name);
            title.SetTextColor(theme.LoginTextColor);

            txtCompany = FindViewById<EditText>(Resource.Id.txtCompany);
            txtLogin = FindViewById<EditText>(Resource.Id.txtLogin);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            chkRemember = FindViewById<CheckBox>(Resource.Id.chkRemember);
            // Hints and the checkbox text are lowercased versions of the shared labels.
            txtCompany.Hint = Labels.common_businessId.ToLower();
            txtLogin.Hint = Labels.usr_username_placeholder.ToLower();
            txtPassword.Hint = Labels.usr_password_placeholder.ToLower();
            chkRemember.Text = Labels.usr_rememberMe.ToLower();

            var btnLogin = FindViewById<LoadingButton>(Resource.Id.btnLogin);
            btnLogin.IsPrimary = true;
            btnLogin.Text = Labels.usr_loginBtn;
            btnLogin.Click += (s, e) => Login();
            var btnFgtPwd = FindViewById<LoadingButton>(Resource.Id.btnFgtPwd);
            btnFgtPwd.IsTextLink = true;
            btnFgtPwd.Text = Labels.usr_forgotPassword.ToLower() + "?";
            btnFgtPwd.Click += (s, e) =>
            {
                // A business id that does not parse is passed as 0, since TryParse sets its output
                // to 0 on failure.
                long.TryParse(txtCompany.Text, out long companyId);
                RecoverAccountActivity.OpenActivity(this, companyId, "Email", "", "", null);
            };
            var btnRegister = FindViewById<LoadingButton>(Resource.Id.btnRegister);
            btnRegister.IsTextLink = true;
            btnRegister.Text = Labels.menu_register;
            btnRegister.Click += (s, e) => StartActivity(new Intent(this, typeof(RegisterActivity)));
        }

        void Login()
        {
            // An empty or non-numeric business id is rejected before any network call.
            if (!long.TryParse(txtCompany.Text, out long companyId))
            {
                this.Alert(Labels.usr_login_failed, Labels.common_invalidBusinessId);
                return;
            }
            // Field values are read here on the UI thread; the background work uses only these
            // copies.
            string username = txtLogin.Text;
            string password = txtPassword.Text;
            bool remember = chkRemember.Checked;
            // An empty user name or password shows an alert naming both fields and stops.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                this.Alert(Labels.usr_login_failed, Labels.usr_username_placeholder + " / " + Labels.usr_password_placeholder);
                return;
            }
            // The UI-thread block below dismisses this dialog in every outcome.
            var progress = this.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().Login(companyId, username, password, AccountHandler.GetFirebaseToken(), StaticHelper.GetDeviceType(), 1L);
                bool ready = false;
                if (ret != null && ret.Success)
                {
                    // Stored credentials are cleared and the session set up only after a
                    // successful server response; a failed login leaves them as they were.
                    new LocalAuth(Application.Context.PackageName).DeleteCredentials();
                    ready = await StaticPreferences.SetupOnLoginSuccess(this, companyId, username, password, 1, new APPUser(ret), remember);
                }
                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    // A null response counts as a connection problem, a failed one shows the
                    // server's message, and a failed session setup asks the user to try again
                    // later.
                    if (ret == null)
                    {
                        this.Alert(Labels.common_itsUsNotYou, Messages.common_connectionError_login);
                    }
                    else if (!ret.Success)
                    {
                        this.Alert(Labels.usr_login_failed, ret.Message);
                    }
                    else if (!ready)
                    {
                        this.Alert(Labels.usr_login_failed, Messages.common_pleaseTryAgainLater);
                    }
                    else
                    {
                        var home = new Intent(this, typeof(HomeActivity));
                        // ClearTask with NewTask removes the login and landing screens, so back
                        // from Home does not return to them.
                        home.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(home);
                    }
                });
            });
        }
    }
}
