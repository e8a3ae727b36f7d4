/*
 * Lists a company's services for the category id passed in Arguments, and lets the user tap one to
 * select it. Loading always runs in two steps: ReloadServices fills mServices from local services,
 * then SetAdapterData builds a new ServiceAdapter and attaches it on the UI thread. The initial
 * load runs on the thread pool. Pull-to-refresh and OnResume first download fresh services through
 * DataHelper before reloading. A location spinner handler asks the adapter to reload by location
 * and category. mCategoryId must be set from Arguments before ReloadServices gives category
 * results.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Adapters;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.AppModels;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class ServicesFragment : Android.Support.V4.App.Fragment
    {
        private ServiceAdapter mAdapter;
        private ListView lvServices;

        /// <summary>
        /// Null until ReloadServices first completes, so an adapter built before then gets null.
        /// </summary>
        private List<APPService> mServices;
        private APPCompanyLocation mSelectedLocation;

        private Activity mActivity;
        private View layout;
        private ViewGroup mParentContainer;

        /// <summary>
        /// A value of 0 makes ReloadServices show the user's favorite services instead of a single
        /// category.
        /// </summary>
        private long mCategoryId;
        /// <summary>
        /// Set at the end of the first OnResume. Later resumes that skip the download then rebuild
        /// the adapter, while the first resume leaves loading to OnViewCreated.
        /// </summary>
        private bool mInitLoadDone;

        private BIService mDownloadedService;

        private APPService mSelectedItem;

        private List<APPCompanyLocation> Locations;

        /// <summary>
        /// SetAdapterData sets this to null before every adapter build and passes it to the
        /// adapter.
        /// </summary>
        private List<long> mDisableServiceIds;

        public ServicesFragment(){}

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cached so that thread-pool callbacks can post work back to the UI thread.
            mActivity = Activity;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            layout = LayoutInflater.Inflate(Resource.Layout.fragment_services, container, false);
            mParentContainer = container;

            return inflater.Inflate(Resource.Layout.fragment_services, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ThemeHelper.SetCustomFont(view.FindViewById<ViewGroup>(Resource.Id.clParentView), mActivity);

            var act = ((AppCompatActivity)Activity);
            var theme = TelleLioApp.Theme;

            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // The toolbar becomes the action bar, and its own title is cleared so only tvTitle's
            // text shows.
            act.SetSupportActionBar(toolbar);
            toolbar.Title = string.Empty;
            view.FindViewById<ThemeTextView>(Resource.Id.tvTitle).Type = LabelType.Subtitle;
            view.FindViewById<ThemeTextView>(Resource.Id.tvTitle).Text = TelleLioCore.AppLocalization.Labels.menu_services;

            ThemeHelper.SetViewColors(Activity, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            lvServices = view.FindViewById<ListView>(Resource.Id.lvServices);
            lvServices.ItemClick += ClickService;

            var srlRefreshServices = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefreshServices);
            // Pull-to-refresh downloads services, reloads mServices and rebuilds the adapter.
            srlRefreshServices.Refresh += async (s, e) =>
            {
                try
                {
                    // If the download or the reload throws, mServices keeps its previous contents,
                    // but the adapter is still rebuilt and the spinner stopped.
                    await DataHelper.DownloadServices(TelleLioApp.Auth);
                    await ReloadServices();
                }
                catch (Exception) { }
                SetAdapterData();
                if (mActivity != null)
                {
                    mActivity.RunOnUiThread(() => srlRefreshServices.Refreshing = false);
                }
            };

            var progress = new ProgressDialog(mActivity);
            progress = StaticHelper.GetLoadingDialog(mActivity);
            // The category id is read as a JSON string stored under "categoryId". For example, "5"
            // deserializes to 5. Without Arguments, only the dialog is dismissed.
            ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                try
                {
                if (Arguments != null)
                {
                    long categoryId = JsonConvert.DeserializeObject<long>(Arguments.GetString("categoryId"));
                    mCategoryId = categoryId;
                    await ReloadServices();

                    mActivity.RunOnUiThread(() =>
                    {
                        // Skips the UI update if the activity was destroyed while loading ran.
                        if (mActivity.IsDestroyed) return;
                        SetAdapterData();
                        progress.Dismiss();
                    });
                }
                else
                {
                    progress.Dismiss();
                }
                }
                catch (Exception)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        if (!mActivity.IsDestroyed) progress.Dismiss();
                    });
                }
            });
            // Runs at once, before the background load finishes, so it builds an adapter from
            // whatever mServices holds at this point.
            SetAdapterData();
        }

        /// <summary>
        /// Looks the service up by list position. A tap on a disabled id is ignored; otherwise the
        /// row is shown selected and remembered in mSelectedItem.
        /// </summary>
        private void ClickService(object sender, AdapterView.ItemClickEventArgs e)
        {
            var canSelect = true;
            var item = mAdapter.GetService(e.Position);
            if (mDisableServiceIds != null && mDisableServiceIds.Count > 0)
            {
                if (mDisableServiceIds.Contains(item.ServiceId))
                {
                    canSelect = false;
                }
            }
            if (canSelect)
            {
                e.View.ShowSelectedView(false);
                mSelectedItem = item;
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            // Downloads only when DataHelper reports that the Services area needs an update.
            // Failures are ignored, and the list is rebuilt either way.
            if (DataHelper.ShouldUpdateArea(BIAppAreas.Services, TelleLioApp.Auth))
            {
                var progress = new ProgressDialog(mActivity);
                progress = StaticHelper.GetLoadingDialog(mActivity);
                ThreadPool.QueueUserWorkItem(async (object state) =>
                {
                    try
                    {
                        await DataHelper.DownloadServices(TelleLioApp.Auth);
                        await ReloadServices();
                    }
                    catch (Exception) { }
                    mActivity.RunOnUiThread(() =>
                    {
                        if (mActivity.IsDestroyed) return;
                        SetAdapterData();
                        progress.Dismiss();
                    });
                });
            }
            else if (mInitLoadDone && mAdapter != null)
            {
                SetAdapterData();
            }

            mInitLoadDone = true;
        }

        /// <summary>
        /// Locations is indexed by spinner position, so its order must match the spinner's items.
        /// The chosen location id is saved to preferences before the adapter reloads by location
        /// and category off the UI thread.
        /// </summary>
        private void SpnServiceLocations_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spnLocation = (Spinner)sender;
            mSelectedLocation = Locations[e.Position];
            StaticPreferences.SetServiceLocationId(mActivity, mSelectedLocation.LocationId);

            var progress = new ProgressDialog(mActivity);
            progress = StaticHelper.GetLoadingDialog(mActivity);
            ThreadPool.QueueUserWorkItem(async (object state) =>
            {
                await mAdapter.GetByLocationAndCategory(mSelectedLocation.LocationId, mCategoryId);
                mActivity.RunOnUiThread(() =>
                {
                    mAdapter.NotifyDataSetChanged();
                    progress.Dismiss();
                });
            });
        }

        /// <summary>
        /// Returns with mServices unchanged when there are no Arguments. The Select calls set
        /// IsFavorite on the loaded service objects themselves. For example, with favorites {3} and
        /// category 5 holding services 3 and 4, service 3 is marked favorite and service 4 is not.
        /// </summary>
        private async System.Threading.Tasks.Task ReloadServices()
        {
            if (Arguments == null) return;
            var serviceService = await APPServiceService.NewService();
            var userService = await APPUserService.NewService();
            var user = await userService.GetWithChildren(TelleLioApp.Auth.UserId);
            var storedServices = await serviceService.GetAllWithChildren(x => x.CompanyId == TelleLioApp.Auth.CompanyId);
            if (mCategoryId == 0)
            {
                // In favorites mode every kept service is a favorite, so each one is flagged true.
                mServices = storedServices.Where(x => user.FavoriteServices.Any(s => x.ServiceId == s.ServiceId)).Select(c => { c.IsFavorite = true; return c; }).ToList();
            }
            else
            {
                mServices = storedServices.Where(x => x.ServiceCategoryId == mCategoryId).Select(c => { c.IsFavorite = user.FavoriteServices.Any(x => x.ServiceId == c.ServiceId); return c; }).ToList();
            }
        }

        public void SetAdapterData()
        {
            mDisableServiceIds = null;
            // A location id of 0 is passed when no location has been chosen.
            mAdapter = new ServiceAdapter(mActivity, mServices, mSelectedLocation?.LocationId ?? 0, mDisableServiceIds);
            // When no activity is cached, the new adapter is created but never attached to the
            // list.
            if (mActivity != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    lvServices.Adapter = mAdapter;
                    mAdapter.NotifyDataSetChanged();
                });
            }
        }
    }
}
