/*
 * Builds the account submenu: a toolbar with a header and close button, a profile row with the
 * current user's name and photo, and a preferences row. OnCreate stores the hosting activity, and
 * the close button and both row handlers use it later. Tapping a row switches pages when the host
 * is HomeActivity. Any other host gets a transaction that replaces flMenuFragholder with the
 * profile or preferences fragment and adds it to the back stack, so Back returns to this menu.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS.fragments
{
	public class AccountSubmenuFragment: Android.Support.V4.App.Fragment
	{
		Activity mActivity;

		RelativeLayout llProfileItem;
		ImageView ivProfileImage;
		ThemeTextView tvProfileTitle;

		RelativeLayout rlPreferenceItem;
		ThemeTextView tvPreferences;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			mActivity = this.Activity;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.fragment_account_submenu, container, false);

			var acti = (Android.Support.V7.App.AppCompatActivity)this.Activity;
			var theme = BookItApp.Theme;

			var tbHome = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.tbHome);
			// The cast requires an AppCompatActivity host; the toolbar then becomes that
			// activity's support action bar.
			acti.SetSupportActionBar(tbHome);
			// The toolbar title is blanked so that the menu label appears only in the themed
			// tvModalHeader.
			tbHome.Title = "";

			var tv = view.FindViewById<ThemeTextView>(Resource.Id.tvModalHeader);
			tv.Type = LabelType.Subtitle;
			tv.Text = BookItCore.AppLocalization.Labels.menu_account;

			var closeBtn = view.FindViewById<ImageView>(Resource.Id.ibtnClose);
			closeBtn.Clickable = true;
			closeBtn.Enabled = true;
			closeBtn.Click += (s, e) =>
			{
				// Closing goes through the activity's back handling, so it behaves the same as the
				// system Back key.
				mActivity.OnBackPressed();
			};

			ThemeHelper.SetViewColors(acti, theme.NavBarColor, theme.NavBarTextColor, tbHome);

			llProfileItem = view.FindViewById<RelativeLayout>(Resource.Id.llProfileItem);
			ivProfileImage = view.FindViewById<ImageView>(Resource.Id.ivProfileImage);
			tvProfileTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvProfileTitle);

			rlPreferenceItem = view.FindViewById<RelativeLayout>(Resource.Id.rlPreferenceItem);
			tvPreferences = view.FindViewById<ThemeTextView>(Resource.Id.tvPreferences);

			tvProfileTitle.Type = LabelType.SubtitleText;
			tvPreferences.Type = LabelType.SubtitleText;
			// The row shows the first and last name joined by a single space; CurrentUser must be
			// set before this view is created.
			tvProfileTitle.Text = BookItApp.CurrentUser.FirstName + " " + BookItApp.CurrentUser.LastName;
			tvPreferences.Text = BookItCore.AppLocalization.Labels.menu_preferences;

			llProfileItem.Clickable = true;
			llProfileItem.Click += GoToProfile;

			rlPreferenceItem.Clickable = true;
			rlPreferenceItem.Click += GoToPreference;

			// Without a photo, the image view keeps whatever the layout defines.
			if (BookItApp.CurrentUser.Photo != null)
			{
				var options = new Android.Graphics.BitmapFactory.Options();
				var reqSize = 50;
				// The Out values are read from the image bounds, so the sample size
				// comes from the photo's real size and the 50 px request.
				options.InJustDecodeBounds = true;
				Android.Graphics.BitmapFactory.DecodeByteArray(BookItApp.CurrentUser.Photo, 0, BookItApp.CurrentUser.Photo.Length, options);
				// InJustDecodeBounds must be false again before the second decode, because a
				// bounds-only decode returns no bitmap.
				options.InJustDecodeBounds = false;
				options.InSampleSize = StaticHelper.CalculateInSampleSize(options, reqSize, reqSize);

				using (var bit = Android.Graphics.BitmapFactory.DecodeByteArray(BookItApp.CurrentUser.Photo, 0, BookItApp.CurrentUser.Photo.Length, options))
				{
					ivProfileImage.SetImageBitmap(bit);
				}
			}

			return view;
		}

		void GoToProfile(object sender, EventArgs e)
		{
			// HomeActivity shows the profile as one of its own pages, so the method returns before
			// building any fragment transaction.
			if (mActivity is HomeActivity)
			{
				(mActivity as HomeActivity).SetCurrentPage((int)HomeActivity.PageNames.Profile, null);
				return;
			}

			var trans = ((Android.Support.V7.App.AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
			var frag = new ProfileFragment();
			trans.Replace(Resource.Id.flMenuFragholder, frag);
			// The transaction is named "profileedit" on the back stack; popping it restores this
			// submenu in flMenuFragholder.
			trans.AddToBackStack("profileedit");
			trans.Commit();
		}

		void GoToPreference(object sender, EventArgs e)
		{
			// Same host check as GoToProfile, but it selects the Preferences page.
			if (mActivity is HomeActivity)
			{
				(mActivity as HomeActivity).SetCurrentPage((int)HomeActivity.PageNames.Preferences, null);
				return;
			}


			var trans = ((Android.Support.V7.App.AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
			var frag = new PreferencesFragment();
			trans.Replace(Resource.Id.flMenuFragholder, frag);
			trans.AddToBackStack("preferences");
			trans.Commit();
		}
	}
}
