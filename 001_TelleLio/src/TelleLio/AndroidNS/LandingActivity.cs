/*
 * The branded start screen for a signed-out user: a primary button opens login and a second button
 * opens registration. Both open on top of this screen, so back returns here.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BookItCore.AppLocalization;
using TelleLio.AndroidNS.backend;

namespace TelleLio.AndroidNS
{
    /// <summary>The branded app's first screen for a signed-out user: log in or register.</summary>
    [Activity(Theme = "@style/MyAppTheme")]
    public class LandingActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_landing);
            FindViewById<ThemeTextView>(Resource.Id.tvLandingTitle).Text = GetString(Resource.String.app_name);
            var btnLogin = FindViewById<LoadingButton>(Resource.Id.btnLandingLogin);
            // Setting IsPrimary restyles the button, filled with the theme's action colour.
            btnLogin.IsPrimary = true;
            btnLogin.Text = Labels.usr_loginBtn;
            btnLogin.Click += (s, e) => StartActivity(new Intent(this, typeof(LoginActivity)));
            var btnRegister = FindViewById<LoadingButton>(Resource.Id.btnLandingRegister);
            btnRegister.Text = Labels.menu_register;
            btnRegister.Click += (s, e) => StartActivity(new Intent(this, typeof(RegisterActivity)));
        }
    }
}
