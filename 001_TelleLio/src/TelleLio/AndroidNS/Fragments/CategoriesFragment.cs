/*
 * Shows the list of service and package categories, either as a step of the appointment wizard
 * (when built with a WizardActivity, which sets AWController) or as a standalone page hosted by
 * HomeActivity. The list always reaches the screen through SetAdapterData, which builds or refills
 * a CategoryAdapter on a thread-pool thread for the selected location and then binds it on the UI
 * thread. OnViewCreated, OnResume, pull-to-refresh and the location spinner all end in that call.
 * SetupLocationSpinner loads company locations, puts an "all locations" entry with id 0 first, and
 * restores the location id saved in StaticPreferences. Tapping a category either advances the
 * wizard or opens the services or packages page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;
using System.Threading.Tasks;
using SharedCore.Helpers;
using TelleLio.Models;
using SharedCore;
using TelleLio.AndroidNS.Adapters;
using BookItHelper.AndroidNS.Helpers;
using TelleLio.AndroidNS.Helpers;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views.InputMethods;
using SharedCore.Domain.Records;
using BookItCore;
using SharedCore.Enums;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using SharedCore.Domain.Api.Enums;
using TelleLio.Models.Enums;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    public class CategoriesFragment : AWFragment
    {

        private CategoryAdapter mAdapter;
        private ListView lvCategories;
        private Spinner spnServiceLocations;
        /// <summary>
        /// Location whose id filters the adapter. Both null and the "all locations" entry give the
        /// adapter id 0. It is set by the spinner, by OnResume, or fixed from the wizard's original
        /// request store location.
        /// </summary>
        private APPCompanyLocation mSelectedLocation;
        private Activity mActivity;
        /// <summary>
        /// Cleared when the wizard supplies a fixed store location. SetupLocationSpinner then
        /// returns at once, so the spinner is never filled and the location cannot change.
        /// </summary>
        private bool mAllowChangeLocation = true;
        private View layout;
        private ViewGroup mParentContainer;
        /// <summary>
        /// Stays false until the first OnResume ends. Only later resumes may take the branch that
        /// re-applies the saved location.
        /// </summary>
        private bool mInitLoadDone = false;
        /// <summary>
        /// Last tapped category. GetNextData reads it to copy its id into the wizard request.
        /// </summary>
        private CategoryListTableItem mSelectedItem = null;
        /// <summary>
        /// Locations sorted by name, with the "all locations" entry at index 0. Spinner positions
        /// index this list directly. It stays null until SetupLocationSpinner finds more than one
        /// location.
        /// </summary>
        private List<APPCompanyLocation> Locations;
        /// <summary>
        /// One-permit semaphore. Overlapping SetAdapterData calls cannot create or refill the
        /// adapter at the same time.
        /// </summary>
        private readonly SemaphoreSlim mAdapterLock = new SemaphoreSlim(1, 1);

        public CategoriesFragment() { }

        /// <summary>
        /// Stores the wizard as AWController. This switches click handling to the wizard, hides the
        /// toolbar and booking button, and passes false as the adapter flag that is true for the
        /// standalone page.
        /// </summary>
        public CategoriesFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            AWController = pInstanceActivity;
            WizardTitle = AppLocalization.Labels.appt_wizard_chooseCategory;
        }

        #region events

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = this.Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The view kept in layout is the one OnResumeFragment later passes to
            // SetupLocationSpinner. It is also the view returned below, not attached to the
            // container.
            layout = inflater.Inflate(Resource.Layout.fragment_categories, container, false);
            mParentContainer = container;
            return layout;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ThemeHelper.SetCustomFont(view.FindViewById<ViewGroup>(Resource.Id.fragmentCategories), mActivity);
            // The host must be an AppCompatActivity, because SetSupportActionBar needs one.
            var activity = (AppCompatActivity)mActivity;
            var theme = BookItApp.Theme;

            Toolbar toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(toolbar);
            toolbar.Title = "";
            ThemeTextView tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.menu_categories;

            ThemeHelper.SetViewColors(mActivity, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            LoadingButton btnBookAppt = view.FindViewById<LoadingButton>(Resource.Id.floatingButton);
            btnBookAppt.Text = AppLocalization.Labels.appt_bookApptBtn.ToLower();
            btnBookAppt.IsPrimary = true;
            btnBookAppt.Click += (s, e) => {
                WizardBundle bundle = new WizardBundle();
                bundle.State = AWStates.CreateServiceAppointment;
                AWHelper.OpenWizard(mActivity, bundle);
            };

            // When hosted by the wizard, the fragment's own toolbar and booking button are hidden.
            if (AWController != null)
            {
                toolbar.Visibility = ViewStates.Gone;
                btnBookAppt.Visibility = ViewStates.Gone;
            }

            lvCategories = view.FindViewById<ListView>(Resource.Id.lvCategories);
            lvCategories.ItemClick += ClickCategory;
            SwipeRefreshLayout srlRefreshCategories = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefreshCategories);
            // Pull-to-refresh downloads services and then packages in sequence. It then rebuilds
            // the list and reloads the spinner on the UI thread before clearing the refresh
            // indicator.
            srlRefreshCategories.Refresh += async delegate (object sender, EventArgs e)
            {
                await DataHelper.DownloadServices(BookItApp.Auth);
                await DataHelper.DownloadPackages(BookItApp.Auth);
                if (mActivity != null)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        SetAdapterData();
                        SetupLocationSpinner(view);
                    });
                }
                srlRefreshCategories.Refreshing = false;
            };
            // Adding services to an existing request that has a store location fixes the location
            // to that store. This must run before SetupLocationSpinner so that method returns
            // early.
            if (AWController != null && AWController.mAddMultiServiceDelegate != null && AWController.mAddMultiServiceDelegate.OriginalRequestStoreLocation != null)
            {
                mSelectedLocation = new APPCompanyLocation(AWController.mAddMultiServiceDelegate.OriginalRequestStoreLocation);
                mAllowChangeLocation = false;
            }
            SetupLocationSpinner(view);
            SetAdapterData();

            // Hidden whenever the company disallows client booking, even outside the wizard.
            if (!BookItApp.CurrentCompany.AllowClientBooking)
            {
                btnBookAppt.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Inside the wizard, this stores the category id, clears any preselected services list and
        /// advances. On its own page, a package category opens the packages page with the location
        /// id (0 when none is selected). A category with id 0 opens services with the favorites
        /// flag. Any other category opens services with its id as a string.
        /// </summary>
        private void ClickCategory(object sender, AdapterView.ItemClickEventArgs e)
        {
            e.View.ShowSelectedView(false);
            CategoryListTableItem category = mAdapter.GetCategory(e.Position);
            mSelectedItem = category;
            if (AWController != null)
            {
                AWController.mCategoryId = category.Id;
                AWController.mPreSelectedServicesList = null;
                AWController.GoNext();
            }
            else
            {
                HomeActivity activity = (HomeActivity)mActivity;
                Bundle bundle = new Bundle();
                if (category.IsPackageCategory)
                {
                    bundle.PutLong("locationId", mSelectedLocation != null ? mSelectedLocation.LocationId : 0);
                    activity.SetCurrentPage(NavigationHelper.PAGE_PACKAGES, bundle);
                }
                else
                {
                    if (category.Id == 0)
                    {
                        bundle.PutString("fromFavorites", "true");
                    }
                    else
                    {
                        bundle.PutString("categoryId", category.Id.ToString());
                    }
                    activity.SetCurrentPage(NavigationHelper.PAGE_SERVICES, bundle);
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // If services or packages are due for an update, only the stale ones are downloaded on
            // a pool thread. The list is then rebuilt and the loading dialog dismissed. Otherwise,
            // on a later resume with an adapter, the saved location is applied again.
            if (DataHelper.ShouldUpdateArea(BIAppAreas.Services, BookItApp.Auth)
                || DataHelper.ShouldUpdateArea(BIAppAreas.Packages, BookItApp.Auth))
            {
                var progress = new ProgressDialog(mActivity);
                progress = mActivity.GetLoadingDialog();
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    if (DataHelper.ShouldUpdateArea(BIAppAreas.Services, BookItApp.Auth))
                    {
                        await DataHelper.DownloadServices(BookItApp.Auth);
                    }
                    if (DataHelper.ShouldUpdateArea(BIAppAreas.Packages, BookItApp.Auth))
                    {
                        await DataHelper.DownloadPackages(BookItApp.Auth);
                    }
                    mActivity.RunOnUiThread(() =>
                    {
                        SetAdapterData();
                        progress.Dismiss();
                    });
                });
            }
            else if (mInitLoadDone && mAdapter != null)
            {
                // Example: saved id 12 at index 3 selects position 3 and reloads the list. Saved
                // id 0 matches the "all locations" entry at index 0 and does not reload. An id
                // missing from the list changes nothing. A null or empty list always reloads.
                if (this.Locations != null)
                {
                    if (this.Locations.Count > 0)
                    {
                        var pos = this.Locations.FindIndex(x => x.LocationId == StaticPreferences.GetServiceLocationId(mActivity));
                        if (pos > -1)
                        {
                            spnServiceLocations.SetSelection(pos);
                            mSelectedLocation = this.Locations[pos];
                            if (this.Locations[pos].LocationId > 0)
                            {
                                SetAdapterData();
                            }
                        }
                    }
                    else
                    {
                        SetAdapterData();
                    }
                }
                else
                {
                    SetAdapterData();
                }
            }
            // Set after every branch, so the first resume never takes the re-apply branch.
            mInitLoadDone = true;
        }

        /// <summary>
        /// Reloads the location spinner on a pool thread using the view kept by OnCreateView.
        /// Nothing happens before that view exists.
        /// </summary>
        public override void OnResumeFragment()
        {
            base.OnResumeFragment();
            if (layout != null)
            {
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    await SetupLocationSpinner(layout);
                });
            }
        }

        /// <summary>
        /// Fetches locations off the UI thread, then updates the spinner on it. One location or
        /// none hides the spinner. Example: B(5) and A(7) become [All(0), A(7), B(5)]. With saved
        /// id 5, pos is 2, so position 2 is selected and the list reloaded.
        /// </summary>
        public async Task SetupLocationSpinner(View view)
        {
            if (!mAllowChangeLocation)
            {
                return;
            }
            spnServiceLocations = view.FindViewById<Spinner>(Resource.Id.spnServiceLocations);
            var store = await DataHelper.GetCompanyLocations(BookItApp.Auth);
            var companyLocations = store;
            this.mActivity.RunOnUiThread(() =>
            {
                if (companyLocations != null)
                {
                    if (companyLocations.Count > 1)
                    {
                        this.spnServiceLocations.Visibility = ViewStates.Visible;
                        Locations = companyLocations.OrderBy(x => x.LocationName).ToList();
                        APPCompanyLocation allLocations = new APPCompanyLocation();
                        allLocations.LocationId = 0;
                        allLocations.LocationName = AppLocalization.Labels.common_allLocations;
                        Locations.Insert(0, allLocations);
                        List<string> locationNames = Locations.Select(x => x.LocationName).ToList();

                        ArrayAdapter<string> adapter = new ArrayAdapter<string>(mActivity, Resource.Layout.spinner_small_item, locationNames);
                        spnServiceLocations.Adapter = adapter;
                        spnServiceLocations.ItemSelected += SpnServiceLocations_ItemSelected;
                        var pos = Locations.FindIndex(x => x.LocationId == StaticPreferences.GetServiceLocationId(mActivity));
                        if (pos > -1)
                        {
                            mSelectedLocation = this.Locations[pos];
                            // Only a nonzero saved id forces the selection and a reload. Saved id
                            // 0 leaves the spinner on its default first entry.
                            if (this.Locations[pos].LocationId > 0)
                            {
                                this.mActivity.RunOnUiThread(() =>
                                {
                                    adapter.NotifyDataSetChanged();
                                    spnServiceLocations.SetSelection(pos, true);
                                    SetAdapterData();
                                });
                            }
                        }
                    }
                    else
                    {
                        this.spnServiceLocations.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    this.spnServiceLocations.Visibility = ViewStates.Gone;
                }
            });

        }

        /// <summary>
        /// The spinner's names were built from Locations in the same order, so e.Position indexes
        /// that list. The id is saved so that OnResume and later spinner setups restore it, and the
        /// category list is reloaded for it.
        /// </summary>
        void SpnServiceLocations_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            mSelectedLocation = this.Locations[e.Position];
            StaticPreferences.SetServiceLocationId(mActivity, mSelectedLocation.LocationId);
            SetAdapterData();
        }

        #endregion

        #region AWMethods

        /// <summary>
        /// Copies the tapped category id into the wizard request. It does nothing when there is no
        /// request item or no category has been tapped.
        /// </summary>
        public override async Task GetNextData()
        {
            if (AWRequestItem != null && mSelectedItem != null)
            {
                AWRequestItem.CategoryId = mSelectedItem.Id;
            }
        }

        /// <summary>
        /// The page shows only when it is not in the wizard's skip list and no single service or
        /// services list is preselected. This dereferences AWController, so it applies only inside
        /// the wizard.
        /// </summary>
        public override bool ShouldShowPage()
        {
            bool shouldShow = false;
            if (!AWController.mSkipPages.Contains(this.GetType()) && AWController.mPreSelectedService == null && AWController.mPreSelectedServicesList == null)
            {
                shouldShow = true;
            }
            return shouldShow;
        }
        #endregion

        /// <summary>
        /// Shows a loading dialog, then works on a pool thread. Under the lock, the first call
        /// constructs the adapter and later calls await SetData, both with location id 0 when none
        /// is selected. After the lock is released, the adapter is bound and notified on the UI
        /// thread, and the dialog is dismissed.
        /// </summary>
        public void SetAdapterData()
        {
            var progress = new ProgressDialog(mActivity);
            progress = mActivity.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                await mAdapterLock.WaitAsync();
                try
                {
                if (mAdapter == null)
                {
                    mAdapter = new CategoryAdapter(mActivity, mSelectedLocation != null ? mSelectedLocation.LocationId : 0, true, AWController == null, false);
                }
                else
                {
                    await mAdapter.SetData(mSelectedLocation != null ? mSelectedLocation.LocationId : 0, true, AWController == null, false);
                }
                }
                finally
                {
                    mAdapterLock.Release();
                }

                if (this.mActivity != null)
                {
                    this.mActivity.RunOnUiThread(() =>
                    {
                        lvCategories.Adapter = mAdapter;
                        mAdapter.NotifyDataSetChanged();
                    });
                }
                mActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                });
            });
        }
    }
}
