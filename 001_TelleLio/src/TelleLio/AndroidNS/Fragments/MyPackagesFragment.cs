/*
 * Lists the user's purchased packages with how many of their services have been redeemed.
 * DisplayData first binds the packages returned by DataHelper.GetMyPackages, then calls
 * DownloadData. DownloadData fetches packages behind a loading dialog and replaces the adapter.
 * Pull-to-refresh calls DownloadData alone. Tapping a row opens either the purchased-package
 * screen or a package detail screen. MyPackagesAdapter renders each row with a redemption summary
 * and an expired badge.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS.fragments
{
    public class MyPackagesFragment : Fragment
    {

        private ListView lvPackages;
        private MyPackagesAdapter mAdapter;
        /// <summary>
        /// Set by ShowLoading and dismissed by HideLoading. HideLoading dereferences it, so each
        /// call must follow a ShowLoading.
        /// </summary>
        private ProgressDialog mProgressDialog;
        private Activity mActivity;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = this.Activity;
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override async void OnDetach()
        {
            base.OnDetach();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var activity = (AppCompatActivity)this.Activity;
            var theme = BookItApp.Theme;
            View view = inflater.Inflate(Resource.Layout.activity_mypackages, container, false);

            //Nav Bar
            Toolbar toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(toolbar);
            toolbar.Title = "";
            ThemeTextView tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = AppLocalization.Labels.menu_myPackages;
            ThemeHelper.SetViewColors(activity, theme.NavBarColor, theme.NavBarTextColor, toolbar);
            // The toolbar back arrow behaves like the system back button.
            View btnBack = view.FindViewById<ImageView>(Resource.Id.toolbarBack);
            btnBack.Clickable = true;
            btnBack.Enabled = true;
            btnBack.Click += (s, e) => {
                activity.OnBackPressed();
            };

            lvPackages = view.FindViewById<ListView>(Resource.Id.lvPackages);
            lvPackages.ItemClick += ClickPackage;
            SwipeRefreshLayout srlRefreshPackages = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefreshPackages);
            // The refresh indicator is cleared only after DownloadData has rebound the list.
            srlRefreshPackages.Refresh += async delegate (object sender, EventArgs e)
            {
                await DownloadData();
                srlRefreshPackages.Refreshing = false;
            };
            return view;
        }

        /// <summary>
        /// A row without a Package object goes to Data.GoToPurchasedPackage by package id.
        /// Otherwise the package and its children are loaded on a pool thread, PricingDetails is
        /// filled from GetPricing, and the detail screen opens with the purchase id. If the load
        /// returns null, nothing opens.
        /// </summary>
        private void ClickPackage(object sender, AdapterView.ItemClickEventArgs e)
        {
            var pkg = mAdapter[e.Position];
            e.View.ShowSelectedView(false);
            if (pkg.Package == null)
            {
                Data.GoToPurchasedPackage(mActivity, BookItApp.Auth, pkg.PackageId);
                return;
            }
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var package = await (await APPPackageService.NewService()).GetWithChildren(pkg.PackageId, true);
                if (package != null)
                {
                    package.PricingDetails = package.GetPricing();
                    mActivity.RunOnUiThread(() =>
                    {
                        PackageDetailActivity.OpenActivity(mActivity, package, pkg.PackagePurchaseId);
                    });
                }
            });
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs after OnCreateView, so lvPackages is already assigned when the UI-thread
            // callbacks use it.
            DisplayData();
        }

        /// <summary>
        /// The GetMyPackages result is bound first, so the list shows before the download finishes.
        /// DownloadData then builds a second adapter that replaces it.
        /// </summary>
        public void DisplayData()
        {
            ThreadPool.QueueUserWorkItem(async state =>
            {
                await APPUserPackagesService.NewService();
                var packages = await DataHelper.GetMyPackages(BookItApp.Auth);
                mActivity.RunOnUiThread(() =>
                {
                    mAdapter = new MyPackagesAdapter(mActivity, packages);
                    lvPackages.Adapter = mAdapter;
                    mAdapter.NotifyDataSetChanged();
                });
                await DownloadData();
            });
        }

        /// <summary>
        /// Shows the dialog and clears any empty message on the UI thread, then downloads.
        /// Afterwards it hides the dialog, binds a new adapter and shows the empty message when
        /// zero packages come back. Count is read without a null check.
        /// </summary>
        public async Task DownloadData()
        {
            mActivity.RunOnUiThread(() =>
            {
                ShowLoading();
                lvPackages.HideEmptyMessage();
            });
            var packages = await DataHelper.DownloadMyPackages(BookItApp.Auth);
            mActivity.RunOnUiThread(() =>
            {
                HideLoading();
                mAdapter = new MyPackagesAdapter(mActivity, packages);
                lvPackages.Adapter = mAdapter;
                mAdapter.NotifyDataSetChanged();
                if (packages.Count == 0)
                {
                    lvPackages.ShowEmptyMessage(AppLocalization.Messages.package_purchase_noPackages, false);
                }
            });
        }

        public void ShowLoading()
        {
            mProgressDialog = new ProgressDialog(this.Activity);
            mProgressDialog = this.Activity.GetLoadingDialog();
        }

        public void HideLoading()
        {
            mProgressDialog.Dismiss();
        }
    }

    /// <summary>
    /// Adapter over the package list passed in; each row's position serves as its item id.
    /// </summary>
    public class MyPackagesAdapter : BaseAdapter<APPUserPackages>
    {

        /// <summary>
        /// Cached row views stored in convertView.Tag, so recycled rows skip FindViewById.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public LinearLayout llStatus { get; set; }
            public ThemeTextView tvStatus { get; set; }
            public ThemeTextView tvTitle { get; set; }
            public ThemeTextView tvDesc { get; set; }
            public ThemeTextView tvRightDetail { get; set; }
        }

        private Activity activity;
        private LayoutInflater mInflater;
        private List<APPUserPackages> mItems;

        public MyPackagesAdapter(Activity pActivity, List<APPUserPackages> pItems)
        {
            activity = pActivity;
            mItems = pItems;
            mInflater = LayoutInflater.From(pActivity);
        }

        public override APPUserPackages this[int position]
        {
            get
            {
                return mItems[position];
            }
        }

        public override int Count
        {
            get
            {
                return mItems.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            APPUserPackages item = mItems[position];
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = mInflater.Inflate(Resource.Layout.row_mypackages, parent, false);
                holder.tvTitle = convertView.FindViewById<ThemeTextView>(Resource.Id.tvRowTitle);
                holder.tvDesc = convertView.FindViewById<ThemeTextView>(Resource.Id.tvRowDesc);
                holder.tvRightDetail = convertView.FindViewById<ThemeTextView>(Resource.Id.tvRightDetail);
                holder.llStatus = convertView.FindViewById<LinearLayout>(Resource.Id.llStatus);
                holder.tvStatus = convertView.FindViewById<ThemeTextView>(Resource.Id.tvStatus);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }
            holder.tvTitle.Type = LabelType.SubtitleText;
            holder.tvStatus.Type = LabelType.SubtitleText;

            // The status strip is hidden on each bind, because a recycled row may have shown it
            // for an expired package.
            holder.llStatus.Visibility = ViewStates.Gone;
            // Default text is "nothing redeemed". A known last service with a date names it. If
            // only its id is known and a date exists, the date alone is shown. The all-redeemed
            // check below overrides all of these.
            string rowDescription = AppLocalization.Messages.package_nothingRedeemed;
            if (item.LastRedeemedService != null)
            {
                if (item.LastRedeemedOn.HasValue)
                {
                    rowDescription = string.Format(AppLocalization.Messages.package_lastRedeemedItem, item.LastRedeemedService.Name, item.LastRedeemedOn.Value.ToString("dddd MMMM dd"));
                }
            }
            else if (item.LastRedeemedServiceId > 0)
            {
                if (item.LastRedeemedOn.HasValue)
                {
                    rowDescription = string.Format(AppLocalization.Messages.pckg_lastRedeemedOn, item.LastRedeemedOn.Value.ToString("dddd MMMM dd"));
                }
            }

            // Redeemed count is the sum of TotalIncluded minus NumberAvailable per service.
            // Example: 5 included with 2 available, plus 3 included with 3 available, gives 3 + 0
            // = 3. With TotalRedemptions 8 the row shows "3/8". With 3 it shows all redeemed.
            long redeemedCount = 0;
            foreach (PackagedServiceQuantity item2 in item.PackagedServiceQuantity)
            {
                redeemedCount += item2.TotalIncluded - item2.NumberAvailable;
            }

            // Uses >=, so a count above the total still reads as all redeemed.
            if (redeemedCount >= item.TotalRedemptions)
            {
                rowDescription = AppLocalization.Messages.package_allRedeemed;
            }

            holder.tvTitle.Text = item.PackageName;
            holder.tvRightDetail.Text = string.Format("{0}/{1}", redeemedCount, item.TotalRedemptions);
            holder.tvDesc.Text = rowDescription;
            // Expired packages show the status strip with black text on the theme's pending
            // background.
            if (item.IsExpired)
            {
                holder.tvStatus.Text = AppLocalization.Labels.package_expired;
                holder.tvStatus.SetTextColor((Android.Graphics.Color.Black));
                holder.llStatus.SetBackgroundColor(BookItApp.Theme.BGPending);
                holder.llStatus.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
