/*
 * Shows a list of loyalty points entries in a fragment that has its own toolbar. The host activity
 * passes the entries to the constructor, which wraps them in an adapter. OnCreateView then binds
 * that adapter to the list and installs the toolbar as the activity's support action bar.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS;
using TelleLio.AndroidNS.Helpers;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.Fragments
{
	public class LoyaltyPointsFragment : Fragment
	{


		List<APPLoyaltyPoints> mPointsItems;
		ListView lsvPoints;
		LoyaltyAdapter mAdapter;
		Android.App.ProgressDialog mProgressDialog;

		/// <summary>
		/// Android uses this constructor when it recreates the fragment. In that case no entries or
		/// adapter exist, so the list is shown with no adapter.
		/// </summary>
		public LoyaltyPointsFragment () : base () {}

		public LoyaltyPointsFragment(LoyaltyActivity pCtx, List<APPLoyaltyPoints> pPointsItems)
		{
			// A null list also leaves the adapter null.
			if (pPointsItems == null) return;
			mPointsItems = pPointsItems;
			mAdapter = new LoyaltyAdapter(pCtx, pPointsItems);
		}


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}


		public override void OnPause ()
		{
			base.OnPause ();
		}

		public async override void OnDetach ()
		{
			base.OnDetach ();
		}
		public override void OnResume ()
		{
			base.OnResume ();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			
			base.OnCreateView(inflater, container, savedInstanceState);

			// The host must be an AppCompatActivity, both for this cast and for
			// SetSupportActionBar below.
			var activity = (AppCompatActivity) Activity;
			var theme = BookItApp.Theme;

			var view = inflater.Inflate(Resource.Layout.LayoutLoyaltyPointsMain, container, false);

			lsvPoints = view.FindViewById<ListView>(Resource.Id.lsvPoints);
			lsvPoints.Adapter = mAdapter;

			var toolbar =  view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			activity.SetSupportActionBar (toolbar);
			// The title is cleared after SetSupportActionBar so the bar shows no title; the header
			// text view carries the label instead.
			toolbar.Title = "";


			var tvLoyaltyHeader = view.FindViewById<ThemeTextView> (Resource.Id.tvLoyaltyHeader);
			tvLoyaltyHeader.Type = LabelType.Subtitle;
			tvLoyaltyHeader.Text = AppLocalization.Labels.loyalty_points_header;

			ThemeHelper.SetViewColors (activity, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
			var toolbarBtn = (Android.Views.View) view.FindViewById<ImageView> (Resource.Id.toolbarBtn);
			toolbarBtn.Clickable = true;
			toolbarBtn.Enabled = true;
			// The toolbar image works as a back button by passing the tap to the activity's back
			// handling.
			toolbarBtn.Click += (s, e) => activity.OnBackPressed ();


			return view;
		}
	}

}
