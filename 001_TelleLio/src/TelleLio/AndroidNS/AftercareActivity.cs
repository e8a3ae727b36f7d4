/*
 * Holds two thin activities, each started through a static OpenActivity that packs its input into
 * intent extras. PostListContainerActivity reads a landing-page number and places one matching
 * list fragment into its container. AftercareActivity reads a title and content string and shows
 * them under a themed toolbar with a close button. Both only register with BaseActivity and set a
 * layout before reading their extras.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels;
using TelleLio.Models.RequestModels.Impl;
using TelleLioCore;
using SharedCore;
using SharedCore.Domain;
using SharedCore.WebServices;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS
{
	[Activity(Label = "Aftercare", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class PostListContainerActivity : BaseActivity
    {
        public static void OpenActivity(Context pCtx, long pLandingPage)
        {
            Intent i = new Intent(pCtx, typeof(PostListContainerActivity));
            // The value is stored as a long under "landingPage", which OnCreate reads back with
            // GetLongExtra.
            i.PutExtra("landingPage", pLandingPage);

            pCtx.StartActivity(i);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            SetContentView(Resource.Layout.post_list_container);
            
            // A missing extra reads as 0. If the value matches none of the four PushLandingPages
            // constants, no fragment is added and the commit at the end applies an empty
            // transaction.
            long landingPage = Intent.GetLongExtra("landingPage", 0);

            var ft = SupportFragmentManager.BeginTransaction();
            
            if (landingPage == PushLandingPages.Photos)
                ft.Replace(Resource.Id.container, new PhotosFragment(true), "PhotosFragment");
            else if(landingPage == PushLandingPages.Videos)
				ft.Replace(Resource.Id.container, new VideosFragment(true), "VideosFragment");
            else if(landingPage == PushLandingPages.Promos)
				ft.Replace(Resource.Id.container, new PromosFragment(true), "PromosFragment");
            else if(landingPage == PushLandingPages.Blogs)
				ft.Replace(Resource.Id.container, new BlogFragment(true), "BlogFragment");
			
			ft.Commit();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }   
    }

	[Activity(Label = "Aftercare", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize)]
	public class AftercareActivity : BaseActivity
    {
        public static void OpenActivity(Context pCtx, string pTitle, string pContent)
        {
            Intent i = new Intent(pCtx, typeof(AftercareActivity));
            
            // These keys must match the ones OnCreate reads. A missing extra comes back from
            // GetStringExtra as null, and the view is then set to that.
            i.PutExtra("title", pTitle);
            i.PutExtra("content", pContent);

            pCtx.StartActivity(i);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            SetContentView(Resource.Layout.text_activity);
            
            string title = Intent.GetStringExtra("title");
            string content = Intent.GetStringExtra("content");

            // initialize and set the toolbar colors
            ThemeHelper.ThemeSetting theme = TelleLioApp.Theme;
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			// The toolbar's own title is emptied so the heading comes only from tvToolbarTitle,
			// which always shows the fixed aftercare label. The passed title goes into the page
			// body instead.
			toolbar.Title = "";

			ThemeTextView tvToolbarTitle = FindViewById<ThemeTextView>(Resource.Id.tvToolbarTitle);
			tvToolbarTitle.Type = LabelType.Subtitle;
			tvToolbarTitle.Text = AppLocalization.Labels.appt_aftercare;

            // The toolbar takes the nav bar colors from the app's current theme setting.
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);

			// Set close button
			ImageView ivClose = FindViewById<ImageView>(Resource.Id.ivClose);
			ivClose.Clickable = true;
			ivClose.Enabled = true;
			ivClose.Click += delegate { Finish(); };

			ThemeTextView tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvTitle);
			ThemeTextView tvContent = FindViewById<ThemeTextView>(Resource.Id.tvContent);

			tvTitle.Type = LabelType.SubtitleText;
			tvTitle.Text = title;
			tvContent.Text = content;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }   
    }
}
