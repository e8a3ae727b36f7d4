/*
 * Lists services in a ListView through SimpleRowAdapter, showing the name and, unless the price is
 * hidden, the price with the length. The list is rebuilt on every resume. Under a wizard
 * controller the toolbar is hidden and the list comes from the controller's preselected services
 * or its category. Outside the wizard a tap opens the detail page. Inside it, a tap fetches the
 * full service, may offer an in-app consultation, then stores the service on the controller and
 * advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using TelleLio.Models.Models;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The services of one category (category 0: the client's favourites) at the chosen service
    /// location, in two modes. On its own (PAGE_SERVICES, arguments "categoryId" or "fromFavorites";
    /// without them every service) a tap opens the service's details. As a wizard page it lists
    /// AWController's category (or its preselected services), and a tap makes the chosen service
    /// the wizard's and moves on; a service with an in-app consultation offers it first.
    /// </summary>
    public class ServicesFragment : AWFragment
    {
        Activity mActivity;
        ListView mListView;
        SimpleRowAdapter<APPService> mAdapter;
        /// <summary>
        /// Backing list shared with the adapter; LoadServices clears and refills it in place, so
        /// the adapter keeps the same instance.
        /// </summary>
        readonly List<APPService> mServices = new List<APPService>();

        public ServicesFragment() { }

        public ServicesFragment(WizardActivity pInstanceActivity) : base(pInstanceActivity)
        {
            WizardTitle = AppLocalization.Labels.appt_wizard_chooseService;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_list, container, false);

            view.FindViewById<Toolbar>(Resource.Id.toolbar).Visibility = AWController == null ? ViewStates.Visible : ViewStates.Gone;
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.menu_services;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { mActivity.OnBackPressed(); };

            mListView = view.FindViewById<ListView>(Resource.Id.lvItems);
            mAdapter = new SimpleRowAdapter<APPService>(mActivity, mServices, x => x.Name,
                x => x.HidePrice ? x.LengthMins.GetTimeLength() : $"{x.Price.GetCurrency()} - {x.LengthMins.GetTimeLength()}");
            mListView.Adapter = mAdapter;
            mListView.ItemClick += ClickService;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // OnResume and OnResumeFragment both reload the list, so whichever one the host calls
            // refreshes it.
            LoadServices();
        }

        public override void OnResumeFragment()
        {
            base.OnResumeFragment();
            LoadServices();
        }

        public override bool ShouldShowPage()
        {
            // The page is passed over when the wizard was told to skip it or already has a chosen
            // service, as when booking starts from the detail screen.
            return !AWController.mSkipPages.Contains(typeof(ServicesFragment)) && AWController.mPreSelectedService == null;
        }

        /// <summary>The category listed: 0 for the favourites, null (no arguments) for every service.</summary>
        long? GetCategoryId()
        {
            if (AWController != null)
            {
                return AWController.mCategoryId;
            }
            if (Arguments?.GetString("fromFavorites") == "true")
            {
                return 0;
            }
            var categoryId = Arguments?.GetString("categoryId");
            // "categoryId" is read as a string and parsed, so it must hold digits; "fromFavorites"
            // takes precedence over it.
            return string.IsNullOrEmpty(categoryId) ? (long?)null : long.Parse(categoryId);
        }

        async void LoadServices()
        {
            // Nothing loads until OnCreateView has set up the list and its adapter.
            if (mListView == null)
            {
                return;
            }

            // A wizard's preselected list is shown as given, without the filters below.
            var services = AWController?.mPreSelectedServicesList;
            if (services == null)
            {
                var categoryId = GetCategoryId();
                var locationId = StaticPreferences.GetServiceLocationId(mActivity);
                var favoriteIds = (await DataHelper.GetFavorites(BookItApp.Auth)).Select(x => x.ServiceId).ToList();
                // Awaited before the local store is read below, so the read comes after it.
                await DataHelper.GetServices(BookItApp.Auth);
                var all = await (await APPServiceService.NewService()).GetAllWithChildren(x => x.CompanyId == BookItApp.Auth.CompanyId, true)
                    ?? new List<APPService>();
                // Keeps active services that match the category rule (null: any; 0: the favourite
                // ids; otherwise the category id) and are offered at the chosen location (0: any).
                // For example, category 5 with location 2 keeps only active category-5 services
                // that list location 2, ordered by Sequence and then Name.
                services = all.Where(x => !x.Deactivated
                        && (categoryId == null || (categoryId == 0 ? favoriteIds.Contains(x.ServiceId) : x.ServiceCategoryId == categoryId))
                        && (locationId == 0 || x.Locations.Any(l => l.LocationId == locationId)))
                    .OrderBy(x => x.Sequence).ThenBy(x => x.Name).ToList();
            }

            mActivity?.RunOnUiThread(() =>
            {
                mServices.Clear();
                mServices.AddRange(services);
                mAdapter.NotifyDataSetChanged();
                mListView.HideEmptyMessage();
                // Any earlier empty message is cleared first, so it shows only when this load
                // gives no services.
                if (mServices.Count == 0)
                {
                    mListView.ShowEmptyMessage(AppLocalization.Labels.common_unavailable);
                }
            });
        }

        async void ClickService(object sender, AdapterView.ItemClickEventArgs e)
        {
            e.View.ShowSelectedView(false);
            var item = mAdapter[e.Position];
            if (AWController == null)
            {
                // Outside the wizard, the detail page gets the service id under
                // ServiceDetailFragment's argument key, stored as a long to match how that
                // fragment reads it.
                var bundle = new Bundle();
                bundle.PutLong(ServiceDetailFragment.ARG_SERVICE_ID, item.ServiceId);
                ((HomeActivity)mActivity).SetCurrentPage(NavigationHelper.PAGE_SERVICE_DETAIL, bundle);
                return;
            }

            var progress = mActivity.GetLoadingDialog();
            // The list holds APPService rows while the wizard needs the full service, so it is
            // loaded behind a loading dialog; a null result ends in an alert.
            var service = await DataHelper.GetService(BookItApp.Auth, item.ServiceId);
            progress.Dismiss();
            if (service == null)
            {
                mActivity.Alert(AppLocalization.Labels.common_requestFailed, AppLocalization.Messages.common_pleaseTryAgainLater);
                return;
            }
            // The consultation is offered only when the wizard isn't already the consultation
            // wizard.
            if (AWController.mState != AWStates.CreateInAppConsulation && item.IsInAppConsultationAvailable)
            {
                OfferConsultation(item, service);
                return;
            }
            AWController.mService = service;
            AWController.GoNext();
        }

        /// <summary>
        /// A service with an in-app consultation: the consultation wizard opens for it when the
        /// user asks for one (or the service requires it); otherwise the booking goes on.
        /// </summary>
        void OfferConsultation(APPService pItem, BIService pService)
        {
            Action consult = () =>
            {
                var bundle = new WizardBundle
                {
                    State = AWStates.CreateInAppConsulation,
                    PreSelectedService = pService,
                    SkipPages = new List<Type> { typeof(CategoriesFragment), typeof(ServicesFragment) }
                };
                // The application context is taken before the current wizard activity finishes, so
                // the new wizard opens from a context that outlives it.
                Context context = Android.App.Application.Context;
                mActivity.Finish();
                AWHelper.OpenWizard(context, bundle);
            };
            // When the consultation is required, Cancel does nothing and only the in-app button
            // goes on. When it is optional, Book continues this booking with the service and the
            // in-app button switches wizards.
            if (pItem.IsConsultationRequired)
            {
                mActivity.Alert(pItem.Name, AppLocalization.Labels.appt_inApp_consultRequired,
                    AppLocalization.Labels.common_cancelBtn, AppLocalization.Labels.appt_inAppBtn, null, consult);
            }
            else
            {
                mActivity.Alert(pItem.Name, AppLocalization.Labels.appt_consultOption,
                    AppLocalization.Labels.appt_book, AppLocalization.Labels.appt_inAppBtn, () =>
                    {
                        AWController.mService = pService;
                        AWController.GoNext();
                    }, consult);
            }
        }
    }
}
