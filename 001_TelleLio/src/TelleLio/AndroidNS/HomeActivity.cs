/*
 * Hosts the signed-in screens: a themed bar with the company name and a menu button, a container
 * whose pages NavigationHelper swaps, a list of pages that opens over them, and a row of tabs.
 * Menu rows and tabs both end in SetCurrentPage, which either logs out through AccountHandler or
 * commits NavigationHelper's fragment transaction. The static MenuItems and TabPages tables decide
 * what appears, so a new page needs a PageNames member and an entry there. Other code updates
 * badges through UpdateTabBadge and the adapter's SetMyFormsBadge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore.AppLocalization;
using SharedCore;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The signed-in shell: a bar with the menu button, the pages container (pages change through
    /// NavigationHelper), the menu of pages and a row of tabs with unread badges.
    /// </summary>
    [Activity(Theme = "@style/MyAppTheme")]
    public class HomeActivity : BaseActivity
    {
        /// <summary>Names of NavigationHelper's page numbers.</summary>
        public enum PageNames
        {
            /// <summary>
            /// Each member takes its number from NavigationHelper, so casting a member to int gives
            /// the page id that SetCurrentPage expects.
            /// </summary>
            Home = NavigationHelper.PAGE_HOME,
            Appointments = NavigationHelper.PAGE_APPOINTMENTS,
            Services = NavigationHelper.PAGE_SERVICES,
            Packages = NavigationHelper.PAGE_PACKAGES,
            Profile = NavigationHelper.PAGE_PROFILE_EDIT,
            PaymentMethods = NavigationHelper.PAGE_PAYMENT_METHODS,
            MyPackages = NavigationHelper.PAGE_MY_PACKAGES,
            ActivityHistory = NavigationHelper.PAGE_ACTIVITY_HISTORY,
            AppointmentHistory = NavigationHelper.PAGE_APPOINTMENT_HISTORY,
            Forms = NavigationHelper.PAGE_FORMS,
            Preferences = NavigationHelper.PAGE_PREFERENCES,
            AccountSubmenu = NavigationHelper.PAGE_ACCOUNT_SUBMENU,
            Logout = NavigationHelper.PAGE_LOGOUT,
        }

        /// <summary>The menu: a label and the page it opens.</summary>
        static readonly List<KeyValuePair<Func<string>, PageNames>> MenuItems = new List<KeyValuePair<Func<string>, PageNames>>
        {
            new KeyValuePair<Func<string>, PageNames>(() => "Home", PageNames.Home),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_services, PageNames.Services),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_package, PageNames.Packages),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_myPackages, PageNames.MyPackages),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_history, PageNames.ActivityHistory),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_myForms, PageNames.Forms),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_payments, PageNames.PaymentMethods),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_account, PageNames.AccountSubmenu),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_myAppointments, PageNames.AppointmentHistory),
            new KeyValuePair<Func<string>, PageNames>(() => Labels.menu_logout, PageNames.Logout),
        };

        /// <summary>
        /// Each tab shows its enum name and opens the mapped page; only these three tabs get views,
        /// so a badge for any other tab is ignored.
        /// </summary>
        static readonly Dictionary<HomeTabs, PageNames> TabPages = new Dictionary<HomeTabs, PageNames>
        {
            { HomeTabs.Home, PageNames.Home },
            { HomeTabs.Appointments, PageNames.Appointments },
            { HomeTabs.Services, PageNames.Services },
        };

        public MainMenuAdapter mMainMenuAdapter;
        FrameLayout flMenu;
        /// <summary>
        /// Filled in OnCreate with one view per tab, so badges can rewrite a tab's text later.
        /// </summary>
        readonly Dictionary<HomeTabs, TextView> mTabs = new Dictionary<HomeTabs, TextView>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_home);
            var theme = BookItApp.Theme;
            this.SetViewColors(theme.NavBarColor, theme.NavBarTextColor, FindViewById<LinearLayout>(Resource.Id.llHomeBar));
            // Falls back to the app name when no company is loaded.
            FindViewById<ThemeTextView>(Resource.Id.tvHomeTitle).Text = BookItApp.CurrentCompany?.CompanyName ?? GetString(Resource.String.app_name);
            FindViewById<ImageView>(Resource.Id.ivMenuLogo).Click += IvMenuLogo_Click;

            flMenu = FindViewById<FrameLayout>(Resource.Id.flMenuFragholder);
            // Labels are functions called when a row is drawn, so they follow the current Labels
            // text. The adapter gets the same list the click handler indexes, so a row's position
            // matches its MenuItems entry.
            mMainMenuAdapter = new MainMenuAdapter(this, MenuItems);
            var lvMenu = FindViewById<ListView>(Resource.Id.lvMainMenu);
            lvMenu.Adapter = mMainMenuAdapter;
            lvMenu.ItemClick += (s, e) =>
            {
                // The menu closes before the page changes.
                flMenu.Visibility = ViewStates.Gone;
                SetCurrentPage((int)MenuItems[e.Position].Value, null);
            };

            var llTabs = FindViewById<LinearLayout>(Resource.Id.llHomeTabs);
            foreach (var tab in TabPages.Keys)
            {
                var tv = new ThemeTextView(this) { Type = LabelType.SubtitleText, Text = tab.ToString() };
                // Each tab gets the resource id named tab plus its enum name; GetIdentifier
                // returns 0 when no such id exists.
                tv.Id = Resources.GetIdentifier("tab" + tab, "id", PackageName);
                // Each loop pass captures its own tab, so each view opens its own page.
                tv.Click += (s, e) => SetCurrentPage((int)TabPages[tab], null);
                llTabs.AddView(tv);
                mTabs[tab] = tv;
            }

            // Home opens only after the tabs exist.
            SetCurrentPage(NavigationHelper.PAGE_HOME, null);
        }

        /// <summary>Shows a page: a logout, or NavigationHelper's change of the pages container.</summary>
        public void SetCurrentPage(int pPage, Bundle pBundle)
        {
            // Logout starts no fragment transaction; it goes to AccountHandler and the current
            // page stays.
            if (pPage == NavigationHelper.PAGE_LOGOUT)
            {
                AccountHandler.LogoutCurrentAccount(this);
                return;
            }
            var transaction = SupportFragmentManager.BeginTransaction();
            // NavigationHelper fills the transaction and returns it, and the commit here applies
            // it.
            NavigationHelper.ChangePage(pPage, pBundle, transaction, this).Commit();
        }

        /// <summary>Opens or closes the menu of pages.</summary>
        public void IvMenuLogo_Click(object sender, EventArgs e)
        {
            flMenu.Visibility = flMenu.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
        }

        public void LlQuickNavMore_Click(object sender, EventArgs e)
        {
            IvMenuLogo_Click(sender, e);
        }

        /// <summary>Shows the unread count on a tab (nothing for 0).</summary>
        public void UpdateTabBadge(HomeTabs pTab, long pCount)
        {
            if (mTabs.TryGetValue(pTab, out var tv))
            {
                // For example, Appointments with 3 shows "Appointments (3)"; 0 or a negative count
                // restores the plain name.
                tv.Text = pCount > 0 ? pTab + " (" + pCount + ")" : pTab.ToString();
            }
        }

        /// <summary>The menu rows; the forms row shows how many forms are still to fill in.</summary>
        public class MainMenuAdapter : Adapters.SimpleRowAdapter<KeyValuePair<Func<string>, PageNames>>
        {
            long mIncompleteForms;

            /// <summary>
            /// Each row shows the text returned by its item's label function.
            /// </summary>
            public MainMenuAdapter(Activity pActivity, List<KeyValuePair<Func<string>, PageNames>> pItems) : base(pActivity, pItems, x => x.Key())
            {
            }

            public void SetMyFormsBadge(long pCount)
            {
                mIncompleteForms = pCount;
                // Redraws the list so the forms row picks up the new count.
                NotifyDataSetChanged();
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = base.GetView(position, convertView, parent);
                // Only the forms row gets the count, and only while it is above 0.
                if (mItems[position].Value == PageNames.Forms && mIncompleteForms > 0)
                {
                    var tvDetail = view.FindViewById<ThemeTextView>(Resource.Id.tvRowDetail);
                    tvDetail.Text = mIncompleteForms.ToString();
                    tvDetail.Visibility = ViewStates.Visible;
                }
                return view;
            }
        }

        public override void OnBackPressed()
        {
            // Back first closes an open menu; it leaves the screen only when the menu is already
            // hidden.
            if (flMenu.Visibility == ViewStates.Visible)
            {
                flMenu.Visibility = ViewStates.Gone;
                return;
            }
            base.OnBackPressed();
        }
    }
}
