using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using BookItCore.AppLocalization;
using SharedCore.WebServices;
using TelleLio.AndroidNS.backend;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Shown when the server answers that the app is out of date: a link to the store listing.
    /// The version is rechecked on each resume, so coming back after updating closes the prompt.
    /// </summary>
    [Activity(Label = "Version Update", Theme = "@style/MyAppTheme")]
    public class VersionPromptActivity : BaseActivity
    {
        public static void OpenActivity(Context pCtx, string pLink)
        {
            Intent intent = new Intent(pCtx, typeof(VersionPromptActivity));
            // The prompt replaces the task, so the user cannot go back past it.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtra("link", pLink);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.layout_version);

            string link = Intent.GetStringExtra("link");
            if (string.IsNullOrWhiteSpace(link))
                link = "https://play.google.com/store/apps/details?id=" + PackageName;
            else if (!link.StartsWith("http://") && !link.StartsWith("https://"))
                link = "http://" + link;

            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.layout_version_title_textview);
            tvTitle.Text = Labels.common_version_updateAvailable.ToUpper();
            tvTitle.Type = LabelType.SubtitleText;
            FindViewById<ThemeTextView>(Resource.Id.layout_version_message_textview).Text = Messages.common_version_updatePrompt;

            var btnUpdate = FindViewById<LoadingButton>(Resource.Id.layout_version_update_button);
            btnUpdate.IsPrimary = true;
            btnUpdate.Text = Labels.common_version_upgradeNow.ToUpper();
            btnUpdate.Visibility = ViewStates.Visible;
            btnUpdate.Click += (s, e) => StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)));
        }

        protected override async void OnResume()
        {
            base.OnResume();
            long companyId = BookItApp.CurrentCompany?.CompanyId ?? 0;
            var resp = await WebHandler.Instance.CheckVersion(companyId, BookItApp.Auth, false);
            if (resp != null && resp.Success)
                Finish();
        }
    }
}
