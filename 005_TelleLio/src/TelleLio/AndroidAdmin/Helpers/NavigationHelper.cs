/*
 * Turns a page number into a fragment change on the activity's content frame, adding operations to
 * the transaction the caller passes and returning it for the caller to commit. Home clears the
 * support back stack before replacing the content, while settings and history replace it and push
 * a named back-stack entry so Back returns to the prior page. Any other page value, including the
 * admin and logout numbers, returns the transaction untouched.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidAdmin.Resources.layout;
using AndroidAdmin.Resources.values;
using TelleLio.AndroidAdmin.Fragments;

namespace TelleLio.AndroidAdmin.Helpers
{
    public class NavigationHelper
    {
        public const int PAGE_HOME = 1;
        public const int PAGE_HISTORY = 2;
        public const int PAGE_SETTINGS = 3;
        public const int PAGE_ADMIN_HOME = 100;
        public const int PAGE_ADMIN_UPLOAD = 150;
        public const int PAGE_ADMIN_POST = 151;
        public const int PAGE_ADMIN_POST_HISTORY = 152;
        public const int PAGE_LOGOUT = 9000;
        public const int PAGE_LOGOUT_ALL = 9001;

        /// <summary>
        /// Nothing is committed here. The activity must be a support FragmentActivity or the cast
        /// in the home case throws. The bundle becomes the new fragment's arguments for settings
        /// and history, while home ignores it.
        /// </summary>
        public static Android.Support.V4.App.FragmentTransaction ChangePage(int page, Bundle bundle, Android.Support.V4.App.FragmentTransaction fragTx, Activity activity)
        {
            switch (page)
            {
                case PAGE_HOME:
                    // Clearing the support back stack first makes home the root, so Back from
                    // home does not return to an earlier page.
                    var fm = ((Android.Support.V4.App.FragmentActivity)activity).SupportFragmentManager;
                    if (fm.BackStackEntryCount > 0)
                    {
                        // A null name with the inclusive flag pops every entry at once, before the
                        // home replace is added.
                        fm.PopBackStackImmediate(null, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
                    }
                    var homeFragment = new HomeFragment();
                    fragTx.Replace(Resource.Id.content_frame, homeFragment);
                    break;
                case PAGE_SETTINGS:
                    var settingsMenuFragment = new SettingsMenuFragment();
                    settingsMenuFragment.Arguments = bundle;
                    fragTx.Replace(Resource.Id.content_frame, settingsMenuFragment);
                    fragTx.AddToBackStack("settings");
                    break;
                case PAGE_HISTORY:
                    var activityHistoryFragment = new ActivityHistoryFragment();
                    activityHistoryFragment.Arguments = bundle;
                    fragTx.Replace(Resource.Id.content_frame, activityHistoryFragment);
                    fragTx.AddToBackStack("history");
                    break;
                case PAGE_LOGOUT:
                    break;
                case PAGE_LOGOUT_ALL:
                    break;
                default:
                    break;
            }
            return fragTx;
        }
    }
}
