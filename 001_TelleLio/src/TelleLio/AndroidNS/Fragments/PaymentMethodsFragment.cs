/*
 * Lists the signed-in user's payment methods, with an add-card footer button when card payments
 * are enabled and a PayPal entry when PayPal is enabled. GetPaymentMethods reads the methods
 * through a local service, downloads them when none are stored, and rebuilds PaymentMethodsAdapter
 * on the UI thread. It is started from OnCreateView and OnResume through
 * StartLoadingPaymentMethods, and also from the swipe-to-refresh handler. ShowLoading and
 * HideLoading share mProgressDialog across these loads. Tapping a card entry replaces the main
 * content with its detail fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Enums;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.fragments
{
    public class PaymentMethodsFragment : Android.Support.V4.App.Fragment
    {
        private Activity mActivity;

        private PaymentMethodsAdapter mAdapter;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Set to false in OnCreate and only passed on to PaymentMethodsAdapter.
        /// </summary>
        private bool mIsForPaymentSelection;
        private ListView mLvItems;

        #region Lifecycle
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = Activity;
            mIsForPaymentSelection = false;
        }
        
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_list_payment_methods, container, false);
            // Setup toolbar
            var activity = (AppCompatActivity)Activity;
            var userTheme = BookItApp.Theme;
            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(toolbar);
            toolbar.Title = "";

            var txtHeading = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            txtHeading.Type = LabelType.Subtitle;
            txtHeading.Text = AppLocalization.Labels.menu_payments;
            ThemeHelper.SetViewColors(activity, userTheme.NavBarColor, userTheme.NavBarTextColor, toolbar, false);

            // Setup back button
            var btBack = view.FindViewById<ImageView>(Resource.Id.ivBack);
            btBack.Clickable = true;
            btBack.Enabled = true;
            btBack.Click += (s, e) =>
            {
                ((Activity)activity).OnBackPressed();
            };

            mLvItems = view.FindViewById<ListView>(Resource.Id.lvPaymentMethods);
            mLvItems.ItemClick += ClickItem;
            if (BookItApp.CurrentCompany.IsCardPaymentEnabled)
            {
                var btnAdd = new Button(mActivity);
                btnAdd.SetBackgroundColor(Color.Transparent);
                btnAdd.SetTextColor(Color.Black);
                btnAdd.TextAlignment = Android.Views.TextAlignment.Center;
                btnAdd.SetAllCaps(false);
                btnAdd.Typeface = BookItApp.Theme.SubtitleFont;
                btnAdd.Text = AppLocalization.Labels.pay_addCardBtn.ToLower();
                // The 12 dp size is converted to pixels and applied with the Px unit, so it scales
                // with screen density.
                btnAdd.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(12, mActivity));
                btnAdd.Click += AddPaymentMethod;
                mLvItems.AddFooterView(btnAdd);
            }

            // On first display OnResume runs right after this and starts a second load;
            // ShowLoading's IsShowing check keeps that load from opening another dialog while one
            // is showing.
            StartLoadingPaymentMethods();

            var srlRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlPaymentMethods);
            // Unlike StartLoadingPaymentMethods, this awaits the load, so the refresh spinner is
            // cleared only after the load finishes or fails.
            srlRefresh.Refresh += async (a, c) =>
            {
                try
                {
                    await GetPaymentMethods();
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("PaymentMethodsFragment", ex.ToString());
                    HideLoading();
                }
                srlRefresh.Refreshing = false;
            };

            return view;
        }

        private void AddPaymentMethod(object sender, EventArgs e)
        {
            AddPaymentMethodActivity.OpenActivity(mActivity);
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            StartLoadingPaymentMethods();
        }
        #endregion

        #region View stuff
        private void ClickItem(object sender, AdapterView.ItemClickEventArgs e)
        {
            var model = mAdapter.GetItemFromPosition(e.Position);

            // Only card entries have a detail screen; tapping the PayPal entry does nothing.
            if (model.Type == PaymentType.Stripe)
            {
                e.View.ShowSelectedView(false);
                var trans = ((AppCompatActivity)mActivity).SupportFragmentManager.BeginTransaction();
                var fragment = new PaymentMethodDetailFragment(model);
                trans.Replace(Resource.Id.frgMainContent, fragment);
                // Adding to the back stack lets the back button return to this list, which reloads
                // its methods when it is shown again.
                trans.AddToBackStack("paymentMethodDetail");
                trans.Commit();
            }
        }
        public async Task GetPaymentMethods()
        {
            ((Activity)Activity).RunOnUiThread(() => {
                ShowLoading();
            });

            

            var service = await APPPaymentMethodService.NewService();
            List<APPPaymentMethod> items = await service.GetAllWithChildren(x => x.UserId == BookItApp.Auth.UserId);

            // If it is empty, then refresh from the company
            if(items.Count == 0)
            {
                // A user with no stored methods gets them from
                // DataHelper.DownloadCustomerPaymentMethods instead, and that result is used as
                // returned.
                items = await DataHelper.DownloadCustomerPaymentMethods(BookItApp.Auth);
            }

            // Every card from either source is tagged Stripe; the Select changes the objects in
            // place, and ToList makes a new list.
            items = items.Select(x =>
            {
                x.Type = PaymentType.Stripe;
                return x;
            }).ToList();

            if (BookItApp.CurrentCompany.IsPayPalEnabled)
            {
                // The PayPal entry is the default only when no card is. All returns true on an
                // empty list, so with zero cards PayPal becomes the default, and with one default
                // card among three it does not.
                items.Add(new APPPaymentMethod
                {
                    CardId = "",
                    Type = PaymentType.PayPal,
                    IsDefault = items.All(x => x.IsDefault == false)
                });
            }

            

            // If the fragment was detached during the awaits, the method returns without touching
            // the list or the dialog.
            var activity = Activity;
            if (activity == null)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                // A new adapter is built on each load instead of updating the old one, so
                // ClickItem reads from the most recently loaded list.
                mAdapter = new PaymentMethodsAdapter(activity, items, mIsForPaymentSelection);
                mLvItems.Adapter = mAdapter;
                mAdapter.NotifyDataSetChanged();
                HideLoading();
            });
        }


        /// <summary>
        /// Starts a load that is not awaited; a failure is logged and its loading dialog closed.
        /// </summary>
        private void StartLoadingPaymentMethods()
        {
            // The continuation runs only for a faulted task and is scheduled on the caller's
            // synchronization context, which is the UI thread when called from the lifecycle
            // methods. It checks Activity before closing the dialog because the fragment may be
            // gone.
            GetPaymentMethods().ContinueWith(t =>
            {
                Android.Util.Log.Error("PaymentMethodsFragment", t.Exception.ToString());
                if (Activity != null)
                {
                    HideLoading();
                }
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void ShowLoading()
        {
            if (mProgressDialog != null && mProgressDialog.IsShowing)
            {
                return;
            }
            mProgressDialog = new ProgressDialog(Activity);
            mProgressDialog = StaticHelper.GetLoadingDialog(Activity);
        }

        public void HideLoading()
        {
            // Dismisses whatever mProgressDialog currently holds, which is null until ShowLoading
            // has run.
            mProgressDialog.Dismiss();
        }
        #endregion
    }
}
