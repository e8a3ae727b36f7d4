/*
 * Shows a web page inside the app, under a themed toolbar, with a progress bar while pages load.
 * OpenActivity puts the title and URL into the launch Intent, and OnCreate reads them back by the
 * same keys. The URL is loaded with a header dictionary that holds the signed-in account's details
 * only when the URL begins with the portal endpoint. A nested WebViewClient keeps later navigation
 * inside the same WebView and shows or hides the progress bar around each page load.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using TelleLio.AndroidAdmin.Helpers;

namespace TelleLio.AndroidAdmin
{
	[Activity(Label = "Webview", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class AuthWebviewActivity : BaseActivity
	{
        /// <summary>
        /// The "title" and "url" extra keys must match the GetStringExtra calls in OnCreate.
        /// </summary>
        public static void OpenActivity(Context pCtx, string pPageTitle, string pUrl)
        {
            var intent = new Intent(pCtx, typeof(AuthWebviewActivity));
            intent.PutExtra("title", pPageTitle);
            intent.PutExtra("url", pUrl);

            pCtx.StartActivity(intent);
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			//Base Activity
			this.RegisterSubclass(this);

			//Set view
			SetContentView(Resource.Layout.layout_page_auth_webview);


            //Get page paramaters
            string pUrl = Intent.GetStringExtra("url");
            string pPageTitle = Intent.GetStringExtra("title");



			//Toolbar & Themeing
			ThemeHelper.ThemeSetting pTheme = TelleLioApp.Theme;

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.tbHeader);
			SetSupportActionBar(toolbar);
			toolbar.Title = pPageTitle;
			// The title is set on both the toolbar and the themed header label, so both show the
			// same text.
			ThemeTextView toobalTitle = FindViewById<ThemeTextView>(Resource.Id.tvHeaderTitle);
			toobalTitle.Type = LabelType.Subtitle;
			toobalTitle.Text = pPageTitle;
			ThemeHelper.SetViewColors(this, pTheme.NavBarColor, pTheme.NavBarTextColor, toolbar);

            //Go Back
            ImageView ivBack = FindViewById<ImageView>(Resource.Id.ivHeaderBack);
            ivBack.Clickable = true;
            ivBack.Enabled = true;
            // Tapping the back image finishes this activity and returns to the screen that
            // launched it.
            ivBack.Click += delegate
            {
                Finish();
            };

            WebView wvPage = FindViewById<WebView>(Resource.Id.wvPage);
            wvPage.Settings.JavaScriptEnabled = true;
            wvPage.Settings.LoadWithOverviewMode = true;
            wvPage.Settings.UseWideViewPort = true;
            wvPage.Settings.SetPluginState(Android.Webkit.WebSettings.PluginState.On);
            wvPage.Settings.AllowFileAccess = true;
            // The client looks up the progress bar through the activity, so it has to be created
            // after SetContentView.
            wvPage.SetWebViewClient(new AuthWebviewClient(this));

            // These entries are sent as extra HTTP request headers on the first load only, and the
            // match ignores letter case. A URL that is null or has a different prefix gets an
            // empty dictionary, so it loads with no extra headers.
            var dictionary = new System.Collections.Generic.Dictionary<string, string>();
            // The account's credentials go only to pages of the business portal's own host.
            if (pUrl != null && pUrl.StartsWith(SharedCore.SharedConfig.PortalEndpoint, StringComparison.OrdinalIgnoreCase))
            {
                dictionary.Add("username", TelleLioApp.Auth.UserName);
                dictionary.Add("password", TelleLioApp.Auth.Password);
                dictionary.Add("companyId", TelleLioApp.Auth.CompanyId.ToString());
            }

            wvPage.LoadUrl(pUrl, dictionary);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private class AuthWebviewClient : WebViewClient
        {
            public ProgressBar pbProgress;

            public AuthWebviewClient(AuthWebviewActivity pActivity)
            {
                pbProgress = pActivity.FindViewById<ProgressBar>(Resource.Id.pbProgress);
            }

            /// <summary>
            /// Returning true after loading the URL here keeps followed links in this WebView.
            /// These loads pass no header dictionary, so followed links carry none of the account
            /// headers.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                view.LoadUrl(url);
                return true;
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                // The progress bar is shown when each page starts loading and hidden again in
                // OnPageFinished.
                pbProgress.Visibility = ViewStates.Visible;
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                pbProgress.Visibility = ViewStates.Gone;
                base.OnPageFinished(view, url);
            }
        }
    }
}
