/*
 * Loads the company's packages once, when the view is created, and shows each with its price and
 * item summary. LoadPackages reads the optional location filter from the arguments and fetches
 * every package. On the UI thread it replaces mItems with the active packages that match, sorted
 * by name. The tap handler opens the detail screen for the tapped package.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The packages the company sells (at the location in the "locationId" argument, 0 for all),
    /// from the server, which alone gives their locations; tap one to see or buy it.
    /// </summary>
    public class PackagesFragment : Fragment
    {
        Activity mActivity;
        ListView mListView;
        SimpleRowAdapter<APPPackage> mAdapter;
        readonly List<APPPackage> mItems = new List<APPPackage>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_list, container, false);

            view.FindViewById<Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Visible;
            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.package_packages;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { mActivity.OnBackPressed(); };

            mListView = view.FindViewById<ListView>(Resource.Id.lvItems);
            mAdapter = new SimpleRowAdapter<APPPackage>(mActivity, mItems, x => x.Name,
                x => string.Join(" - ", new[] { x.Price.GetCurrency() }.Concat(x.ItemSummary)));
            mListView.Adapter = mAdapter;
            mListView.ItemClick += (s, e) =>
            {
                e.View.ShowSelectedView(false);
                PackageDetailActivity.OpenActivity(mActivity, mItems[e.Position], 0);
            };

            LoadPackages();
            return view;
        }

        async void LoadPackages()
        {
            // With no arguments or no "locationId" entry the value is 0, and 0 turns the location
            // filter off.
            var locationId = Arguments?.GetLong("locationId") ?? 0;
            var ret = await new WebHandler().GetPackages(BookItApp.Auth);

            mActivity.RunOnUiThread(() =>
            {
                if (ret == null || !ret.Success)
                {
                    mActivity.ToastMessage(ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater, ToastMessageStatus.Error);
                    return;
                }

                // Clearing before adding means a second load replaces the rows instead of
                // duplicating them.
                mItems.Clear();
                // Deactivated packages are dropped first, and each package's pricing is filled in
                // before filtering. Example: with locationId 5, a package stays only if one of its
                // AvailableLocations has LocationId 5. With 0, every active package stays.
                mItems.AddRange((ret.Packages ?? new List<BIPackage>()).Where(x => !x.Deactivated).Select(x => new APPPackage(x))
                    .Select(x => { x.PricingDetails = x.GetPricing(); return x; })
                    .Where(x => locationId == 0 || x.AvailableLocations.Any(l => l.LocationId == locationId))
                    .OrderBy(x => x.Name));
                mAdapter.NotifyDataSetChanged();
                mListView.HideEmptyMessage();
                if (mItems.Count == 0)
                {
                    mListView.ShowEmptyMessage(AppLocalization.Messages.package_purchase_noPackages);
                }
            });
        }
    }
}
