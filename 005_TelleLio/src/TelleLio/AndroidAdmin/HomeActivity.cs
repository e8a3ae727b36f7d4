/*
 * Hosts the signed-in admin's main screen. It has a view pager of root fragments switched by a tab
 * bar, a side drawer with settings, activity and logout entries, and a drawer header with the
 * user's name and photo. OnCreate builds the pager through SetupViewPager, binds the tabs to it
 * and fills the drawer. The first OnResume handles a notification intent and sets up the calendar
 * permission, the sync prompt and a recurring sync timer. Drawer clicks either start a logout flow
 * or go through SetCurrentPage, and other screens call back in to update tab badges, open the menu
 * or mail a CSV of the stored log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using TelleLio.AndroidAdmin.Fragments;
using SharedCore.Domain;
using SharedCore.DataServices;
using SharedCore.Helper;
using Android.Support.V4.Widget;
using System.Threading;
using Android.OS.Storage;
using Java.IO;
using TelleLio.Models.Models;
using TelleLio.AndroidAdmin.Adapters;
using Android.Graphics;
using TelleLio.AndroidAdmin.Helpers;
using Android.Views.Animations;
using Android.Support.V4.Content;
using Android.Net;
using SharedCore.WebServices;
using Microsoft.AppCenter.Crashes;
using Android;
using Android.Support.Design.Widget;
using UniversalImageLoader.Core;
using Android.Provider;
using static Android.Support.V4.App.ActivityCompat;
using static Android.Views.View;
using Xamarin.Auth;
using Android.Preferences;
using SharedCore.AuthServices;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// MainLauncher is false, so the system creates no launcher entry for this activity and other
    /// code must start it with an intent.
    /// </summary>
    [Activity(Label = "Main", MainLauncher = false, Theme = "@style/MyAppTheme")]
    public class HomeActivity : BaseActivity
    {
        /// <summary>
        /// Request code for the combined calendar read/write request made in OnResume;
        /// OnRequestPermissionsResult matches it to recognise that answer.
        /// </summary>
        private const int REQUEST_PERMISSION_CALENDAR = 102;

        /// <summary>
        /// Set to Gone in OnCreate but still linked to the pager both ways, and it holds the custom
        /// icon views that UpdateTabBadge rebuilds.
        /// </summary>
        private TabLayout mTabLayout;
        /// <summary>
        /// Page index equals tab index, so pages 0 to 3 (and 4 when classes are shown) line up with
        /// the tab icons set in OnCreate.
        /// </summary>
        private Android.Support.V4.View.ViewPager mViewPager;
        /// <summary>
        /// Created in SetupViewPager, which must run before OnCreate hands this reference to
        /// FragmentPageListener.
        /// </summary>
        private MainPagerAdapter mPageAdapter;

        /// <summary>
        /// The first page; unlike the other root fragments it is also kept as a field, while the
        /// rest are reachable only through the adapter.
        /// </summary>
        private RootFragment mRootFragment;

        /// <summary>
        /// The activity root view, since it is found by the ActivityRoot id.
        /// </summary>
        private DrawerLayout mDrawerLayout;
        private ListView mDrawerList;
        /// <summary>
        /// The drawer panel that OpenMenu opens and that OnBackPressed and both SetCurrentPage
        /// overloads close.
        /// </summary>
        private LinearLayout mDrawerListHolder;
        private Android.Support.V7.App.ActionBarDrawerToggle mDrawerToggle;

        List<APPCompanyLocation> mAvailableStores;
        public MainMenuAdapter mMainMenuAdapter;
        /// <summary>
        /// Backs the drawer list; MDrawerList_ItemClick indexes it by click position, so its order
        /// must match what mMainMenuAdapter shows.
        /// </summary>
        private List<MenuItem> menuItems;

        /// <summary>
        /// Set at the end of the first OnResume pass so notification handling and calendar setup
        /// run once per instance; if that pass throws before the flag is set, the next resume tries
        /// again.
        /// </summary>
        bool mInitLoadDone = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            try
            {
                // The layout must be inflated before any FindViewById call below, or they return
                // null.
                this.SetContentView(Resource.Layout.main_activity);

                ThemeHelper.SetCustomFont(FindViewById<ViewGroup>(Resource.Id.ActivityRoot), this);

                LocalAuth localAuth = BookItApp.Auth;
                APPUser user = BookItApp.CurrentUser;
                APPCompany company = BookItApp.CurrentCompany;
                ThemeHelper.ThemeSetting theme = BookItApp.Theme;

                this.mTabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
                this.mTabLayout.Visibility = ViewStates.Gone;

                this.mViewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.viewpager);
                this.mViewPager.Enabled = false;
                // Must precede the listeners below because it creates mPageAdapter; if it fails,
                // the adapter stays null.
                this.SetupViewPager(this.mViewPager);

                // Keeps the tab indicator in step when the pager changes page;
                // FragmentPageListener also gets the adapter so it can reach the page fragments.
                this.mViewPager.AddOnPageChangeListener(new TabLayout.TabLayoutOnPageChangeListener(this.mTabLayout));
                this.mViewPager.AddOnPageChangeListener(new FragmentPageListener(this.mPageAdapter));

                this.mTabLayout.TabSelected += MTabLayout_TabSelected;
                this.mTabLayout.SetSelectedTabIndicatorColor((int)theme.PrimaryColor);

                // SetupWithViewPager recreates the tabs from the adapter's pages, so the custom
                // tab views must be set after this call, not before.
                this.mTabLayout.SetupWithViewPager(this.mViewPager);

                Color tabTextColor = BookItApp.Theme.TabBarTextColor;

                // The fourth argument is the badge count, passed as 0 here; UpdateTabBadge later
                // rebuilds the same views with a real count in that slot.
                this.mTabLayout.GetTabAt(0).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_calendar, tabTextColor, 0, 20));
                this.mTabLayout.GetTabAt(1).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_history, tabTextColor, 0, 20));
                this.mTabLayout.GetTabAt(2).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_notes, tabTextColor, 0, 20));
                this.mTabLayout.GetTabAt(3).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_id_messages, tabTextColor, 0, 20));
                // Tab 4 exists only when SetupViewPager added the classes page, which checks the
                // same ShowClasses flag.
                if (BookItApp.CurrentCompany.ShowClasses)
                {
                    this.mTabLayout.GetTabAt(4).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_community, tabTextColor, 0, 20));
                }

                ThemeHelper.SetViewColors(this, theme.TabBarColor, theme.TabBarTextColor, mTabLayout, false);

                this.mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.ActivityRoot);
                this.mDrawerListHolder = FindViewById<LinearLayout>(Resource.Id.mLeftDrawerHolder);
                this.mDrawerList = FindViewById<ListView>(Resource.Id.left_drawer);

                FindViewById<LinearLayout>(Resource.Id.mLinearLayoutDrawerHolder).SetBackgroundColor(Color.Black);

                // The numbers are item ids, not positions. 9000 is the id MDrawerList_ItemClick
                // treats as logout; 3 and 2 go to SetCurrentPage as page positions for
                // NavigationHelper.ChangePage.
                menuItems = new List<MenuItem>();
                menuItems.Add(new MenuItem(BookItCore.AppLocalization.Labels.menu_settings, 3));
                menuItems.Add(new MenuItem(BookItCore.AppLocalization.Labels.menu_activity, 2));
                menuItems.Add(new MenuItem(BookItCore.AppLocalization.Labels.menu_logout, 9000));

                mMainMenuAdapter = new MainMenuAdapter(this, menuItems);
                this.mDrawerList.Adapter = mMainMenuAdapter;

                this.mDrawerList.ItemClick += MDrawerList_ItemClick;

                // Both resource ids are 0, and the subclass leaves the open and close callbacks
                // empty.
                this.mDrawerToggle = new MyActionBarDrawerToggle(this, this.mDrawerLayout, 0, 0);
                this.mDrawerLayout.AddDrawerListener(this.mDrawerToggle);

                ThemeTextView mTvUser = FindViewById<ThemeTextView>(Resource.Id.tvUser);
                mTvUser.Text = user.FirstName + " " + user.LastName;
                mTvUser.Type = LabelType.TitleText;
                mTvUser.SetTextColor(Color.White);

                ImageView mIvMenuUser = FindViewById<ImageView>(Resource.Id.mIvMenuUser);

                // A user with no photo keeps whatever image the layout sets on mIvMenuUser.
                if (user.Photo != null)
                {
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    int imageSize = 50;
                    // The first decode, with InJustDecodeBounds set, only reads the image
                    // dimensions without allocating a bitmap. CalculateInSampleSize then picks a
                    // factor so the real decode below produces a bitmap near 50 by 50 instead of
                    // full size.
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeByteArray(user.Photo, 0, user.Photo.Length, options);
                    options.InSampleSize = StaticHelper.CalculateInSampleSize(options, imageSize, imageSize);
                    options.InJustDecodeBounds = false;

                    using (Bitmap bitmap = BitmapFactory.DecodeByteArray(user.Photo, 0, user.Photo.Length, options))
                    {
                        mIvMenuUser.SetImageBitmap(bitmap);
                    }
                }

                // Runs after the whole UI is built so that handlers for queued notifications can
                // use the tabs and pages.
                BookItApp.HandlePendingNotifications(this);
            }
            catch (Exception e)
            {
                // A failure anywhere in setup is only reported, so the activity stays up with
                // whatever views were initialised before the throw.
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Shows the calendar sync prompt at most once while the default preferences keep
        /// promptedCalendarSync. The flag is committed before the dialog appears, so a dismissed
        /// dialog still counts as prompted. On a second call nothing happens; if allowCalendarSync
        /// is already true, no dialog is shown.
        /// </summary>
        private void TryPromptCalendarSync()
        {
            try
            {
                ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences(this);
                ISharedPreferencesEditor editor = settings.Edit();

                if (!settings.GetBoolean(StaticPreferences.promptedCalendarSync, false))
                {
                    editor.PutBoolean(StaticPreferences.promptedCalendarSync, true);
                    editor.Commit();

                    if (!settings.GetBoolean(StaticPreferences.allowCalendarSync, false))
                    {
                        this.Alert(BookItCore.AppLocalization.Labels.appt_allowApptSync,
                            BookItCore.AppLocalization.Messages.appt_allowApptSync_desc,
                            BookItCore.AppLocalization.Labels.common_no,
                            BookItCore.AppLocalization.Labels.common_yesAllow,
                            null,
                            () =>
                            {
                                // Only the "yes, allow" answer stores consent and starts syncing;
                                // the "no" button has a null action and stores nothing.
                                editor.PutBoolean(StaticPreferences.allowCalendarSync, true);
                                editor.Commit();

                                StartCalendarSyncTimer();
                            });
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Due time zero makes the first sync run at once, then every two minutes.
        /// System.Threading.Timer runs the callback on a thread-pool thread, not the UI thread, so
        /// InitCalendarSync runs off the UI thread.
        /// </summary>
        public void StartCalendarSyncTimer()
        {
            try
            {
                TimeSpan start = TimeSpan.Zero;
                TimeSpan interval = TimeSpan.FromMinutes(2);

                Timer timer = new Timer((e) =>
                {
                    TelleLio.AndroidAdmin.Helpers.EventCalendar.InitCalendarSync(this);
                }, null, start, interval);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Only the calendar request code is acted on. Just grantResults[0] is checked, which is
        /// ReadCalendar given the order used in OnResume. An empty result, as when the request is
        /// cancelled, does nothing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            try
            {
                if (requestCode == REQUEST_PERMISSION_CALENDAR)
                {
                    if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    {
                        // A grant leads to the one-time prompt rather than straight to the timer,
                        // so syncing still needs the user's explicit consent.
                        TryPromptCalendarSync();
                    }
                }
                else
                {
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                this.ToastMessage("An error has occurred requesting permission to the calendar.", ToastMessageStatus.Error, ToastLength.Short);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Both the notification intent and calendar setup are guarded, so returning from
                // another screen does not replay them.
                if (!this.mInitLoadDone)
                {
                    this.CheckIntent();

                    // Calendar work is skipped entirely when BookItApp.CurrentUser.IsZero is true.
                    if (!BookItApp.CurrentUser.IsZero)
                    {
                        bool readPermission = true;
                        bool writePermission = true;

                        // If either permission is missing, both are requested together and this
                        // pass does nothing more; the answer arrives in
                        // OnRequestPermissionsResult.
                        if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadCalendar) != Android.Content.PM.Permission.Granted
                            || ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteCalendar) != Android.Content.PM.Permission.Granted)
                        {
                            readPermission = false;
                            writePermission = false;
                            this.RequestPermissions(new string[] { Manifest.Permission.ReadCalendar, Manifest.Permission.WriteCalendar }, REQUEST_PERMISSION_CALENDAR);
                        }

                        if (readPermission && writePermission)
                        {
                            // With permission granted, ShouldAllowCalendarSync decides between
                            // starting the timer now and asking through the one-time prompt.
                            if (TelleLio.AndroidAdmin.Helpers.EventCalendar.ShouldAllowCalendarSync(this))
                            {
                                StartCalendarSyncTimer();
                            }
                            else
                            {
                                TryPromptCalendarSync();
                            }
                        }
                    }

                    this.mInitLoadDone = true;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                this.ToastMessage("An error has occurred initializing calendar sync", ToastMessageStatus.Error, ToastLength.Short);
            }
        }

        /// <summary>
        /// The notification payload travels as a JSON list of SerializableKVP entries and is turned
        /// into a string dictionary before NotificationHelper handles it. An intent without extras,
        /// or without fireNotificationAction set, is ignored. A bad payload is logged and reported.
        /// </summary>
        protected void CheckIntent()
        {
            if (this.Intent.Extras != null)
            {
                if (this.Intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
                {
                    try
                    {
                        string notificationDataJSON = this.Intent.GetStringExtra(NotificationHandlerKeys.notificationData);
                        List<SerializableKVP> notificationData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SerializableKVP>>(notificationDataJSON);
                        Dictionary<string, string> notificationValues = SerializableKVP.ToDictionary(notificationData);

                        NotificationHelper.TryHandleNotification(this, notificationValues);
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e);
                        Crashes.TrackError(e);
                    }
                }
            }
        }

        /// <summary>
        /// The order of AddFragment fixes the tab indices: 0 home, 1 appointments, 2 services, 3
        /// chat, 4 classes. The classes fragment is always created but added only when ShowClasses
        /// is set.
        /// </summary>
        public void SetupViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            try
            {
                this.mRootFragment = new RootFragment();
                RootAppointmentsFragment mApptFragment = new RootAppointmentsFragment();
                RootServicesFragment mServicesRootFragment = new RootServicesFragment();
                RootChatListFragment mChatFragment = new RootChatListFragment();
                RootClassesFragment mClassFragment = new RootClassesFragment();

                this.mPageAdapter = new MainPagerAdapter(this.SupportFragmentManager);
                this.mPageAdapter.AddFragment(this.mRootFragment, "HOME_ROOT");
                this.mPageAdapter.AddFragment(mApptFragment, "APPOINTMENTS_ROOT");
                this.mPageAdapter.AddFragment(mServicesRootFragment, "SERVICES_ROOT");
                this.mPageAdapter.AddFragment(mChatFragment, "CHAT_ROOT");
                if (BookItApp.CurrentCompany.ShowClasses)
                {
                    this.mPageAdapter.AddFragment(mClassFragment, "CLASSES_ROOT");
                    // OffscreenPageLimit counts pages kept on each side of the current one. With 5
                    // pages and a limit of 5 (or 4 and 4), no page is ever destroyed while paging.
                    viewPager.OffscreenPageLimit = 5;
                }
                else
                {
                    viewPager.OffscreenPageLimit = 4;
                }

                viewPager.Adapter = this.mPageAdapter;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        private void MTabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // false jumps straight to the page without the swipe animation.
            this.mViewPager.SetCurrentItem(e.Tab.Position, false);
        }

        private void MDrawerList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                e.View.ShowSelectedView(false);

                // Positions map straight into menuItems, so a click on the third row gives id 9000
                // and starts Logout.
                MenuItem mItem = menuItems[e.Position];

                // 9001 is not among the items added in OnCreate, so this branch runs only if such
                // an item is added to menuItems.
                if (mItem.Id == 9001)
                {
                    LogoutAllAccounts();
                }
                else if (mItem.Id == 9000)
                {
                    Logout();
                }
                else
                {
                    this.SetCurrentPage(mItem.Id, null);
                }
            }
            catch (Exception ee)
            {
                System.Console.WriteLine(ee);
                Crashes.TrackError(ee);
            }
        }

        /// <summary>
        /// NavigationHelper.ChangePage fills the transaction for the given page id and returns it;
        /// this method commits that transaction and then closes the drawer.
        /// </summary>
        public void SetCurrentPage(int position, Bundle bundle)
        {
            try
            {
                Android.Support.V4.App.FragmentTransaction ft = this.SupportFragmentManager.BeginTransaction();

                ft = TelleLio.AndroidAdmin.Helpers.NavigationHelper.ChangePage(position, bundle, ft, this);

                ft.Commit();
                mDrawerLayout.CloseDrawer(mDrawerListHolder);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Replaces the content of frmMainContent and records the change on the back stack under
        /// identifier. The system back button or IvMenuLogo_Click can then pop it.
        /// </summary>
        public void SetCurrentPage(Android.Support.V4.App.Fragment fragment, string identifier, Bundle bundle)
        {
            try
            {
                Android.Support.V4.App.FragmentManager fragmentManager = this.SupportFragmentManager;
                Android.Support.V4.App.FragmentTransaction fragmentTransaction = fragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.frmMainContent, fragment);
                fragmentTransaction.AddToBackStack(identifier);
                fragmentTransaction.Commit();

                mDrawerLayout.CloseDrawer(mDrawerListHolder);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Nothing happens until the user confirms. The LocalAuth is built from the package name
        /// rather than taken from BookItApp.Auth, and StaticPreferences.LogoutCurrentUser receives
        /// it.
        /// </summary>
        private void Logout()
        {
            try
            {
                this.AlertPrompt(BookItCore.AppLocalization.Labels.menu_logout,
                                 BookItCore.AppLocalization.Messages.usr_logout_prompt,
                                 () =>
                                 {
                                     LocalAuth localAuth = new LocalAuth(this.ApplicationContext.PackageName);

                                     TelleLio.AndroidAdmin.Helpers.StaticPreferences.LogoutCurrentUser(this, localAuth);

                                     Intent newIntent = new Intent(this, typeof(LoginActivity));
                                     // ClearTask takes effect only together with NewTask, which is
                                     // why both flags are set.
                                     newIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask); //Remove login activity from the stack
                                     this.StartActivity(newIntent);
                                 });
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// After confirmation, the account list and device token are read on the UI thread. Server
        /// logouts then run on the thread pool, and cleanup and navigation are posted back to the
        /// UI thread.
        /// </summary>
        private void LogoutAllAccounts()
        {
            try
            {
                this.AlertPrompt(BookItCore.AppLocalization.Labels.menu_logout,
                                 BookItCore.AppLocalization.Messages.usr_logout_all_generic_prompt,
                                 () =>
                {
                    List<Account> accounts = BookItApp.Auth.GetAllSavedAccounts();
                    ProgressDialog progress = TelleLio.AndroidAdmin.Helpers.StaticHelper.GetLoadingDialog(this);
                    string deviceID = TelleLio.AndroidAdmin.Helpers.StaticPreferences.GetCurrentFirebaseToken(this);

                    // The async lambda makes this work item async void. The pool thread is
                    // released at the first await, and the remaining accounts continue on later
                    // continuations, one at a time in list order.
                    ThreadPool.QueueUserWorkItem(async (state) =>
                    {

                        foreach (Account account in accounts)
                        {
                            try
                            {
                                LocalAuth localAuth = new LocalAuth(account);
                                WebHandler webHandler = new WebHandler();

                                // The result is not inspected; an exception for one account is
                                // only printed and the loop moves to the next account.
                                SvcReturn svcReturn = await webHandler.Logout(localAuth, deviceID);

                                // The hub Disconnect is invoked once per account while both the
                                // proxy and connection exist.
                                if (BookItApp.ChatHubProxy != null && BookItApp.ChatHubConnection != null)
                                {
                                    await BookItApp.ChatHubProxy.Invoke("Disconnect");
                                }
                            }
                            catch (System.Exception exception)
                            {
                                System.Console.WriteLine(exception);
                            }
                        }

                        this.RunOnUiThread(() =>
                        {

                            // When the app remembers the last user, the main saved credential is
                            // kept so the login screen can reuse it; otherwise every saved
                            // credential is deleted.
                            if (TelleLio.AndroidAdmin.Helpers.StaticPreferences.RemembersLastUser(this))
                            {
                                BookItApp.Auth.DeleteCredentialsExceptMain();
                            }
                            else
                            {
                                BookItApp.Auth.DeleteCredentials();
                            }

                            ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences(this);
                            ISharedPreferencesEditor editor = settings.Edit();
                            // Clearing userLoggedKey records that no user is signed in, alongside
                            // the deleted credentials.
                            editor.PutBoolean(TelleLio.AndroidAdmin.Helpers.StaticPreferences.userLoggedKey, false);
                            editor.Commit();

                            progress.Dismiss();

                            Intent newIntent = new Intent(this, typeof(LoginActivity));
                            newIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask); //Remove login activity from the stack
                            this.StartActivity(newIntent);

                        });

                    });
                });
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        public void OpenMenu()
        {
            this.mDrawerLayout.OpenDrawer(this.mDrawerListHolder);
        }

        /** Used to change back button behaviour. */
        public override void OnBackPressed()
        {
            try
            {
                // With the drawer open, back only closes it. Any exception here is swallowed
                // without reporting.
                if (this.mDrawerLayout.IsDrawerOpen(this.mDrawerListHolder))
                {
                    this.mDrawerLayout.CloseDrawer(this.mDrawerListHolder);
                }
                else
                {
                    base.OnBackPressed();
                }
            }
            catch (Exception)
            {
            }
        }

        public void IvMenuLogo_Click(object sender, EventArgs e)
        {
            // Pops one back-stack entry at once, such as a page added by SetCurrentPage with a
            // fragment; with an empty stack it does nothing.
            if (this.SupportFragmentManager.BackStackEntryCount > 0)
            {
                this.SupportFragmentManager.PopBackStackImmediate();
            }
        }

        public void UpdateTabBadge(HomeTabs pTab, long pCount)
        {
            try
            {
                Color tabTextColor = BookItApp.Theme.TabBarTextColor;
                // Each case disposes the old custom view, clears it, then sets a fresh view built
                // with the new count. Tab indices follow the page order in SetupViewPager.
                switch (pTab)
                {
                    case HomeTabs.Home:
                        this.mTabLayout.GetTabAt(0).CustomView.Dispose();
                        this.mTabLayout.GetTabAt(0).SetCustomView(null);
                        this.mTabLayout.GetTabAt(0).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_calendar, tabTextColor, pCount, 20));
                        break;
                    case HomeTabs.Appointments:
                        this.mTabLayout.GetTabAt(1).CustomView.Dispose();
                        this.mTabLayout.GetTabAt(1).SetCustomView(null);
                        this.mTabLayout.GetTabAt(1).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_history, tabTextColor, pCount, 20));
                        break;
                    case HomeTabs.Services:
                        this.mTabLayout.GetTabAt(2).CustomView.Dispose();
                        this.mTabLayout.GetTabAt(2).SetCustomView(null);
                        this.mTabLayout.GetTabAt(2).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_notes, tabTextColor, pCount, 20));
                        break;
                    case HomeTabs.Chat:
                        this.mTabLayout.GetTabAt(3).CustomView.Dispose();
                        this.mTabLayout.GetTabAt(3).SetCustomView(null);
                        this.mTabLayout.GetTabAt(3).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_id_messages, tabTextColor, pCount, 20));
                        break;
                    case HomeTabs.Classes:
                        this.mTabLayout.GetTabAt(4).CustomView.Dispose();
                        this.mTabLayout.GetTabAt(4).SetCustomView(null);
                        this.mTabLayout.GetTabAt(4).SetCustomView(StaticHelper.SetTabIconView(this, Resource.Drawable.menu_ic_community, tabTextColor, pCount, 20));
                        break;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e);
            }
        }

        public void LlQuickNavMore_Click(object sender, EventArgs e)
        {
            OpenMenu();
        }

        /// <summary>
        /// Exports every stored log item to a CSV file in external storage and opens a send chooser
        /// with the file attached. A failure inside the try is logged through MasterLogger, not App
        /// Center crashes.
        /// </summary>
        public async void SendLogFile()
        {
            SharedCore.DataServices.Implementation.LoggingService loggingService = await SharedCore.DataServices.Implementation.LoggingService.NewService();
            List<LogItem> logItems = await loggingService.GetAll();

            try
            {
                File directory = new File(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "BookIt");
                directory.Mkdirs();
                File file = new File(directory, "LogOutputCsv.csv");

                // The file is deleted and rewritten, so each export holds only the current log
                // items.
                if (file.Exists())
                {
                    file.Delete();
                }
                FileWriter filewriter = new FileWriter(file, false);
                filewriter.Append("Id,Message,StackMessage,DateLogged\n");

                foreach (LogItem logItem in logItems)
                {
                    // Commas and newlines in the stack text become spaces so each item stays one
                    // CSV row in four columns.
                    string stackMsg = string.IsNullOrEmpty(logItem.StackMessage) ? "" : logItem.StackMessage.Replace(',', ' ').Replace('\n', ' ');
                    filewriter.Append(logItem.Id.ToString() + "," + logItem.Message + "," + stackMsg + "," + logItem.DateLogged.ToShortDateString() + " " + logItem.DateLogged.ToShortTimeString() + "\n");
                }

                filewriter.Close();

                Intent emailIntent = new Intent(Intent.ActionSend);
                emailIntent.PutExtra(Intent.ExtraEmail, new string[] { "support@bookings.example" });
                emailIntent.PutExtra(Intent.ExtraSubject, "Lannenix Bookings Log File");
                emailIntent.PutExtra(Intent.ExtraText, "Please find attached the log file (CSV)");

                // FileProvider gives a content URI that the receiving app can read. The authority
                // string must match a provider declared for this app.
                emailIntent.PutExtra(Intent.ExtraStream, Android.Support.V4.Content.FileProvider.GetUriForFile(this, "com.selrario.android.BookIt.FileProvider", file));
                emailIntent.SetType("text/html");

                this.StartActivity(emailIntent);
            }
            catch (Exception e)
            {
                MasterLogger.LogMsg("Failed to send log file", e);
            }
        }

        /// <summary>
        /// Its open and close callbacks are empty, so opening and closing the drawer runs no extra
        /// code in this class.
        /// </summary>
        internal class MyActionBarDrawerToggle : Android.Support.V7.App.ActionBarDrawerToggle
        {
            private HomeActivity owner;

            public MyActionBarDrawerToggle(HomeActivity activity, DrawerLayout layout, int openRes, int closeRes)
                : base(activity, layout, openRes, closeRes)
            {
                owner = activity;
            }

            public override void OnDrawerClosed(View drawerView)
            {
            }

            public override void OnDrawerOpened(View drawerView)
            {
            }
        }
    }
}
