/*
 * Builds the client home screen: a loyalty and welcome bar, a toolbar with a company switcher, and
 * an appointments list whose header holds the promos gallery and whose footer holds the photo,
 * video and blog galleries. OnCreate registers three local broadcast receivers that OnDestroy
 * removes again, OnViewCreated looks up and wires every view and starts the first loads, and
 * OnResume refreshes appointments, unread counts and the account list. Almost every load reads the
 * cache or the network on a thread-pool thread and then posts adapter and visibility changes
 * through RunOnUiThread. Picking another saved account logs in again, rebuilds the global
 * BookItApp state and restarts HomeActivity in a fresh task.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Animations;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using PCLCrypto;
using Plugin.Connectivity;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Auth;
using static Android.Support.V4.View.ViewPager;
using static TelleLio.AndroidNS.backend.BaseActivity;
using static Xamarin.Auth.AccountStore;
using static SharedCore.Helpers.DataHelper;
using static TelleLio.AndroidNS.Adapters.HomeGalleryAdapter;
using static TelleLio.AndroidNS.Helpers.NavigationHelper;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// Home tab fragment; it assumes its host is a HomeActivity in several places and casts to it
    /// directly.
    /// </summary>
    public class HomeFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Loyalty status row; tapping it opens LoyaltyActivity, and RedrawView hides it when the
        /// company has ShowLoyalty off.
        /// </summary>
        private LinearLayout llStatusBar;

        /// <summary>
        /// Promos pager, indicator and adapter; the pager lives inside the header view of the
        /// appointments list, not in the fragment layout itself.
        /// </summary>
        private ViewPager mVPPromos;
        private HomeGalleryAdapter mAdapterPromos;
        private TabLayout mTLPromos;

        /// <summary>
        /// Photos pager trio, inflated into the list footer and sized square by OnViewCreated.
        /// </summary>
        private ViewPager mVPPhotos;
        private HomeGalleryAdapter mAdapterPhotos;
        private TabLayout mTLPhotos;

        /// <summary>
        /// Videos pager trio, also in the list footer and sized square.
        /// </summary>
        private ViewPager mVPVideos;
        private HomeGalleryAdapter mAdapterVideos;
        private TabLayout mTLVideos;

        /// <summary>
        /// Blog pager trio, the last of the footer galleries.
        /// </summary>
        private ViewPager mVPBlogs;
        private HomeGalleryAdapter mAdapterBlogs;
        private TabLayout mTLBlogs;

        private View apptsHeaderView;
        /// <summary>
        /// Appointments list; it also carries the promos header and the posts footer, so the whole
        /// screen scrolls as one list.
        /// </summary>
        private ListView lsvAppointments;
        /// <summary>
        /// Replaced with a new adapter by both GetAppointments and DownloadAppointments;
        /// NewChatRecieved does nothing while it is still null.
        /// </summary>
        private HomeAppointmentsAdapter mAdapterAppointments;

        /// <summary>
        /// Pull-to-refresh wrapper; the horizontal pagers disable it while they are being dragged.
        /// </summary>
        private SwipeRefreshLayout srlRefreshHome;

        /// <summary>
        /// Per-company counts from the last successful DownloadAllUnread; null until then, in which
        /// case SetupAccounts fills zero counts.
        /// </summary>
        private List<BIGenericCount> mBadgeCounts;

        /// <summary>
        /// Round badge showing the summed counts of the other saved companies; it replaces the
        /// arrow when non-zero.
        /// </summary>
        private ThemeTextView tvCompanyBadge;
        private ImageView ivAccountArrow;
        private ThemeTextView tvCompanyName;
        private ListView lvAccounts;
        private LinearLayout llAccounts;
        private View vwAccountsOverlay;
        /// <summary>
        /// True while the account panel is open; the company name tap uses it to choose between
        /// opening and closing.
        /// </summary>
        private bool mIsAccountListUp;
        /// <summary>
        /// Set while TryRedownloadingChats is fetching, so a second call during that time returns
        /// without fetching.
        /// </summary>
        private bool mDownloadingChats;

        /// <summary>
        /// Rebuilt by SetupAccounts; DownloadAllUnread finds rows in its mItems by company id and
        /// updates their counts.
        /// </summary>
        private AccountListAdapter mAccountListAdapter;

        private LinearLayout llPhotosBar, llVideosBar, llBlogBar;
        private RelativeLayout llPromosBar;
        private ImageView ivMenuCart;
        private LinearLayout llHomeMenu;
        private LinearLayout llVehicleStatus;

        /// <summary>
        /// Host activity captured in OnCreate; background callbacks use it to post work to the UI
        /// thread and to cast to HomeActivity.
        /// </summary>
        private Activity mActivity;
        /// <summary>
        /// The three receivers live from OnCreate to OnDestroy, independent of the view's lifetime.
        /// </summary>
        private ChatReceiver mChatListener;
        private AppointmentNotificationReceiver mApptNotifListener;
        private ConsultNotificationReceiver mConsultNotifListener;

        /// <summary>
        /// Per-instance flag so the incomplete-forms reminder is only considered on the first
        /// resume that has a current user.
        /// </summary>
        private bool mInitLoadDone;

        // animation
        private ViewMarginAnimation mFloatingViewAnimation;


        /// <summary>
        /// Registers the receivers here rather than with the view so broadcasts are handled for the
        /// whole fragment lifetime; each registration is matched by an unregister in OnDestroy.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // get the activity
            mActivity = Activity;
            // Each receiver is handed a callback on this fragment; new chat broadcasts end up in
            // NewChatRecieved with an appointment id and a consultation id.
            mChatListener = new ChatReceiver(NewChatRecieved, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mChatListener, new IntentFilter(BroadcastKeys.NewChat));

            // Booked-appointment broadcasts call ApointmentNotificationRecieved, which reloads the
            // schedule.
            mApptNotifListener = new AppointmentNotificationReceiver(ApointmentNotificationRecieved, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mApptNotifListener, new IntentFilter(BroadcastKeys.AppointmentBooked));

            // In-app consultation broadcasts call ConsultationNotificationReceived, which also
            // reloads the schedule.
            mConsultNotifListener = new ConsultNotificationReceiver(ConsultationNotificationReceived, this, Activity);
            LocalBroadcastManager.GetInstance(mActivity).RegisterReceiver(mConsultNotifListener, new IntentFilter(BroadcastKeys.InAppConsultation));
        }

        /// <summary>
        /// Unregisters on the same mActivity instance the receivers were registered with, before
        /// the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mChatListener);
            LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mApptNotifListener);
            LocalBroadcastManager.GetInstance(mActivity).UnregisterReceiver(mConsultNotifListener);
            base.OnDestroy();
        }

        /// <summary>
        /// Only inflates the layout; all lookups and wiring happen in OnViewCreated once the view
        /// exists.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            var view = inflater.Inflate(TelleLio.AndroidNS.Resource.Layout.fragment_home, container, false);
            return view;
        }

        /// <summary>
        /// Wires the whole screen and starts the first loads. SetupAccounts is called before
        /// lvAccounts is looked up, which works because its UI-thread callback is posted from a
        /// pool thread and cannot run until this UI-thread method has returned.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Applies the app's custom font to every view under the fragment root.
            view.FindViewById<ViewGroup>(Resource.Id.home_fragment).SetCustomFont(Activity);

            // SetSupportActionBar needs an AppCompatActivity; the cast throws InvalidCastException
            // for any other host.
            var c = (AppCompatActivity)mActivity;
            var theme = BookItApp.Theme;

            // get references to pages
            var llRoot = view.FindViewById<LinearLayout>(Resource.Id.home_fragment);
            var llBadge = view.FindViewById<LinearLayout>(Resource.Id.llCompanySelectLayout);
            tvCompanyName = view.FindViewById<ThemeTextView>(Resource.Id.companyName);
            // The company name is styled as title text in the nav bar text colour so it reads as
            // part of the toolbar.
            tvCompanyName.Type = LabelType.TitleText;
            tvCompanyName.SetTextColor(theme.NavBarTextColor);

            this.ivAccountArrow = view.FindViewById<ImageView>(Resource.Id.imgAccountArrow);
            // Tints the dropdown arrow with the nav bar text colour; SrcIn keeps the icon's shape
            // (alpha) and replaces its colour.
            var drawable = this.ivAccountArrow.Drawable;
            drawable.SetColorFilter(new PorterDuffColorFilter(theme.NavBarTextColor, PorterDuff.Mode.SrcIn));
            ivAccountArrow.SetImageDrawable(drawable);

            tvCompanyBadge = view.FindViewById<ThemeTextView>(Resource.Id.tvCompanyBadge);
            vwAccountsOverlay = view.FindViewById<View>(Resource.Id.viewAccountsOverlay);
            // The dim overlay behind the account panel stays hidden until OpenAccountList shows
            // it.
            vwAccountsOverlay.Visibility = ViewStates.Gone;

            // Starts building the account list in the background; see the method comment for the
            // ordering this relies on.
            SetupAccounts();

            // Builds an oval filled with the theme's primary colour as the badge background, with
            // primary text colour on top.
            GradientDrawable drawable2 = new GradientDrawable();
            drawable2.SetColor((int)BookItApp.Theme.PrimaryColor);
            drawable2.SetShape(ShapeType.Oval);
            tvCompanyBadge.Background = drawable2;
            tvCompanyBadge.SetTextColor(BookItApp.Theme.PrimaryTextColor);
            tvCompanyBadge.Type = LabelType.SubtitleText;
            // The size is passed with the Px unit, so the 10 given here goes through
            // ConvertDpToPixels first.
            tvCompanyBadge.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(10, mActivity));

            // account list
            llAccounts = view.FindViewById<LinearLayout>(Resource.Id.accountListLayout);
            lvAccounts = view.FindViewById<ListView>(Resource.Id.accountsListView);
            // Rows of saved accounts trigger SelectedAccount; the add button in the footer has its
            // own click handler instead.
            lvAccounts.ItemClick += SelectedAccount;

            // One animation object is created for the panel and reused by OpenAccountList and
            // CloseAccountList, which only change its target values.
            mFloatingViewAnimation = new ViewMarginAnimation(llAccounts);

            // Builds a transparent "+ add business" button in code and appends it as the list
            // footer, so it always sits below the last account.
            Button btnAdd = new Button(mActivity);
            btnAdd.SetBackgroundColor(Color.Transparent);
            btnAdd.SetTextColor(Color.Black);
            btnAdd.Typeface = BookItApp.Theme.SubtitleFont;
            btnAdd.Text = "+ " + BookItCore.AppLocalization.Labels.usr_addBusiness;
            btnAdd.Click += AddAccount;
            lvAccounts.AddFooterView(btnAdd);

            vwAccountsOverlay.Enabled = true;
            vwAccountsOverlay.Clickable = true;
            // The overlay covers the rest of the screen while the panel is open, so tapping
            // anywhere outside the panel closes it.
            vwAccountsOverlay.Click += (s, e) =>
            {
                CloseAccountList();
            };

            // The company name acts as the switcher's toggle.
            tvCompanyName.Click += (s, e) =>
            {
                if (mIsAccountListUp)
                    CloseAccountList();
                else
                    OpenAccountList();
            };

            // Badge and switcher start hidden; only the Generic app type shows the switcher and
            // sets the current company name, so other app types leave the name text untouched.
            llBadge.Visibility = ViewStates.Gone;
            tvCompanyBadge.Visibility = ViewStates.Gone;
            if (SharedConfig.AppType == SharedCore.AppType.Generic)
            {
                llBadge.Visibility = ViewStates.Visible;
                tvCompanyName.Text = BookItApp.CurrentCompany.CompanyName;
            }

            View myLoyaltyPointsBar = view.FindViewById<View>(Resource.Id.loyaltyBar);
            TextView tvLoyaltyMessage = view.FindViewById<TextView>(Resource.Id.loyaltyTVMessage);
            TextView tvLoyaltyStage = view.FindViewById<TextView>(Resource.Id.loyaltyTVStage);
            TextView tvLoyaltyPoints = view.FindViewById<TextView>(Resource.Id.loyaltyTVPoints);

            llStatusBar = view.FindViewById<LinearLayout>(Resource.Id.llLoyaltyStatus);
            // Tapping the loyalty row opens the loyalty screen.
            llStatusBar.Click += (s, e) =>
            {
                LoyaltyActivity.OpenActivity(mActivity);
            };

            // set content
            var welcomeText = string.Format(BookItCore.AppLocalization.Labels.menu_welcome_userName, BookItApp.CurrentUser.FirstName);
            // The welcome line is the localized format string filled with the current user's first
            // name.
            tvLoyaltyMessage.Text = welcomeText;

            // Loyalty level is shown as given; stage and points text are both sized as 12
            // converted to pixels.
            tvLoyaltyStage.Text = BookItApp.CurrentUser.LoyaltyLevel;
            tvLoyaltyStage.SetTextSize(ComplexUnitType.Px,StaticHelper.ConvertDpToPixels(12, mActivity));

            tvLoyaltyPoints.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(12, mActivity));
            // Points text is the number, a space and the localized label, so 120 points with a
            // label of "points" reads "120 points".
            tvLoyaltyPoints.Text = BookItApp.CurrentUser.LoyaltyPoints.ToString() + " " + BookItCore.AppLocalization.Labels.common_points;

            // With no loyalty colour the bar keeps its layout colour; Color.ParseColor throws on a
            // string it cannot parse, so a non-null value must be a valid colour string.
            if (BookItApp.CurrentUser.LoyaltyColor != null)
            {
                myLoyaltyPointsBar.SetBackgroundColor(Color.ParseColor(BookItApp.CurrentUser.LoyaltyColor));
            }
            // The cart icon is looked up in the activity, not in this fragment's view, since it is
            // not part of the fragment layout; RedrawView later sets its visibility.
            ivMenuCart = mActivity.FindViewById<ImageView>(Resource.Id.ivHomeMenuCart);

            // Add Toolbar to our activity
            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.main_toolbar);
            // Makes this fragment's toolbar the activity's action bar, clears its title and
            // colours it with the nav bar theme colours.
            c.SetSupportActionBar(toolbar);
            toolbar.Title = "";
            mActivity.SetViewColors(theme.NavBarColor, theme.NavBarTextColor, toolbar, false);

            // A themed background image makes the root transparent so the image behind it shows;
            // otherwise the root takes the menu background colour and the image view is cleared.
            if (theme.HasMenuBackgroundImage)
            {
                llRoot.SetBackgroundColor(Color.Transparent);
                ImageView ivBackground = view.FindViewById<ImageView>(Resource.Id.ivHomeMenuBack);

                var bk = Resource.Drawable.main_menu_background;
                ivBackground.SetImageDrawable(ContextCompat.GetDrawable(mActivity, bk));
            }
            else
            {
                llRoot.SetBackgroundColor(theme.MenuBackgroundColor);
                ImageView ivBackground = view.FindViewById<ImageView>(Resource.Id.ivHomeMenuBack);
                ivBackground.SetImageDrawable(null);
            }

            #region quick actions

            // Taps on the menu area are forwarded to HomeActivity's quick-nav handler; the cast
            // throws if the host is any other activity.
            llHomeMenu = view.FindViewById<LinearLayout>(Resource.Id.llHomeMenu);
            llHomeMenu.Click += ((HomeActivity)Activity).LlQuickNavMore_Click;

            // Adds a full-size image view holding the menu icon to the menu area.
            var ivMenuDots = new ImageView(mActivity);
            ivMenuDots.LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            // Mutate gives this drawable its own state, so the colour filter does not tint other
            // places that load the same icon.
            var drawable1 = mActivity.GetDrawable(Resource.Mipmap.ic_menu).Mutate();
            drawable1.SetColorFilter(new PorterDuffColorFilter(theme.NavBarTextColor, PorterDuff.Mode.SrcIn));
            ivMenuDots.SetImageDrawable(drawable1);
            llHomeMenu.AddView(ivMenuDots);

            #endregion

            srlRefreshHome = view.FindViewById<SwipeRefreshLayout>(Resource.Id.homeRefreshLayout);
            // Pull-to-refresh awaits the appointment download, then restarts all four gallery
            // loads with pInitialLoad false and stops the spinner; the gallery loads keep running
            // in the background after the spinner stops.
            srlRefreshHome.Refresh += async (a, e) =>
            {
                await DownloadAppointments();
                SetupPromos(view, false);
                SetupPhotos(view, false);
                SetupVideos(view, false);
                SetupBlogs(view, false);

                srlRefreshHome.Refreshing = false;
            };

            #region headers

            // The header and footer layouts are inflated separately and then attached to the
            // appointments list below.
            var inflater = LayoutInflater.From(mActivity);

            // Square layout params as wide as the screen, used for the photo, blog and video
            // pagers; on a 1080 px wide screen each pager becomes 1080 by 1080 px. The promos
            // pager keeps its layout size.
            LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(
                        Resources.DisplayMetrics.WidthPixels,
                        Resources.DisplayMetrics.WidthPixels);

            // Inflated with no parent because the view is handed to the list as a header view.
            var llPromos = (ViewGroup)inflater.Inflate(Resource.Layout.home_promos, null);

            llPromosBar = llPromos.FindViewById<RelativeLayout>(Resource.Id.promosBar);

            llVehicleStatus = llPromos.FindViewById<LinearLayout>(Resource.Id.llVehicleStatus);

            mVPPromos = llPromos.FindViewById<ViewPager>(Resource.Id.promosViewPager);
            // Turns off pull-to-refresh as soon as the promos pager scrolls, so a horizontal swipe
            // is not taken as a pull-down.
            mVPPromos.ScrollChange += (s, e) =>
            {
                srlRefreshHome.Enabled = false;
            };
            // Re-enables pull-to-refresh when the pager settles to idle and disables it again when
            // a new drag starts.
            mVPPromos.PageScrollStateChanged += (s, e) =>
            {
                if (e.State == ScrollStateIdle)
                    srlRefreshHome.Enabled = true;
                if (e.State == ScrollStateDragging)
                    srlRefreshHome.Enabled = false;
            };
            // tab layout
            mTLPromos = llPromos.FindViewById<TabLayout>(Resource.Id.homePromosIndicator);
            // The dot indicator follows the promos pager; passing true makes the tabs refresh when
            // the pager's adapter changes, which matters because the Setup methods swap adapters.
            mTLPromos.SetupWithViewPager(mVPPromos, true);
            mTLPromos.SetDotControlDrawable(mActivity);

            // The posts footer holds the photos, videos and blog bars, each with its own pager and
            // indicator.
            var llPosts = (ViewGroup)inflater.Inflate(Resource.Layout.home_posts, null);

            // setup views
            llPhotosBar = llPosts.FindViewById<LinearLayout>(Resource.Id.photosBar);
            llVideosBar = llPosts.FindViewById<LinearLayout>(Resource.Id.videosBar);
            llBlogBar = llPosts.FindViewById<LinearLayout>(Resource.Id.blogBar);

            // viewpager
            mVPPhotos = llPosts.FindViewById<ViewPager>(Resource.Id.photosViewPager);
            // Each footer pager gets the square params, then its dot indicator is styled and bound
            // to it.
            mVPPhotos.LayoutParameters = param;
            // tab layout
            mTLPhotos = llPosts.FindViewById<TabLayout>(Resource.Id.homePhotosIndicator);
            mTLPhotos.SetDotControlDrawable(mActivity);
            mTLPhotos.SetupWithViewPager(mVPPhotos, true);

            mVPBlogs = llPosts.FindViewById<ViewPager>(Resource.Id.blogViewPager);
            mVPBlogs.LayoutParameters = param;

            mTLBlogs = llPosts.FindViewById<TabLayout>(Resource.Id.homeBlogIndicator);
            mTLBlogs.SetDotControlDrawable(mActivity);
            mTLBlogs.SetupWithViewPager(mVPBlogs, true);

            mVPVideos = llPosts.FindViewById<ViewPager>(Resource.Id.videosViewPager);
            mVPVideos.LayoutParameters = param;

            mTLVideos = llPosts.FindViewById<TabLayout>(Resource.Id.homeVideosIndicator);
            mTLVideos.SetDotControlDrawable(mActivity);
            mTLVideos.SetupWithViewPager(mVPVideos, true);

            #endregion

            // setup action buttons
            // POST LIST VIEW

            lsvAppointments = view.FindViewById<ListView>(Resource.Id.homeAppointments);
            // ClickScheduleItem looks up the tapped row through the appointments adapter.
            lsvAppointments.ItemClick += ClickScheduleItem;

            // for items to display above
            lsvAppointments.AddHeaderView(llPromos);
            // for items to display below
            lsvAppointments.AddFooterView(llPosts);

            // The header and footer are added before this call because GetAppointments may set the
            // list adapter straight away from cache, and on older Android versions header and
            // footer views must be added before the adapter is set.
            GetAppointments();

            // draw content items the first time
            RedrawView();

            // The first loads pass true so each gallery pager gets an adapter even when its
            // content comes from cache.
            SetupPromos(view, true);
            SetupPhotos(view, true);
            SetupVideos(view, true);
            SetupBlogs(view, true);
        }

        /// <summary>
        /// Runs each time the fragment is shown: reloads the schedule, refreshes the per-company
        /// badge counts and rebuilds the account list.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            GetAppointments();
            DownloadAllUnread();
            SetupAccounts();

            // called when the fragment is shown
            if (BookItApp.CurrentUser != null)
            {
                // A mutated copy of the menu icon is tinted for this resume.
                var drawable = mActivity.GetDrawable(Resource.Mipmap.ic_menu).Mutate();
                drawable.SetColorFilter(new PorterDuffColorFilter(BookItApp.Theme.NavBarTextColor, PorterDuff.Mode.SrcIn));

                if (mActivity is HomeActivity)
                {
                    var act = (HomeActivity)mActivity;
                    // The menu area is cleared first so the new icon replaces the earlier one
                    // instead of being added beside it.
                    llHomeMenu.RemoveAllViews();

                    var ivMenuDots = new ImageView(mActivity);
                    ivMenuDots.LayoutParameters = new LinearLayout.LayoutParams(
                            ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
                    ivMenuDots.SetImageDrawable(drawable);
                    llHomeMenu.AddView(ivMenuDots);

                    // Pushes the current user's incomplete-forms count to the main menu's forms
                    // badge.
                    act.mMainMenuAdapter.SetMyFormsBadge(BookItApp.CurrentUser.IncompleteFormsCount);
                }

                // this should only happen once
                if (!mInitLoadDone)
                {
                    // The reminder dialog appears only when the stored preference still asks for
                    // it and only on the first resume of this fragment instance.
                    if (StaticPreferences.ShouldRemindIncompleteForms(mActivity))
                    {
                        // remind client if they have incomplete forms
                        var alert = new Android.App.AlertDialog.Builder(mActivity).Create();
                        alert.SetTitle(BookItCore.AppLocalization.Labels.form_alert_incomplete_title);
                        alert.SetMessage(BookItCore.AppLocalization.Messages.form_alert_incomplete_prompt);
                        // The positive button switches HomeActivity to the Forms tab.
                        alert.SetButton(BookItCore.AppLocalization.Labels.form_alert_goToForms, (c, ev) =>
                        {
                            SetCurrentPage((int)HomeTabs.Forms, null);
                        });
                        // Ignore only closes the dialog; with no preference saved, a new instance
                        // of this fragment can remind again.
                        alert.SetButton2(BookItCore.AppLocalization.Labels.common_ignore, (c, ev) =>
                        {
                        });
                        // The neutral button stores the preference that stops the reminder from
                        // appearing at all.
                        alert.SetButton3(BookItCore.AppLocalization.Labels.common_dontremindme, (c, ev) =>
                        {
                            StaticPreferences.SetDoNotRemindFormsOnHome(mActivity);
                        });
                        alert.Show();
                    }
                }
                // Set even when no dialog was shown, but only inside the current-user check, so a
                // resume without a user does not use up the one chance.
                mInitLoadDone = true;
            }
        }

        // BROADCASTS / LISTENERS

        public void ApointmentNotificationRecieved(long pAppointmentId)
        {
            // Ids of zero or below are ignored; any positive id reloads the whole schedule rather
            // than patching one row.
            if (pAppointmentId > 0)
                GetAppointments();
        }

        public void ConsultationNotificationReceived(long pConsultationId)
        {
            // Same rule as appointments: a positive consultation id reloads the schedule.
            if (pConsultationId > 0)
                GetAppointments();
        }

        public void NewChatRecieved(long pAppointmentId, long pConsultationId)
        {
            // Chat broadcasts can arrive before any schedule has been loaded, in which case there
            // is nothing to update. Afterwards the chat tab badge is set to the sum of
            // UnreadChatCount over all rows in the adapter.
            if (mAdapterAppointments == null)
                return;
            // update tray
            if (pAppointmentId > 0)
                mAdapterAppointments.UpdateUnreadCountForItem(pAppointmentId, ScheduleItemType.Appointment);
            // A broadcast may carry an appointment id, a consultation id or both; each positive id
            // updates the unread count of the matching row of its type.
            if (pConsultationId > 0)
                mAdapterAppointments.UpdateUnreadCountForItem(pConsultationId, ScheduleItemType.AppConsultation);
            // update tab
            if (mActivity is HomeActivity)
            {
                ((HomeActivity)mActivity).UpdateTabBadge(HomeTabs.Chat, (mAdapterAppointments.appointments.Sum(x => x.UnreadChatCount)));
            }
        }

        // OTHER

        private void DownloadAllUnread()
        {
            // Badge counts exist only in the Generic app type, where several companies can be
            // saved on the device.
            if (SharedConfig.AppType == SharedCore.AppType.Generic)
            {
                if (tvCompanyBadge != null)
                {
                    // Runs the network call on a pool thread and applies the results on the UI
                    // thread.
                    System.Threading.ThreadPool.QueueUserWorkItem(async state =>
                    {
                        var wh = new WebHandler();
                        // Each saved account becomes a LocalAuth, and all their user ids are sent
                        // in one counts request.
                        var accountsToDownload = BookItApp.Auth.GetAllSavedAccounts().Select(x => new LocalAuth(x)).ToList();
                        var getDlRet =
                                 await wh.GetGenericCounts(BookItApp.Auth, accountsToDownload.Select(x => x.UserId).ToList());
                        var ret = getDlRet;
                        mActivity.RunOnUiThread(() =>
                        {
                            // A null or unsuccessful result changes nothing, so the badge and the
                            // list keep their previous counts.
                            if (ret != null && ret.Success)
                            {
                                this.mBadgeCounts = ret.GenericCounts;

                                // The total leaves out the company currently logged in. With
                                // counts current 2+1, A 1+0 and B 0+3, the badge shows 4.
                                var totalCount = this.mBadgeCounts
                                                    .Where(x => x.CompanyId != BookItApp.Auth.CompanyId)
                                                    .Sum(x => x.OpenAppointmentCount + x.UnreadChatCount);

                                // update badge count
                                if (totalCount > 0)
                                {
                                    // A non-zero total shows the number and hides the dropdown
                                    // arrow in its place; zero shows the arrow again.
                                    this.tvCompanyBadge.Text = totalCount.ToString();
                                    this.tvCompanyBadge.Visibility = ViewStates.Visible;
                                    this.ivAccountArrow.Visibility = ViewStates.Gone;
                                }
                                else
                                {
                                    this.tvCompanyBadge.Visibility = ViewStates.Gone;
                                    this.ivAccountArrow.Visibility = ViewStates.Visible;
                                }

                                // Only companies already present in the account list are updated;
                                // counts for companies with no row are ignored.
                                foreach (var item in mBadgeCounts)
                                {
                                    var index = mAccountListAdapter.mItems.FindIndex(x => x.CompanyId == item.CompanyId);

                                    if (index != -1)
                                    {
                                        // entry exists, update it
                                        mAccountListAdapter.UpdateUnread(index, item.OpenAppointmentCount, item.UnreadChatCount);
                                    }
                                }

                                // One refresh after all rows are updated redraws the account list
                                // once.
                                mAccountListAdapter.NotifyDataSetChanged();
                            }
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Builds a fragment transaction through NavigationHelper for the given tab and commits it;
        /// does nothing when the host is not HomeActivity.
        /// </summary>
        private void SetCurrentPage(int position, Bundle bundle)
        {
            if (mActivity is HomeActivity)
            {
                var act = (HomeActivity)mActivity;
                var transaction = act.SupportFragmentManager.BeginTransaction();
                transaction =
                    NavigationHelper.ChangePage(position, bundle, transaction, act);
                transaction.Commit();
            }
        }

        // ACTIONS

        private async Task TryRedownloadingChats()
        {
            // Only one chat download runs at a time; a call while one is in flight returns at
            // once. It is called after each appointment download.
            if (!mDownloadingChats)
            {
                mDownloadingChats = true;
                // Fetches the chat list for the current auth, then sets the chat tab badge on the
                // UI thread to the total UnreadCount.
                List<APPChatInfo> chats = await GetChatList(BookItApp.Auth);

                mActivity.RunOnUiThread(() =>
                {
                    if (mActivity is HomeActivity)
                    {
                        var act = (HomeActivity)mActivity;
                        var totalUnread = chats.Sum(x => x.UnreadCount);
                        act.UpdateTabBadge(HomeTabs.Chat, totalUnread);
                    }
                });
                // The flag is cleared once the badge update has been posted, letting the next call
                // download again.
                mDownloadingChats = false;
            }
        }

        // BUTTON CLICK METHODS

        private void ClickScheduleItem(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Uses e.Id rather than e.Position because Position also counts the promos header row;
            // the id comes from the wrapped appointments adapter.
            var item = mAdapterAppointments.GetItemFromPosition((int)e.Id);

            // Appointments open their detail screen, consultations their consultation details;
            // each type first marks the tapped row as selected.
            if (item.Type == ScheduleItemType.Appointment)
            {
                e.View.ShowSelectedView(false);
                AppointmentDetailActivity.OpenActivity(mActivity, item.AppointmentId, false);
            }
            else if (item.Type == ScheduleItemType.AppConsultation)
            {
                e.View.ShowSelectedView(false);
                Helpers.Data.ShowConsultationDetails(mActivity, item.AppointmentId);
            }
            else if (item.Type == ScheduleItemType.Reminder)
            {
                // A reminder row loads its service from the server and, if that works, starts
                // booking it.
                e.View.ShowSelectedView(false);
                try
                {
                    var progressDialog = new Android.App.ProgressDialog(mActivity);
                    // The loading dialog shown here is closed in the UI callback whatever the
                    // result.
                    progressDialog = mActivity.GetLoadingDialog();

                    System.Threading.ThreadPool.QueueUserWorkItem(async state =>
                    {
                        // Builds a LocalAuth from the app package name and fetches the reminder's
                        // service by ServiceId on a pool thread.
                        var auth = new LocalAuth(Android.App.Application.Context.PackageName);
                        var handler = new WebHandler();

                        var getDlRet =
                                 await handler.GetService(auth, item.ServiceId);

                        var ret = getDlRet;

                        mActivity.RunOnUiThread(() =>
                        {
                            progressDialog.Dismiss();

                            if (ret != null)
                            {
                                // Needs both success and at least one service; the booking check
                                // and the wizard both use the first service in the list.
                                if (ret.Success && ret.Services.Count > 0)
                                {
                                    // TryBookingService decides whether booking may go ahead and,
                                    // if so, runs the callback, which opens the wizard in the
                                    // create-service-appointment state with that service
                                    // preselected.
                                    AWHelper.TryBookingService(ret.Services.First(), mActivity, () =>
                                    {
                                        var reqData = new WizardBundle();
                                        reqData.PreSelectedService = ret.Services.First();
                                        reqData.State = AWStates.CreateServiceAppointment;
                                        AWHelper.OpenWizard(mActivity, reqData);
                                    }, false);
                                }
                                else
                                {
                                    // A server reply without a usable service shows its message
                                    // under the request-failed title.
                                    mActivity.Alert(BookItCore.AppLocalization.Labels.common_requestFailed, ret.Message);
                                }
                            }
                            else
                            {
                                // A null reply is treated as a connection problem and asks the
                                // user to try later.
                                mActivity.Alert(BookItCore.AppLocalization.Labels.common_connectionError, BookItCore.AppLocalization.Messages.common_pleaseTryAgainLater);
                            }
                        });
                    });
                }
                catch (Exception ex)
                {
                }
            }
            else if (item.Type == ScheduleItemType.WaitingList)
            {
                e.View.ShowSelectedView(false);
                // Waiting-list rows open the class view for the row's service, date part only,
                // start time, employee, location and class schedule.
                Helpers.Data.ViewClass(mActivity, item.ServiceId, item.AppointmentDate.Date, item.StartTime, item.EmployeeId, item.LocationId, item.ClassScheduleMasterId);
            }
        }

        // DOWNLOAD & SETUP CONTENT

        private void SetupPromos(View view, bool pInitialLoad)
        {
            // Loads the promos gallery in two passes: first the list of posts from the network
            // when the area is due for update or from cache otherwise, then each post's resources
            // one by one, patching the adapter and the cache file as they arrive. The screen width
            // is sent along with both requests.
            var shouldDownload = DataHelper.ShouldUpdateArea(BIAppAreas.Promos, BookItApp.Auth);
            var screenPx = StaticHelper.GetScreenWidthPx();

            // The dots are hidden until the number of pages is known.
            mTLPromos.Visibility = ViewStates.Gone;

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var list = new List<BIPromo>();
                if (shouldDownload)
                {
                    list = await DownloadLatestPromos(BookItApp.Auth, screenPx);
                }
                else
                {
                    list = GetLatestPromos(BookItApp.Auth);
                }

                mActivity.RunOnUiThread(() =>
                {
                    // A new adapter is always built, but it is attached to the pager only on the
                    // first load or after a fresh download; on a cache-only refresh the pager
                    // keeps its current adapter.
                    mAdapterPromos = new HomeGalleryAdapter(mActivity, list);

                    if (pInitialLoad || shouldDownload)
                    {
                        mVPPromos.Adapter = mAdapterPromos;
                        mAdapterPromos.NotifyDataSetChanged();
                    }
                    // Two or more promos show the dots; exactly one leaves them Invisible, keeping
                    // their space; none hides the whole promos bar.
                    if (list.Count > 0)
                    {
                        if (list.Count > 1)
                        {
                             mTLPromos.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                             mTLPromos.Visibility = ViewStates.Invisible;
                        }
                        // The second pass runs on another pool thread so the gallery can show
                        // before any resources arrive.
                        System.Threading.ThreadPool.QueueUserWorkItem(async state1 =>
                        {
                            // ToList iterates over a copy of the list.
                            foreach (var promo in list.ToList())
                            {
                                // On a cache load, posts whose resources all already have file
                                // data are skipped; All is true for an empty list, so posts with
                                // no resources are skipped too.
                                if (!shouldDownload && promo.Resources.All(x => x.FileData != null))
                                    continue;

                                // Resources are fetched per post and stored back on the post
                                // object before the UI update is posted.
                                var resources =
                                        await GetPostResources(BookItApp.Auth, promo.PostId, screenPx);

                                promo.Resources = resources;
                                if (mActivity != null)
                                {
                                    mActivity.RunOnUiThread(() =>
                                    {
                                        // An empty result leaves the adapter and the cache file as
                                        // they were.
                                        if (resources.Count > 0)
                                        {
                                            // update the row in the adapter
                                            var amend = mAdapterPromos.mItems
                                                        .Where(x => x.PostId == promo.PostId)
                                                        .Select(x =>
                                                        {
                                                            // The Select sets Resources on every adapter item
                                                            // with the same PostId; its side effect only takes
                                                            // place because ToList forces it to run.
                                                            x.Resources = promo.Resources;
                                                            return x;
                                                        }).ToList();
                                            mAdapterPromos.NotifyDataSetChanged();

                                            // update local storage
                                            var cached = GetCachedListData<BIPromo>("latest_promos.txt", BookItApp.Auth.UserId);
                                            // The cached promos file is rewritten with the updated
                                            // post in place; a post missing from the cache is not
                                            // added, and a missing cache file is not created here.
                                            if (cached != null)
                                            {
                                                var list2 = cached.Data;

                                                if (list2.Where(x => x.PostId == promo.PostId).FirstOrDefault() != null)
                                                {
                                                    var index = list2.FindIndex(x => x.PostId == promo.PostId);
                                                    list2[index] = promo;

                                                    SaveCachedListData(list2, "latest_promos.txt", BookItApp.Auth.UserId);
                                                }
                                            }
                                        }
                                    });
                                }
                            }
                            // A last refresh after all posts have been handled.
                            if (mActivity != null)
                            {
                                mActivity.RunOnUiThread(() =>
                                {
                                    mAdapterPromos.NotifyDataSetChanged();
                                });
                            }
                        });
                    }
                    else
                    {
                        // With no promos the bar is hidden even if the company has ShowPromo on.
                        llPromosBar.Visibility = ViewStates.Gone;
                    }
                });
            });
        }

        /// <summary>
        /// Same two-pass load as SetupPromos for the photos area, cached in latest_photos.txt.
        /// </summary>
        private void SetupPhotos(View view, bool pInitialLoad)
        {
            var shouldDownload = DataHelper.ShouldUpdateArea(BIAppAreas.Photos, BookItApp.Auth);
            var screenPx = StaticHelper.GetScreenWidthPx();

            // Dots hidden until the count is known: more than one photo shows them, one leaves
            // them Invisible, none hides the photos bar.
            mTLPhotos.Visibility = ViewStates.Gone;

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var list = new List<BIPhoto>();
                if (shouldDownload)
                {
                    list = await DownloadLatestPhotos(BookItApp.Auth, screenPx);
                }
                else
                {
                    list = GetLatestPhotos(BookItApp.Auth);
                }

                mActivity.RunOnUiThread(() =>
                {
                    // The pager takes the new adapter only on the first load or after a download.
                    mAdapterPhotos = new HomeGalleryAdapter(mActivity, list);
                    if (pInitialLoad || shouldDownload)
                    {
                        mVPPhotos.Adapter = mAdapterPhotos;
                        mAdapterPhotos.NotifyDataSetChanged();
                    }
                    if (list.Count > 0)
                    {
                        if (list.Count > 1)
                        {
                             mTLPhotos.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                             mTLPhotos.Visibility = ViewStates.Invisible;
                        }
                        System.Threading.ThreadPool.QueueUserWorkItem(async state1 =>
                        {
                            foreach (var item in list.ToList())
                            {
                                // On cache loads, photos whose resources all have file data, or
                                // that have no resources, are skipped.
                                if (!shouldDownload && item.Resources.All(x => x.FileData != null))
                                    continue;

                                var resources =
                                        await GetPostResources(BookItApp.Auth, item.PostId, screenPx);

                                item.Resources = resources;
                                if (mActivity != null)
                                {
                                    mActivity.RunOnUiThread(() =>
                                    {
                                        // Empty resources leave the row and cache alone; otherwise
                                        // the matching adapter rows and the cached entry with the
                                        // same PostId are replaced.
                                        if (resources.Count > 0)
                                        {
                                            // update the row in the adapter
                                            var amend = mAdapterPhotos.mItems
                                                        .Where(x => x.PostId == item.PostId)
                                                        .Select(x =>
                                                        {
                                                            x.Resources = item.Resources;
                                                            return x;
                                                        }).ToList();
                                            mAdapterPhotos.NotifyDataSetChanged();

                                            // update local storage
                                            var cached = GetCachedListData<BIPhoto>("latest_photos.txt", BookItApp.Auth.UserId);
                                            if (cached != null)
                                            {
                                                var list2 = cached.Data;

                                                if (list2.Where(x => x.PostId == item.PostId).FirstOrDefault() != null)
                                                {
                                                    var index = list2.FindIndex(x => x.PostId == item.PostId);
                                                    list2[index] = item;

                                                    SaveCachedListData(list2, "latest_photos.txt", BookItApp.Auth.UserId);
                                                }
                                            }
                                        }
                                    });

                                }
                            }
                        });
                    }
                    else
                    {
                        // No photos hides the photos bar, overriding ShowPhotos.
                        llPhotosBar.Visibility = ViewStates.Gone;
                    }
                });
            });
        }

        /// <summary>
        /// Same two-pass load for the videos area, cached in latest_videos.txt.
        /// </summary>
        private void SetupVideos(View view, bool pInitialLoad)
        {
            var shouldDownload = DataHelper.ShouldUpdateArea(BIAppAreas.Videos, BookItApp.Auth);
            var screenPx = StaticHelper.GetScreenWidthPx();

            mTLVideos.Visibility = ViewStates.Gone;

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var list = new List<BIVideo>();
                if (shouldDownload)
                {
                    list = await DownloadLatestVideos(BookItApp.Auth, screenPx);
                }
                else
                {
                    list = GetLatestVideos(BookItApp.Auth);
                }

                mActivity.RunOnUiThread(() =>
                {
                    mAdapterVideos = new HomeGalleryAdapter(mActivity, list);
                    if (pInitialLoad || shouldDownload)
                    {
                        mVPVideos.Adapter = mAdapterVideos;
                        mAdapterVideos.NotifyDataSetChanged();
                    }
                    if (list.Count > 0)
                    {
                        // With exactly one video the dots are set to Gone rather than Invisible,
                        // so they take no space.
                        if (list.Count > 1)
                        {
                             mTLVideos.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                             mTLVideos.Visibility = ViewStates.Gone;
                        }

                        System.Threading.ThreadPool.QueueUserWorkItem(async state1 =>
                        {
                            foreach (var item in list.ToList())
                            {
                                // Cache loads skip videos whose resources are all loaded or
                                // absent.
                                if (!shouldDownload && item.Resources.All(x => x.FileData != null))
                                    continue;

                                var resources =
                                        await GetPostResources(BookItApp.Auth, item.PostId, screenPx);

                                item.Resources = resources;
                                if (mActivity != null)
                                {
                                    mActivity.RunOnUiThread(() =>
                                    {
                                        // Non-empty resources update the adapter rows and the
                                        // cached entry with the same PostId.
                                        if (resources.Count > 0)
                                        {
                                            // update the row in the adapter
                                            var amend = mAdapterVideos.mItems
                                                        .Where(x => x.PostId == item.PostId)
                                                        .Select(x =>
                                                        {
                                                            x.Resources = item.Resources;
                                                            return x;
                                                        }).ToList();
                                            mAdapterVideos.NotifyDataSetChanged();

                                            // update local storage
                                            var cached = GetCachedListData<BIVideo>("latest_videos.txt", BookItApp.Auth.UserId);
                                            if (cached != null)
                                            {
                                                var list2 = cached.Data;

                                                if (list2.Where(x => x.PostId == item.PostId).FirstOrDefault() != null)
                                                {
                                                    var index = list2.FindIndex(x => x.PostId == item.PostId);
                                                    list2[index] = item;

                                                    SaveCachedListData(list2, "latest_videos.txt", BookItApp.Auth.UserId);
                                                }
                                            }
                                        }
                                    });
                                }
                            }

                            // A last refresh of the videos adapter after the loop.
                            if (mActivity != null)
                            {
                                mActivity.RunOnUiThread(() =>
                                {
                                    mAdapterVideos.NotifyDataSetChanged();
                                });
                            }
                        });
                    }
                    else
                    {
                        // No videos hides the videos bar, overriding ShowVideos.
                        llVideosBar.Visibility = ViewStates.Gone;
                    }
                });
            });
        }

        /// <summary>
        /// Same two-pass load for the blog area, cached in latest_blogs.txt.
        /// </summary>
        private void SetupBlogs(View view, bool pInitialLoad)
        {
            var shouldDownload = DataHelper.ShouldUpdateArea(BIAppAreas.Blogs, BookItApp.Auth);
            var screenPx = StaticHelper.GetScreenWidthPx();

            mTLBlogs.Visibility = ViewStates.Gone;

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var list = new List<BIBlog>();
                if (shouldDownload)
                {
                    list = await DownloadLatestBlogs(BookItApp.Auth, screenPx);
                }
                else
                {
                    list = GetLatestBlogs(BookItApp.Auth);
                }

                mActivity.RunOnUiThread(() =>
                {
                    mAdapterBlogs = new HomeGalleryAdapter(mActivity, list);
                    if (pInitialLoad || shouldDownload)
                    {
                        mVPBlogs.Adapter = mAdapterBlogs;
                        mAdapterBlogs.NotifyDataSetChanged();
                    }
                    if (list.Count > 0)
                    {
                        // More than one post shows the dots; exactly one leaves them Invisible.
                        if (list.Count > 1)
                        {
                             mTLBlogs.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                             mTLBlogs.Visibility = ViewStates.Invisible;
                        }

                        System.Threading.ThreadPool.QueueUserWorkItem(async state1 =>
                        {
                            foreach (var item in list.ToList())
                            {
                                // Cache loads skip posts whose resources are all loaded or absent.
                                if (!shouldDownload && item.Resources.All(x => x.FileData != null))
                                    continue;

                                var resources =
                                        await GetPostResources(BookItApp.Auth, item.PostId, screenPx);

                                item.Resources = resources;
                                if (mActivity != null)
                                {
                                    mActivity.RunOnUiThread(() =>
                                    {
                                        // Non-empty resources update the adapter rows and the
                                        // cached entry with the same PostId.
                                        if (resources.Count > 0)
                                        {
                                            // update the row in the adapter
                                            var amend = mAdapterBlogs.mItems
                                                        .Where(x => x.PostId == item.PostId)
                                                        .Select(x =>
                                                        {
                                                            x.Resources = item.Resources;
                                                            return x;
                                                        }).ToList();
                                            mAdapterBlogs.NotifyDataSetChanged();

                                            // update local storage
                                            var cached = GetCachedListData<BIBlog>("latest_blogs.txt", BookItApp.Auth.UserId);
                                            if (cached != null)
                                            {
                                                var list2 = cached.Data;

                                                if (list2.Where(x => x.PostId == item.PostId).FirstOrDefault() != null)
                                                {
                                                    var index = list2.FindIndex(x => x.PostId == item.PostId);
                                                    list2[index] = item;

                                                    SaveCachedListData(list2, "latest_blogs.txt", BookItApp.Auth.UserId);
                                                }
                                            }
                                        }
                                    });
                                }
                            }
                            // A last refresh of the blog adapter after the loop.
                            if (mActivity != null)
                            {
                                mActivity.RunOnUiThread(() =>
                                {
                                    mAdapterBlogs.NotifyDataSetChanged();
                                });
                            }
                        });
                    }
                    else
                    {
                        // No blog posts hides the blog bar, overriding ShowBlog.
                        llBlogBar.Visibility = ViewStates.Gone;
                    }
                });
            });
        }

        /// <summary>
        /// Shows or hides each section from the current company's flags; with no current company
        /// every view keeps its layout visibility. It needs the bars and ivMenuCart looked up
        /// first, so OnViewCreated calls it after those lookups.
        /// </summary>
        private void RedrawView()
        {
            var passedCompany = BookItApp.CurrentCompany;

            if (passedCompany != null)
            {
                llBlogBar.Visibility = passedCompany.ShowBlog ? ViewStates.Visible : ViewStates.Gone;
                llStatusBar.Visibility = passedCompany.ShowLoyalty ? ViewStates.Visible : ViewStates.Gone;
                llPhotosBar.Visibility = passedCompany.ShowPhotos ? ViewStates.Visible : ViewStates.Gone;
                llPromosBar.Visibility = passedCompany.ShowPromo ? ViewStates.Visible : ViewStates.Gone;
                ivMenuCart.Visibility = passedCompany.ShowShop ? ViewStates.Visible : ViewStates.Gone;
                llVideosBar.Visibility = passedCompany.ShowVideos ? ViewStates.Visible : ViewStates.Gone;

                var ivMenuTools = mActivity.FindViewById<ImageView>(Resource.Id.ivHomeMenuTools);
            }
        }

        #region appointments

        /// <summary>
        /// Retrieves scheduled items either from DB or downloads
        /// </summary>
        private void GetAppointments()
        {
            // Shows the cached schedule straight away, then downloads a fresh one and the chat
            // counts on a pool thread.
            var cached = GetCachedListData<APPScheduleListItem>("cached_client_scheduled", BookItApp.Auth.UserId);

            // A missing cache or missing data shows nothing until the download finishes.
            if (cached != null && cached.Data != null)
            {
                mAdapterAppointments = new HomeAppointmentsAdapter(mActivity, cached.Data);
                lsvAppointments.Adapter = mAdapterAppointments;
                mAdapterAppointments.NotifyDataSetChanged();

                // The appointments badge counts every appointment not yet completed, confirmed or
                // not: 3 confirmed open, 1 pending and 2 completed give 4.
                var appts = cached.Data
                     .Where(x => x.Type == ScheduleItemType.Appointment && x.IsConfirmed && !x.IsCompleted)
                     .ToList();

                var pending = cached.Data
                     .Where(x => x.Type == ScheduleItemType.Appointment && !x.IsConfirmed && !x.IsCompleted)
                     .ToList();

                // update tab
                if (mActivity is HomeActivity)
                {
                    ((HomeActivity)mActivity).UpdateTabBadge(HomeTabs.Appointments, appts.Count + pending.Count);
                }
            }

            // The download and the chat refresh run one after the other, so the chat badge is
            // updated after the schedule.
            System.Threading.ThreadPool.QueueUserWorkItem(async state =>
            {
                await DownloadAppointments();
                await TryRedownloadingChats();
            });
        }

        /// <summary>
        /// Sets up the list view
        /// </summary>
        /// <returns></returns>
        private async Task DownloadAppointments()
        {
            // Offline, the schedule is left as it is and the vehicle status is still loaded from
            // cache and server.
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // A null result returns straight away, skipping the vehicle status.
                    var apps = await GetAllAppointmentsAndReminders(BookItApp.Auth);
                    if (apps != null)
                    {
                        var appts = apps
                                .Where(x => x.Type == ScheduleItemType.Appointment && x.IsConfirmed && !x.IsCompleted)
                                .ToList();

                        var pending = apps
                                .Where(x => x.Type == ScheduleItemType.Appointment && !x.IsConfirmed && !x.IsCompleted)
                                .ToList();

                        // update cache
                        SaveCachedListData(apps, "cached_client_scheduled", BookItApp.Auth.UserId);

                        // The adapter is built on the calling thread, which may be a pool thread,
                        // and attached to the list on the UI thread.
                        mAdapterAppointments = new HomeAppointmentsAdapter(mActivity, apps);

                        mActivity.RunOnUiThread(() =>
                        {
                            lsvAppointments.Adapter = mAdapterAppointments;
                            mAdapterAppointments.NotifyDataSetChanged();

                            // update tab
                            if (mActivity is HomeActivity)
                            {
                                ((HomeActivity)mActivity).UpdateTabBadge(HomeTabs.Appointments, appts.Count + pending.Count);
                            }
                        });
                    }
                    else
                    {
                        // Leaves without touching the list, the cache or the vehicle status.
                        return;
                    }
                }
                // download vehicle status
                GetVehicleStatus();
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                // Cancelled requests and any other error are only written to the console, and the
                // vehicle status step is skipped.
                System.Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Opens the add-business screen from the account list footer button.
        /// </summary>
        private void AddAccount(Object s, EventArgs e)
        {
            var intent = new Intent(mActivity, typeof(AddBusinessActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Builds the account switcher on a pool thread: loads every locally stored company and
        /// every saved account, then on the UI thread makes one row per account whose company is
        /// found locally. Accounts with no local company data get no row.
        /// </summary>
        private void SetupAccounts()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(async state =>
            {
                List<APPCompany> companies = await (await APPCompanyService.NewService()).GetAll();
                List<Account> accounts = BookItApp.Auth.GetAllSavedAccounts();

                mActivity.RunOnUiThread(new Action(() =>
                {
                    var items = new List<AccountItem>();

                    foreach (var account in accounts)
                    {
                        var auth = new LocalAuth(account);

                        // Matches each account to its company by company id.
                        var c = companies.Where(x => x.CompanyId == auth.CompanyId).FirstOrDefault();
                        if (c != null)
                        {
                            BIGenericCount genericCount = null;

                            // Counts come from the last badge download when there is one;
                            // otherwise the row starts at zero and DownloadAllUnread fills it in
                            // later.
                            if (mBadgeCounts != null)
                            {
                                genericCount =
                                    mBadgeCounts
                                        .Where(x => x.CompanyId == auth.CompanyId)
                                        .FirstOrDefault();
                            }

                            // A row is marked current when both its user name and company id match
                            // the active auth; SelectedAccount ignores taps on that row.
                            items.Add(new AccountItem
                            {
                                CompanyId = auth.CompanyId,
                                CompanyName = c.CompanyName,
                                UserId = auth.UserId,

                                Username = auth.UserName,
                                ClearPassword = auth.ClearPassword,
                                Photo = c.Logo,

                                LoginMethod = auth.LoginMethod,

                                IsCurrent =
                                    auth.UserName == BookItApp.Auth.UserName &&
                                    auth.CompanyId == BookItApp.Auth.CompanyId,

                                OpenAppointments = genericCount != null ? genericCount.OpenAppointmentCount : 0,
                                UnreadChats = genericCount != null ? genericCount.UnreadChatCount : 0
                            });
                        }
                    }

                    // Rows are drawn without dividers.
                    lvAccounts.Divider = null;

                    mAccountListAdapter = new AccountListAdapter(mActivity, items);
                    lvAccounts.Adapter = mAccountListAdapter;

                    mAccountListAdapter.NotifyDataSetChanged();
                }));
            });
        }

        /// <summary>
        /// e.Position is used directly because this list has only a footer and no header, so data
        /// rows start at position 0.
        /// </summary>
        private void SelectedAccount(Object s, AdapterView.ItemClickEventArgs e)
        {
            var item = mAccountListAdapter[e.Position];
            if (item.IsCurrent)
                return; // do not switch to the same account

            // Marks the row, reads the push token and device type for the login call, shows a
            // loading dialog and closes the panel before the request starts.
            e.View.ShowSelectedView(false);

            String deviceId = StaticPreferences.GetCurrentFirebaseToken(mActivity);
            String deviceName = StaticHelper.GetDeviceType();
            var progress = mActivity.GetLoadingDialog();

            CloseAccountList();

            System.Threading.ThreadPool.QueueUserWorkItem(async state =>
            {
                try
                {
                    var wb = new WebHandler();

                    // Logs in again with the credentials stored for the chosen account, its
                    // company id and its login method.
                    var data =
                        await wb.Login(
                            item.CompanyId,
                            item.Username,
                            item.ClearPassword,
                            deviceId,
                            deviceName,
                            item.LoginMethod);

                    var ret = data;
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            // On success the chosen account's credentials, device details and the
                            // returned user are saved, and the logged-in preference is set to
                            // true.
                            new LocalAuth(mActivity.PackageName).SaveCredentials(
                                        item.Username,
                                        item.ClearPassword,
                                        item.CompanyId,
                                        StaticHelper.GetDeviceID(),
                                        StaticHelper.GetScreenWidthPx(),
                                        StaticHelper.GetDeviceType(),
                                        new APPUser(ret), item.LoginMethod);

                            var editor = PreferenceManager.GetDefaultSharedPreferences(mActivity).Edit();
                            editor.PutBoolean(StaticPreferences.userLoggedKey, true);
                            editor.Commit();

                            // After the save, a LocalAuth built from the package name becomes
                            // BookItApp.Auth for all later calls.
                            var auth = new LocalAuth(this.mActivity.ApplicationContext.PackageName);
                            BookItApp.Auth = auth;

                            // Company and user are read from local data and replace the globals
                            // only when found, so a missing record keeps the previous value.
                            APPCompany company = await GetLocalCompanyData(auth);
                            if (company != null)
                                BookItApp.CurrentCompany = company;

                            APPUser user = await GetLocalUserData(auth);
                            if (user != null)
                                BookItApp.CurrentUser = user;

                            // Staff is every locally stored user whose role is not CustomerUser,
                            // with children loaded.
                            List<APPUser> users =
                                await (await APPUserService.NewService()).GetAllWithChildren(x => x.RoleId != Roles.CustomerUser);
                            BookItApp.AllStaff = users;

                            // (re) sync
                            SyncLocalData(auth, true);
                            // After the resync is started, the chat hub connection is opened for
                            // the new account.
                            BookItApp.ConnectToChatHub();

                            // ClearTask with NewTask starts a fresh HomeActivity and removes the
                            // current task, this fragment's activity included.
                            mActivity.RunOnUiThread(() =>
                            {
                                progress.Dismiss();

                                var intent = new Intent(mActivity, typeof(HomeActivity));
                                intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                                StartActivity(intent);
                            });
                        }
                        else
                        {
                            // A failed login shows the server message under the login-failed title
                            // and closes the dialog.
                            this.mActivity.RunOnUiThread(() =>
                            {
                                this.mActivity.Alert(BookItCore.AppLocalization.Labels.usr_login_failed, ret.Message);
                                    progress.Dismiss();
                            });
                        }
                    }
                    else
                    {
                        // A null reply shows a connection error for login and closes the dialog.
                        this.mActivity.RunOnUiThread(() =>
                        {
                            mActivity.Alert(BookItCore.AppLocalization.Labels.common_itsUsNotYou, BookItCore.AppLocalization.Messages.common_connectionError_login);
                            progress.Dismiss();
                        });
                    }
                }
                catch (Exception err)
                {
                    // Any exception only closes the loading dialog; no message is shown.
                    progress.Dismiss();
                }
            });
        }

        /// <summary>
        /// Open passes 0 as the fourth argument to Set and Close passes the negative measured
        /// height of the panel, both with 500 as the last argument; a panel measured at 600 px is
        /// moved to -600 when closing.
        /// </summary>
        private void OpenAccountList()
        {
            mFloatingViewAnimation.Set(null, null, null, 0, 500);
            llAccounts.StartAnimation(mFloatingViewAnimation);
            // The arrow points up while the panel is open; it is still hidden whenever the badge
            // is showing.
            ivAccountArrow.SetImageDrawable(mActivity.GetDrawable(Resource.Mipmap.icon_selarrow_up));

            // The overlay appears with the panel so outside taps can close it.
            vwAccountsOverlay.Visibility = ViewStates.Visible;
            mIsAccountListUp = true;
        }

        private void CloseAccountList()
        {
            // The panel's current measured height is used each time, so it follows changes in the
            // number of accounts.
            mFloatingViewAnimation.Set(null, null, null, -llAccounts.MeasuredHeight, 500);
            llAccounts.StartAnimation(mFloatingViewAnimation);
            ivAccountArrow.SetImageDrawable(mActivity.GetDrawable(Resource.Mipmap.icon_selarrow_down));

            // Hiding the overlay and clearing the flag keep the company-name toggle in step.
            vwAccountsOverlay.Visibility = ViewStates.Gone;
            mIsAccountListUp = false;
        }

        // API CALLS

        private void GetVehicleStatus()
        {
            // Only automotive companies have a vehicle status. The cached status is shown first
            // and replaced once the server answers; this may run on a pool thread, which is why
            // even the cached display is posted to the UI thread.
            if (BookItApp.CurrentCompany.IsAutomotive)
            {
                var cachedData = GetCachedListData<VehicleStatusReturn>("vehicle_status_data", BookItApp.Auth.UserId);
                if (cachedData != null)
                {
                    // display cached version if it exists
                    mActivity.RunOnUiThread(() => DisplayVehicleStatus(cachedData.Data));
                }

                System.Threading.ThreadPool.QueueUserWorkItem(async state =>
                {
                    // The request uses the current auth and its user id; the result is handled on
                    // the UI thread.
                    var webRet = await WebHandler.Instance.SimplicityCheckVehicleStatus(BookItApp.Auth, BookItApp.Auth.UserId);
                    var compRet = webRet;

                    mActivity.RunOnUiThread(() =>
                    {
                        // Only a successful result is cached and shown; failures keep whatever is
                        // on screen.
                        if (compRet != null && compRet.Success)
                        {
                            SaveCachedListData<VehicleStatusReturn>(compRet.Items, "vehicle_status_data", BookItApp.Auth.UserId);

                            DisplayVehicleStatus(compRet.Items);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Rebuilds the vehicle status cards in the promos header; a null list leaves the existing
        /// cards in place.
        /// </summary>
        private void DisplayVehicleStatus(List<VehicleStatusReturn> pItems)
        {
            // display the repair status
            if (pItems != null)
            {
                llVehicleStatus.RemoveAllViews();

                // Removes the old cards first, then adds one card per item whose trimmed
                // CurrentStatusCode is not "N".
                foreach (var r in pItems.Where(r => r.CurrentStatusCode.Trim() != "N"))
                {
                    var vehicleStatusCard = (ViewGroup)LayoutInflater.From(mActivity).Inflate(Resource.Layout.card_vehicle_status, null);
                    var vsView = new VehicleStatusView(vehicleStatusCard);
                    // The card view is filled through the host cast to BaseActivity, which throws
                    // for any other host.
                    vsView.SetContent((BaseActivity)mActivity, r, false);
                    llVehicleStatus.AddView(vehicleStatusCard);
                }
            }
        }
    }
}
