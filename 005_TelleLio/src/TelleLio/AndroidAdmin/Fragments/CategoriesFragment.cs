/*
 * Shows a list of service and package categories with an optional location filter, reloading it
 * from downloaded data when needed. Views are set up when the view is created; the location
 * spinner and the list are both filled from there. SetAdapterData fills the list adapter on a
 * thread-pool thread, one call at a time, and binds it on the UI thread. The chosen location is
 * saved in StaticPreferences and read back when the spinner is built and on resume.
 * Swipe-to-refresh and OnResume download services and packages before reloading, and OnResume does
 * so only when DataHelper reports those areas as due.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore;
using BookItCore.BusinessLogic;
using TelleLio.Models.Enums;
using SharedCore.Domain;
using SharedCore.Helpers;
using System.Threading.Tasks;
using System.Threading;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class CategoriesFragment : Android.Support.V4.App.Fragment
    {
        private CategoryAdapter mAdapter;
        private ListView lvCategories;
        private Spinner spnServiceLocations;
        private APPCompanyLocation mSelectedLocation;
        /// <summary>
        /// Allows one holder at a time, so concurrent SetAdapterData calls create or update
        /// mAdapter one after another.
        /// </summary>
        private readonly SemaphoreSlim mAdapterLock = new SemaphoreSlim(1, 1);
        private Activity mActivity;
        View layout;
        private ViewGroup mParentContainer;
        /// <summary>
        /// Stays false until the first OnResume finishes, so that call does not reload the list a
        /// second time after OnViewCreated has already loaded it.
        /// </summary>
        bool mInitLoadDone;
        CategoryListTableItem mSelectedItem;
        /// <summary>
        /// Sorted locations with an "all locations" entry (LocationId 0) at index 0, so list
        /// positions match spinner positions; stays null when the company has one location or none.
        /// </summary>
        List<APPCompanyLocation> Locations;

        public CategoriesFragment() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cached because the work queued later runs off the UI thread and calls back through
            // this activity.
            mActivity = Activity;

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            layout = LayoutInflater.Inflate(Resource.Layout.Categories, container, false);

            mParentContainer = container;


            return inflater.Inflate(Resource.Layout.Categories, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ThemeHelper.SetCustomFont(view.FindViewById<ViewGroup>(Resource.Id.fglTouchCategories), mActivity);

            var act = (Android.Support.V7.App.AppCompatActivity)Activity;
            var theme = BookItApp.Theme;
            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarCategories);

            act.SetSupportActionBar(toolbar);

            toolbar.Title = "";
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.toolbarTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.menu_categories;
            ThemeHelper.SetViewColors(Activity, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            lvCategories = view.FindViewById<ListView>(Resource.Id.lvCategories);
            lvCategories.ItemClick += ClickCategory;

            var srlRefreshCategories = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefreshCategories);
            // Downloads services and then packages before the list and spinner are rebuilt, so
            // both show the new data.
            srlRefreshCategories.Refresh += async (a, c) =>
            {
                await DataHelper.DownloadServices(BookItApp.Auth);
                await DataHelper.DownloadPackages(BookItApp.Auth);

                //We need to wait until the UI was loaded otherwise will be not loaded properly the table
                if(mActivity != null)
                    mActivity.RunOnUiThread(() =>
                    {
                        SetAdapterData();
                        SetupLocationSpinner(view);
                    });

                // Runs after the UI work has only been queued, so the refresh indicator can stop
                // before the list is rebound.
                srlRefreshCategories.Refreshing = false;
            };

            // The spinner task is not awaited, so SetAdapterData starts straight away with no
            // location, which loads all locations (id 0).
            SetupLocationSpinner(view);
            SetAdapterData();
        }

        private void ClickCategory(object sender, AdapterView.ItemClickEventArgs e)
        {
            e.View.ShowSelectedView();

            // mAdapter maps the clicked position to its category item.
            var value = mAdapter.GetCategory(e.Position);
            mSelectedItem = value;

            var parent = (HomeActivity)mActivity;

            var bundle = new Bundle();
            // Package categories are keyed by the selected location (0 when none is selected);
            // other categories use Id, where 0 marks the favorites entry.
            if (value.IsPackageCategory)
            {
                bundle.PutLong("locationId", mSelectedLocation != null ? mSelectedLocation.LocationId : 0);
            }
            else
            {
                if (value.Id == 0)
                {
                    bundle.PutString("fromFavorites", "true");
                }
                else
                {
                    bundle.PutString("categoryId", value.Id.ToString());
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // When either area needs updating, only the areas still due are downloaded on a pool
            // thread, and the list is then reloaded on the UI thread.
            if ((DataHelper.ShouldUpdateArea(BIAppAreas.Services, BookItApp.Auth) || DataHelper.ShouldUpdateArea(BIAppAreas.Packages, BookItApp.Auth)))
            {
                ProgressDialog progress = new ProgressDialog(mActivity);
                progress = StaticHelper.GetLoadingDialog(mActivity);
                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    if (DataHelper.ShouldUpdateArea(BIAppAreas.Services, BookItApp.Auth))
                        await DataHelper.DownloadServices(BookItApp.Auth);

                    if (DataHelper.ShouldUpdateArea(BIAppAreas.Packages, BookItApp.Auth))
                        await DataHelper.DownloadPackages(BookItApp.Auth);

                    if (mActivity != null)
                        mActivity.RunOnUiThread(() =>
                        {
                            SetAdapterData();
                            progress.Dismiss();
                        });
                });
            }
            else
            {
                // Otherwise the list is reloaded only after the first resume, so the current
                // location choice is applied again.
                if (mInitLoadDone && mAdapter != null)
                {
                    if (Locations != null)
                    {
                        if (Locations.Count > 0)
                        {
                            // Restores the saved location in the spinner. For example, with a
                            // saved id of 7 at index 2, position 2 is selected and the list is
                            // reloaded; a saved id of 0 matches "all locations" and does not
                            // reload.
                            var index = Locations.FindIndex(x => x.LocationId == StaticPreferences.GetServiceLocationId(mActivity));
                            if (index > -1)
                            {
                                spnServiceLocations.SetSelection(index);
                                mSelectedLocation = Locations[index];

                                if (Locations[index].LocationId > 0)
                                {
                                    SetAdapterData();
                                }
                            }
                        }
                        else
                            SetAdapterData();
                    }
                    else
                        SetAdapterData();
                }
            }

            // Set after either branch, so every later resume takes the reload path.
            mInitLoadDone = true;
        }

        /// <summary>
        /// Shows the spinner only when the company has more than one location and hides it
        /// otherwise, including when the lookup returns null.
        /// </summary>
        public async Task SetupLocationSpinner(View view)
        {
            spnServiceLocations = view.FindViewById<Spinner>(Resource.Id.spnServiceLocations);
            var companyLocations = await DataHelper.GetCompanyLocations(BookItApp.Auth);

            mActivity.RunOnUiThread(() =>
            {
                if (companyLocations != null)
                {
                    if (companyLocations.Count > 1)
                    {
                        spnServiceLocations.Visibility = ViewStates.Visible;
                        // With three company locations this gives four entries: "all locations" at
                        // 0, then the three sorted by name.
                        Locations = companyLocations.OrderBy(x => x.LocationName).ToList();
                        var allLocations = new APPCompanyLocation() { LocationId = 0, LocationName = AppLocalization.Labels.common_allLocations };
                        Locations.Insert(0, allLocations);

                        var items = Locations.Select(x => x.LocationName).ToList();
                        var adapter = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, items);
                        spnServiceLocations.Adapter = adapter;
                        // Subscribed after the adapter is set, so any selection change saves the
                        // location and reloads the list.
                        spnServiceLocations.ItemSelected += SpnServiceLocations_ItemSelected;

                        // When the saved location is not found, mSelectedLocation keeps its
                        // previous value and the spinner shows its first entry.
                        var index = Locations.FindIndex(x => x.LocationId == StaticPreferences.GetServiceLocationId(mActivity));
                        if (index > -1)
                        {
                            mSelectedLocation = Locations[index];

                            // The list is reloaded only for a specific location, because "all
                            // locations" (id 0) matches the list loaded when the view was created.
                            if (Locations[index].LocationId > 0)
                            {
                                mActivity.RunOnUiThread(() =>
                                {
                                    adapter.NotifyDataSetChanged();

                                    spnServiceLocations.SetSelection(index, true);
                                    SetAdapterData();
                                });
                            }
                        }
                    }
                    else
                        spnServiceLocations.Visibility = ViewStates.Gone;
                }
                else
                {
                    spnServiceLocations.Visibility = ViewStates.Gone;
                }
            });


        }

        /// <summary>
        /// Stores the chosen location for later resumes and reloads the list for it; position
        /// indexes Locations, which shares the spinner's order.
        /// </summary>
        private void SpnServiceLocations_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;

            mSelectedLocation = Locations[e.Position];
            StaticPreferences.SetServiceLocationId(mActivity, mSelectedLocation.LocationId);

            SetAdapterData();
        }

        /// <summary>
        /// Loads or updates the adapter off the UI thread, then binds and refreshes the list and
        /// closes the loading dialog on the UI thread.
        /// </summary>
        public void SetAdapterData()
        {
            ProgressDialog progress = new ProgressDialog(mActivity);
            progress = StaticHelper.GetLoadingDialog(mActivity);
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                await mAdapterLock.WaitAsync();
                try
                {
                // The first call builds the adapter for the location; later calls refill the same
                // instance. A null selection is passed as 0, the same id as "all locations".
                if (mAdapter == null)
                    mAdapter = new CategoryAdapter(Activity, mSelectedLocation != null ? mSelectedLocation.LocationId : 0);
                else
                    await mAdapter.SetData(mSelectedLocation != null ? mSelectedLocation.LocationId : 0, true, true);
                }
                finally
                {
                    // Released in finally, so a failed load does not block every later call.
                    mAdapterLock.Release();
                }

                if (mActivity != null)
                    mActivity.RunOnUiThread(() =>
                    {
                        // The adapter is assigned again on each call, so the first load also
                        // attaches it to the list.
                        lvCategories.Adapter = mAdapter;
                        mAdapter.NotifyDataSetChanged();
                    });

                mActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                });
            });
        }
    }

    #region CatTable
    /// <summary>
    /// One row of the category list: Id 0 on a non-package row marks favorites, and
    /// IsPackageCategory sends a click down the location-based path.
    /// </summary>
    public class CategoryListTableItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public List<APPService> Services { get; set; }
        public bool IsPackageCategory { get; set; }
    }
    #endregion
}
