/*
 * Shows a web page inside the app, with a themed toolbar title and a back button that closes the
 * screen. Callers go through OpenActivity, which passes the title and URL as intent extras.
 * OnCreate reads them, styles the toolbar and sets up the WebView. It attaches a client that keeps
 * navigation inside the view and shows a progress bar while pages load. The account's credentials
 * are sent as request headers on the first load only when the URL begins with the portal endpoint.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Content;
using static TelleLio.AndroidNS.Helpers.ThemeHelper;
using Android.Graphics;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.backend;
using System.Collections.Generic;

namespace TelleLio.AndroidNS
{
	[Activity(Label = "AuthWebview", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class AuthWebviewActivity : BaseActivity
	{
		private class AuthWebviewClient : WebViewClient
		{
			public ProgressBar pbProgress;

			/// <summary>
			/// Looks up the bar in the activity's content view, so the client must be created after
			/// SetContentView, as OnCreate does.
			/// </summary>
			public AuthWebviewClient(AuthWebviewActivity pActivity)
			{
				pbProgress = pActivity.FindViewById<ProgressBar>(Resource.Id.pbProgress);
			}

			/// <summary>
			/// Loading the URL in the same view and returning true keeps followed links inside the
			/// WebView; these later loads carry none of the headers from the first request.
			/// </summary>
			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				view.LoadUrl(url);

				return true;
			}

			public override void OnPageStarted(WebView view, string url, Bitmap favicon)
			{
				// The bar stays visible from here until OnPageFinished hides it.
				pbProgress.Visibility = ViewStates.Visible;
				base.OnPageStarted(view, url, favicon);
			}

			public override void OnPageFinished(WebView view, string url)
			{
				pbProgress.Visibility = ViewStates.Gone;
				base.OnPageFinished(view, url);
			}
		}

		/// <summary>
		/// The extra keys "title" and "url" must match the ones OnCreate reads back.
		/// </summary>
		public static void OpenActivity(Android.Content.Context pCtx, string pPageTitle, string pUrl)
		{
			Intent I = new Intent(pCtx, typeof(AuthWebviewActivity));
			I.PutExtra("title", pPageTitle);
			I.PutExtra("url", pUrl);
			pCtx.StartActivity(I);
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			RegisterSubclass(this);
			SetContentView(Resource.Layout.AuthWebviewActivity);

			String url = this.Intent.GetStringExtra("url");
			String title = this.Intent.GetStringExtra("title");
			ThemeSetting currentTheme = BookItApp.Theme;

			Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.mainToolbar);
			SetSupportActionBar(toolbar);

			// The same title goes to both the toolbar and the subtitle text view.
			toolbar.Title = title;
			ThemeTextView txtTitle = FindViewById<ThemeTextView>(Resource.Id.txtTitle);
			txtTitle.Type = LabelType.Subtitle;
			txtTitle.Text = title;

			ThemeHelper.SetViewColors(this, currentTheme.NavBarColor, currentTheme.NavBarTextColor, toolbar);

			View btnBack = (View)FindViewById<ImageView>(Resource.Id.btnBack);
			btnBack.Clickable = true;
			btnBack.Enabled = true;

			btnBack.Click += (s, e) =>
			{
				this.Finish();
			};

			WebView mWebview = FindViewById<WebView>(Resource.Id.wvWebview);

			// Enable Javascript
			WebSettings webSettings = mWebview.Settings;
			webSettings.JavaScriptEnabled = true;
			webSettings.LoadWithOverviewMode = true;
			webSettings.UseWideViewPort = true;
			webSettings.SetPluginState(WebSettings.PluginState.On);
			webSettings.AllowFileAccess = true;

			// Force links and redirects to open in the WebView instead of externally in the browser
			mWebview.SetWebViewClient(new AuthWebviewClient(this));
  

			// For any URL outside the portal endpoint this stays empty, so the load adds no extra
			// headers.
			Dictionary<string, string> headers = new Dictionary<string, string>();
			// The account's credentials go only to pages of the business portal's own host.
			if (url != null && url.StartsWith(SharedCore.SharedConfig.PortalEndpoint, StringComparison.OrdinalIgnoreCase))
			{
				headers.Add("username", BookItApp.Auth.UserName);
				headers.Add("password", BookItApp.Auth.Password);
				headers.Add("companyId", BookItApp.Auth.CompanyId.ToString());
			}
			mWebview.LoadUrl(url, headers);
		}

		protected override void OnResume()
		{
			// Adds nothing beyond the base resume behaviour.
			base.OnResume();
		}

	}
}
