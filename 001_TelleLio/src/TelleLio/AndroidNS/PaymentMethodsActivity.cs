/*
 * Lists the signed-in user's payment methods, either for managing them or for picking one and
 * handing it back to the caller. Loading runs on a thread-pool worker. GetPaymentMethods reads the
 * local service first and downloads only when that yields nothing, while pull-to-refresh always
 * downloads. Both paths mark each entry as Stripe, may append a PayPal entry, and then rebuild the
 * adapter on the UI thread. OnResume triggers a load, so coming back from adding a card refreshes
 * the list. In selection mode a tapped Stripe entry starts a default-change request, and the item
 * is returned as JSON without waiting for that request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using static TelleLio.AndroidNS.Helpers.ThemeHelper;
using TelleLio.AndroidNS.backend;
using TelleLio.Models.Enums;
using Newtonsoft.Json;
using SharedCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Payment Methods", MainLauncher = false, Theme = "@style/MyAppTheme")]
    public class PaymentMethodsActivity : BaseActivity
    {
        /// <summary>
        /// Replaced by a new instance on every load rather than updated in place; ClickItem
        /// resolves tapped rows through whichever instance is current.
        /// </summary>
        private PaymentMethodsAdapter mAdapter;
        /// <summary>
        /// Decides whether a tap returns a result or opens the detail fragment, and whether rows
        /// show the default radio indicator.
        /// </summary>
        private bool mIsForPaymentSelection;

        private ListView mLvItems;
        private ProgressBar pbLoader;

        public static void OpenActivity(Context pCtx, bool pIsForSelection)
        {
            var intent = new Intent(pCtx, typeof(PaymentMethodsActivity));
            // The key must match the one read in OnCreate.
            intent.PutExtra("isForSelection", pIsForSelection);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.paymentmethodslayout);
            var theme = BookItApp.Theme;

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // The visible title comes from the themed text view below, so the toolbar's own title
            // is blanked.
            toolbar.Title = "";

            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.txt_newbooking_title);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = BookItCore.AppLocalization.Labels.menu_payments;

            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            var back = (View)FindViewById<ImageView>(Resource.Id.img_home_close);
            back.Clickable = true;
            back.Enabled = true;

            back.Click += (s, e) =>
            {
                Finish();
            };

            pbLoader = FindViewById<ProgressBar>(Resource.Id.pbCustomerInformation);
            // A missing extra falls back to false, which means manage mode.
            mIsForPaymentSelection = Intent.GetBooleanExtra("isForSelection", false);
            mLvItems = FindViewById<ListView>(Resource.Id.lv_paymentmethods);
            mLvItems.ItemClick += ClickItem;

            var srlRefreshHome = FindViewById<SwipeRefreshLayout>(Resource.Id.srl_paymentMethodsRefresh);

            // Unlike GetPaymentMethods, a refresh skips the local service and always downloads,
            // then repeats the same tagging and PayPal steps.
            srlRefreshHome.Refresh += (a, c) =>
            {
                // Cleared at once so the swipe spinner does not stay up during the download; the
                // UI-thread block clears it again afterwards.
                srlRefreshHome.Refreshing = false;
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    var items = await DataHelper.DownloadCustomerPaymentMethods(BookItApp.Auth);

                    RunOnUiThread(() =>
                    {
                        // Each entry is relabelled Stripe whatever Type it arrived with.
                        items = items.Select(x =>
                        {
                            x.Type = PaymentType.Stripe;
                            return x;
                        }).ToList();

                        if (BookItApp.CurrentCompany.IsPayPalEnabled)
                        {
                            // The PayPal entry has an empty CardId and is default only when no
                            // card is. With cards [A (default), B] it is not default. With no
                            // cards, All is true on an empty list, so PayPal becomes default.
                            items.Add(new APPPaymentMethod()
                            {
                                CardId = "",
                                Type = PaymentType.PayPal,
                                IsDefault = items.All(x => !x.IsDefault)
                            });
                        }

                        mAdapter = new PaymentMethodsAdapter(this, items,
                            mIsForPaymentSelection);
                        mLvItems.Adapter = mAdapter;
                        mAdapter.NotifyDataSetChanged();
                        srlRefreshHome.Refreshing = false;
                    });
                });
            };

            // The footer is added once, before any adapter is set, and is not rebuilt on later
            // loads.
            if (BookItApp.CurrentCompany.IsCardPaymentEnabled)
            {
                var label = new Button(this);
                label.SetBackgroundColor(Color.Transparent);
                label.SetTextColor(Color.Black);
                label.TextAlignment = TextAlignment.Center;
                label.SetAllCaps(false);
                label.Typeface = BookItApp.Theme.SubtitleFont;
                label.Text = BookItCore.AppLocalization.Labels.pay_addCardBtn.ToLower();
                // 12 dp is converted to pixels and applied in Px units, so the size scales with
                // screen density.
                label.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(12f, this));
                label.Click += AddPaymentMethod;
                mLvItems.AddFooterView(label);
            }
        }

        private void AddPaymentMethod(object sender, EventArgs e)
        {
            AddPaymentMethodActivity.OpenActivity(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            GetPaymentMethods();
        }

        private void ClickItem(object sender, AdapterView.ItemClickEventArgs e)
        {
            // No header views are added, so the list position indexes mItems directly.
            var item = mAdapter.GetItemFromPosition(e.Position);
            if (mIsForPaymentSelection)
            {
                // Only card entries have a CardId to make default; PayPal is returned without that
                // call.
                if (item.Type == PaymentType.Stripe)
                {
                    ChangedDefaultMethod(item);
                }

                var resultIntent = new Intent();
                // Serialized with Json.NET under "data", so the receiver has to deserialize it as
                // APPPaymentMethod.
                resultIntent.PutExtra("data", JsonConvert.SerializeObject(item));
                SetResult(Result.Ok, resultIntent);
                Finish();
            }
            else
            {
                // In manage mode only Stripe and Clover entries open details; PayPal taps do
                // nothing.
                if (item.Type == PaymentType.Stripe || item.Type == PaymentType.Clover)
                {
                    e.View.ShowSelectedView(false);
                    var transaction = SupportFragmentManager.BeginTransaction();
                    var programmingNotesDialog = new PaymentMethodDetailFragment(item);
                    transaction.Replace(Resource.Id.containerPaymentMethods, programmingNotesDialog);
                    // Adding to the back stack makes Back pop the detail fragment instead of
                    // finishing the activity.
                    transaction.AddToBackStack("paymentMethodDetail");
                    transaction.Commit();
                }
            }
        }

        public void ShowLoading()
        {
            pbLoader.Visibility = ViewStates.Visible;
        }

        public void HideLoading()
        {
            pbLoader.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Called from OnResume and after a default change. It shows the loader, builds the list on
        /// a worker thread, and swaps in a new adapter on the UI thread.
        /// </summary>
        public void GetPaymentMethods()
        {
            // setting the loader (pbLoader) always using the main thread
            RunOnUiThread(() =>
            {
                ShowLoading();
            });

            // doing API calls using background thread
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var service = await APPPaymentMethodService.NewService();
                var items = await service.GetAllWithChildren(x => x.UserId == BookItApp.Auth.UserId);

                // A download happens only when the local service has no methods for this user.
                if (items.Count == 0)
                {
                    items = await DataHelper.DownloadCustomerPaymentMethods(BookItApp.Auth);
                }

                items = items.Select(x =>
                {
                    x.Type = PaymentType.Stripe;
                    return x;
                }).ToList();

                if (BookItApp.CurrentCompany.IsPayPalEnabled)
                {
                    items.Add(new APPPaymentMethod()
                    {
                        CardId = "",
                        Type = PaymentType.PayPal,
                        IsDefault = items.All(x => !x.IsDefault)
                    });
                }

                // performing local UI updates (locals UI elements, not binding changes) using the main thread
                RunOnUiThread(() =>
                {
                    // A fresh adapter replaces the old one, and the loader is hidden only after
                    // that swap.
                    mAdapter = new PaymentMethodsAdapter(this, items, mIsForPaymentSelection);
                    mLvItems.Adapter = mAdapter;
                    mAdapter.NotifyDataSetChanged();
                    HideLoading();
                });
            });
        }

        /// <summary>
        /// Callers do not await this. Once the service call completes it reloads the list, and in
        /// selection mode the activity has normally finished by then.
        /// </summary>
        public async void ChangedDefaultMethod(APPPaymentMethod pItem)
        {
            var service = await APPPaymentMethodService.NewService();
            await service.SetPaymentMethodAsDefault(pItem.CardId, BookItApp.Auth);
            GetPaymentMethods();
        }
    }

    /// <summary>
    /// Binds payment methods to paymentmethoditem rows. mShowRadioButton follows the activity's
    /// selection mode.
    /// </summary>
    public class PaymentMethodsAdapter : BaseAdapter<APPPaymentMethod>
    {
        public List<APPPaymentMethod> mItems;
        private Activity mContext;
        private bool mShowRadioButton;

        public PaymentMethodsAdapter(Activity c, List<APPPaymentMethod> pItems, bool pShowRadioBtn)
        {
            mItems = pItems;
            mContext = c;
            mShowRadioButton = pShowRadioBtn;
        }

        public override APPPaymentMethod this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// The row id is simply its position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public APPPaymentMethod GetItemFromPosition(int position)
        {
            return mItems[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var serviceItem = mItems[position];

            // Recycled rows are reused, so the default label and radio visibility are reset before
            // each binding.
            var view = convertView;
            if (view == null)
                view = mContext.LayoutInflater.Inflate(Resource.Layout.paymentmethoditem, null);
            var tvPaymentMethod = view.FindViewById<ThemeTextView>(Resource.Id.tv_paymentMethodName);
            var tvIsDefault = view.FindViewById<ThemeTextView>(Resource.Id.tv_defaultMethod);
            var ivRadio = view.FindViewById<ImageView>(Resource.Id.img_isDefault);
            var ivPaymentMethod = view.FindViewById<ImageView>(Resource.Id.paymentTypeImage);

            tvIsDefault.Visibility = ViewStates.Gone;
            ivRadio.Visibility = ViewStates.Gone;

            tvPaymentMethod.SetTextColor(Color.Black);
            tvIsDefault.SetTextColor(Color.Black);

            // A Stripe entry shows its masked last four digits, so Last4 "4242" becomes "••••
            // 4242". Any other type gets the PayPal checkout label, or empty text when that label
            // is null.
            if (serviceItem.Type == PaymentType.Stripe) // stripe
            {
                tvPaymentMethod.Text = $"•••• {serviceItem.Last4}";
            }
            else
            {
                tvPaymentMethod.Text = BookItCore.AppLocalization.Labels.pay_paypalCheckout ?? "";
            }

            if (serviceItem.Type == PaymentType.PayPal)
            {
                ivPaymentMethod.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.card_paypal));
            }
            else if (!string.IsNullOrEmpty(serviceItem.Brand))
            {
                // The drawable name is built from the brand. "American Express" becomes
                // "card_americanexpress". GetIdentifier returns 0 when no drawable has that name,
                // which leads to the generic card image.
                int resourceId = mContext.Resources.GetIdentifier("card_" + serviceItem.Brand.Replace(" ", "").ToLower(), "drawable", mContext.PackageName);

                if (resourceId > 0)
                {
                    ivPaymentMethod.SetImageDrawable(mContext.GetDrawable(resourceId));
                }
                else
                {
                    ivPaymentMethod.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.card_cardblue));
                }
            }

            if (serviceItem.IsDefault)
            {
                ivRadio.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.selected_radio));
            }
            else
            {
                ivRadio.SetImageDrawable(mContext.GetDrawable(Resource.Drawable.not_selected_radio));
            }

            // PayPal never shows a radio; other entries show one only in selection mode.
            if (serviceItem.Type == PaymentType.PayPal)
            {
                ivRadio.Visibility = ViewStates.Gone;
            }
            else if (mShowRadioButton)
            {
                ivRadio.Visibility = ViewStates.Visible;
            }
            else
            {
                ivRadio.Visibility = ViewStates.Gone;
            }

            return view;
        }
    }
}
