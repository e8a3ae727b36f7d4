/*
 * Shows one package either as an offer to buy or as a package the user already owns, and runs
 * purchase and redemption from that screen. OpenActivity parks the package in a per-user cache and
 * puts only a purchase id in the intent. OnCreate takes the package back out, builds the header
 * and pricing list, looks up a default payment method in the background and calls GetPackage,
 * which loads the purchase record for a positive id before SetDetails draws either mode. Buying
 * runs from TapPurchase through an optional location pick to PurchasePackage, directly or after
 * PayByPaypal and the Success callback. Child screens report back through OnActivityResult, keyed
 * by the three request codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using PayPalExpressCheckout;
using BookItCore;
using BookItCore.PayPalApi;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.domain;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Dialogs;
using TelleLio.AndroidNS.Delegates;
using Newtonsoft.Json;
using TelleLio.AndroidNS.fragments;
using SharedCore.Enums;
using SharedCore.DataServices.Implementation;
using SharedCore.Helper;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using SharedCore.Domain;
using Xamarin.Forms.Platform.Android;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Package", Theme = "@style/MyAppTheme")]
    public class PackageDetailActivity : BaseActivity, IPayPalResultDelegate
    {
        #region Fields

        /// <summary>
        /// Request codes given to StartActivityForResult; OnActivityResult uses them to tell which
        /// child screen returned, so the three values must stay distinct.
        /// </summary>
        const int RESULT_SELECT_CLASS = 0;
        const int RESULT_SELECT_LOCATION = 1;
        const int RESULT_SELECT_PAYMENT = 2;

        Button btnNavCount;
        ListView lvPricing;
        LoadingButton btnPurchase, btnBookService, btnBookClass;
        ThemeTextView tvPackageName;
        ImageView ivPhoto;
        Button btnIncludedItems;
        ThemeTextView tvPrice, tvLabelLocation, tvLocationName, tvLabelExpires, tvExpiryDate, tvDescription;

        APPUser mUser;
        /// <summary>
        /// Package on display, filled in OnCreate from the cache and read by nearly every method
        /// below.
        /// </summary>
        public APPPackage mPackage;
        /// <summary>
        /// Purchase record holding the per-service counts; set by GetPackage for a positive id or
        /// after a successful PurchasePackage, and read only in purchased mode.
        /// </summary>
        public APPUserPackages mUserPackage;
        private PricingAdapter mAdapter;
        /// <summary>
        /// One line per packaged service, e.g. "2/5" followed by the service name, built by
        /// SetDetails in purchased mode; it stays null until that branch has run.
        /// </summary>
        List<string> newItemSummary;
        /// <summary>
        /// Picks which of the two layouts SetDetails draws; it becomes true once a purchase record
        /// is loaded or a purchase succeeds.
        /// </summary>
        public bool mShowingPurchasedPackage = false;
        /// <summary>
        /// Null until the default-card lookup, the PayPal fallback or the payment picker sets it;
        /// TapPurchase and the location result both refuse to pay while it is null.
        /// </summary>
        private APPPaymentMethod mSelectedPaymentMethod = null;
        /// <summary>
        /// Kept in a field because the PayPal path finishes later in Success, which still needs the
        /// chosen location after the web flow.
        /// </summary>
        long mPurchasedLocationId = 0;
        #endregion


        #region static functions

        /// <summary>
        /// The package travels through the cached-data store under a fixed key scoped to the user
        /// rather than as an intent extra, and OnCreate deletes that entry after reading it. A
        /// purchase id of 0 opens the screen in buy mode, while a positive id loads that purchase.
        /// </summary>
        public static void OpenActivity(Context pCtx, APPPackage pPackage, long pPurchasedPackageId)
        {
            Intent intent = new Intent(pCtx, typeof(PackageDetailActivity));

            DataHelper.SaveCachedData(pPackage, "bundle_viewPackage", BookItApp.Auth.UserId);
            intent.PutExtra("purchasedPackageId", pPurchasedPackageId);

            pCtx.StartActivity(intent);
        }

        #endregion

        #region Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.activity_ui_package_detail2);
            // Forms is set up here because PayPalWebView is later turned into a support fragment
            // with CreateSupportFragment.
            Xamarin.Forms.Forms.Init(this, null);

            ThemeHelper.ThemeSetting theme = BookItApp.Theme;

            // Navigation
            Toolbar navigationBar = FindViewById<Toolbar>(Resource.Id.view_navigationBar);
            SetSupportActionBar(navigationBar);
            navigationBar.Title = "";
            ThemeTextView navigationTitle = FindViewById<ThemeTextView>(Resource.Id.tv_navBarTitle);
            navigationTitle.Type = LabelType.Subtitle;
            navigationTitle.Text = AppLocalization.Labels.menu_package;
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, navigationBar);

            // The drawer icon serves as a back button and just finishes the activity.
            View backButton = FindViewById<ImageView>(Resource.Id.iv_drawerTitle);
            backButton.Clickable = true;
            backButton.Enabled = true;
            backButton.Click += (s, e) => { Finish(); };

            // The nav-bar count button stays hidden until SetDetails shows redemption progress for
            // a purchased package.
            btnNavCount = FindViewById<Button>(Resource.Id.menu_btn_cart_count);
            btnNavCount.Typeface = theme.SubtitleFont;
            btnNavCount.Visibility = ViewStates.Gone;

            lvPricing = FindViewById<ListView>(Resource.Id.lv_pricing);
            lvPricing.ItemClick += ClickedPricingList;

            btnPurchase = FindViewById<LoadingButton>(Resource.Id.btn_purchase);
            btnBookService = FindViewById<LoadingButton>(Resource.Id.btn_bookService);
            btnBookClass = FindViewById<LoadingButton>(Resource.Id.btn_bookClass);

            // The header is inflated on its own and added to the list, so it scrolls together with
            // the pricing rows.
            var header = (ViewGroup)LayoutInflater.From(this).Inflate(Resource.Layout.item_ui_package_detailheader, null);
            tvPackageName = header.FindViewById<ThemeTextView>(Resource.Id.tv_packageName);
            tvPackageName.Text = "";
            ivPhoto = header.FindViewById<ImageView>(Resource.Id.iv_package);
            btnIncludedItems = header.FindViewById<Button>(Resource.Id.btn_itemsIncluded);
            btnIncludedItems.Typeface = theme.SubtitleFont;
            tvPrice = header.FindViewById<ThemeTextView>(Resource.Id.tv_price);
            tvPrice.Text = "";
            tvLabelLocation = header.FindViewById<ThemeTextView>(Resource.Id.tv_label_packLocation);
            tvLocationName = header.FindViewById<ThemeTextView>(Resource.Id.tv_location);
            tvLocationName.Text = "";
            tvLabelExpires = header.FindViewById<ThemeTextView>(Resource.Id.tv_label_packExpire);
            tvExpiryDate = header.FindViewById<ThemeTextView>(Resource.Id.tv_expiry_date);
            tvExpiryDate.Text = "";
            tvDescription = header.FindViewById<ThemeTextView>(Resource.Id.tv_description);
            tvDescription.Text = "";

            tvLabelExpires.Text = AppLocalization.Labels.common_expires;

            // Added before the adapter is set below, which older Android versions require for
            // ListView headers.
            lvPricing.AddHeaderView(header);

            btnPurchase.IsPrimary = true;
            btnBookService.IsPrimary = true;
            btnBookClass.IsPrimary = true;
            btnPurchase.Text = AppLocalization.Labels.package_buy.ToLower();
            btnBookService.Text = AppLocalization.Labels.appt_book.ToLower();
            btnBookClass.Text = AppLocalization.Labels.class_bookClass.ToLower();
            btnPurchase.Click += TapPurchase;
            btnBookService.Click += BookAnAppointmentFromPackage;
            btnBookClass.Click += SelectFromClasses;
            btnIncludedItems.Click += ClickIncluded;

            // All three action buttons start hidden, and SetDetails decides which of them appears.
            btnPurchase.Visibility = ViewStates.Gone;
            btnBookService.Visibility = ViewStates.Gone;
            btnBookClass.Visibility = ViewStates.Gone;

            // The entry is removed right after reading, so the next OpenActivity call writes a
            // fresh one.
            var packageCache = DataHelper.GetCachedData<APPPackage>("bundle_viewPackage", BookItApp.Auth.UserId);
            if (packageCache != null)
            {
                if (packageCache.Data != null)
                    mPackage = packageCache.Data;

                DataHelper.DeleteCachedData("bundle_viewPackage", BookItApp.Auth.UserId);
            }

            long purchasedPackageId = this.Intent.GetLongExtra("purchasedPackageId", 0);

            // An adapter is built at once so the list has rows. The flag is true only for a priced
            // package opened in buy mode: a price of 20 with id 0 gives true, while a price of 0
            // or any positive purchase id gives false.
            mAdapter = new PricingAdapter(this, new List<APPPricingDetails>() { mPackage.PricingDetails }, mPackage.Price > 0 && purchasedPackageId == 0);
            lvPricing.Adapter = mAdapter;

            // The default card is looked up on a pool thread. The adapter is then rebuilt on the
            // UI thread, and this time the flag depends only on the price.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                APPPaymentMethod defaultCard = await (await APPPaymentMethodService.NewService()).TryGetDefaultCard(BookItApp.Auth);

                RunOnUiThread(() =>
                {
                    mAdapter = new PricingAdapter(this, new List<APPPricingDetails>() { mPackage.PricingDetails }, mPackage.Price > 0);
                    lvPricing.Adapter = mAdapter;
                    mAdapter.NotifyDataSetChanged();

                    // Preference order: the saved default card when the company takes cards, else
                    // a PayPal method with an empty card id when PayPal is on. With neither,
                    // nothing is selected and TapPurchase will ask for a method.
                    if (defaultCard != null && BookItApp.CurrentCompany.IsCardPaymentEnabled)
                    {
                        SelectMethod(defaultCard);
                    }
                    else if (BookItApp.CurrentCompany.IsPayPalEnabled)
                    {
                        SelectMethod(new APPPaymentMethod()
                        {
                            Type = PaymentType.PayPal,
                            CardId = ""
                        });
                    }
                });
            });

            // This runs alongside the card lookup above; both finish on the UI thread in whichever
            // order their background work completes.
            GetPackage(purchasedPackageId);

        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        #endregion

        #region Download Action

        /// <summary>
        /// Keeps the field and the adapter's payment row in step; OnActivityResult does the same
        /// steps inline for a picked method.
        /// </summary>
        public void SelectMethod(APPPaymentMethod pItem)
        {
            mSelectedPaymentMethod = pItem;

            mAdapter.SelectPaymentMethod(pItem);
            mAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Only the payment row opens the picker, and only while card payments are enabled; taps on
        /// other rows and on the header are ignored.
        /// </summary>
        private void ClickedPricingList(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Id == PricingAdapter.mPaymentCellIdentifier && BookItApp.CurrentCompany.IsCardPaymentEnabled)
            {
                e.View.ShowSelectedView(false);

                ChoosePaymentCard();
            }
        }

        /// <summary>
        /// Sets the mode flag and, for a positive id, fetches the purchase record with its children
        /// on a pool thread, then draws on the UI thread. A zero or negative id leaves mUserPackage
        /// untouched and shows buy mode.
        /// </summary>
        public void GetPackage(long pPurchasedPackageId)
        {
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                mShowingPurchasedPackage = false;

                if (pPurchasedPackageId > 0)
                {
                    mShowingPurchasedPackage = true;

                    APPUserPackagesService purchaseService = await APPUserPackagesService.NewService();
                    mUserPackage = await purchaseService.GetWithChildren(pPurchasedPackageId);
                }

                RunOnUiThread(() =>
                {
                    SetDetails();
                });
            });
        }

        /// <summary>
        /// Touches views, so it runs on the UI thread. It first hides all action buttons so a
        /// second call, such as after a purchase, starts from a blank state. It then fills one of
        /// the two modes, the shared fields, and finally applies the company booking switch.
        /// </summary>
        public void SetDetails()
        {
            ThemeHelper.ThemeSetting theme = BookItApp.Theme;

            btnPurchase.Visibility = ViewStates.Gone;
            btnBookService.Visibility = ViewStates.Gone;
            btnBookClass.Visibility = ViewStates.Gone;

            if (!mShowingPurchasedPackage)
            {
                btnNavCount.Visibility = ViewStates.Gone;
                tvExpiryDate.Text = mPackage.ExpiryDescription;

                // The buy button appears only when the current company has payments enabled. A
                // sold-out package or one whose client limit is reached still shows it, but
                // disabled and relabelled, rather than hiding it.
                bool isCompanyPaymentsEnabled = false;
                if (BookItApp.CurrentCompany != null && BookItApp.CurrentCompany.IsPaymentEnabled)
                {
                    isCompanyPaymentsEnabled = true;
                }

                if (!isCompanyPaymentsEnabled)
                {
                    btnPurchase.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (mPackage.SoldOut || mPackage.ClientLimitReached)
                    {
                        btnPurchase.Visibility = ViewStates.Visible;
                        btnPurchase.Text = AppLocalization.Labels.package_soldOut;
                        btnPurchase.DisableButton();
                    }
                    else
                    {
                        btnPurchase.Visibility = ViewStates.Visible;
                        btnPurchase.Text = AppLocalization.Labels.package_buy;
                        btnPurchase.EnableButton();
                    }
                }

                tvLabelLocation.Text = AppLocalization.Labels.package_availableAt;
                // Lists each available location on its own line.
                tvLocationName.Text = string.Join("\n", mPackage.AvailableLocations.Select(x => x.LocationName).ToArray());                
            }
            else
            {
                // Purchased mode: one booking button chosen by package kind, plus redemption
                // counts.
                long totalUsed = 0;
                newItemSummary = new List<string>();
                if (mPackage.IsServicesPackage)
                {
                    btnBookService.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnBookClass.Visibility = ViewStates.Visible;
                }

                foreach (var packageService in mUserPackage.PackagedServiceQuantity)
                {
                    // Uses per service are included minus available; 5 included with 3 available
                    // gives 2 used and the line "2/5" plus the service name.
                    long used = packageService.TotalIncluded - packageService.NumberAvailable;
                    totalUsed += used;

                    newItemSummary.Add($"{used}/{packageService.TotalIncluded} {packageService.ServiceName}");
                }

                tvLocationName.Text = mUserPackage.LocationName;
                tvLabelLocation.Text = AppLocalization.Labels.common_location;
                tvExpiryDate.Text = mUserPackage.PurchaseExpirationDate.ToShortDateString();

                // Shown as used over the package total. Services with 2 and 1 uses against
                // TotalRedemptions 4 show "3/4". The total comes from the purchase record, not
                // from the per-service sums.
                string redemptionLeft = $"{totalUsed}/{mUserPackage.TotalRedemptions}";

                // Once uses reach or pass the total, both booking buttons hide even if some
                // service still reports uses available.
                if (totalUsed >= mUserPackage.TotalRedemptions)
                {
                    btnBookService.Visibility = ViewStates.Gone;
                    btnBookClass.Visibility = ViewStates.Gone;
                }

                btnNavCount.Visibility = ViewStates.Visible;
                btnNavCount.Text = redemptionLeft;
                btnNavCount.Click += (s, e) => { this.Alert(AppLocalization.Labels.package_redeemed, string.Join("\n", newItemSummary.ToArray()), null); };

                // An expired purchase keeps the booking button visible but disabled, unless the
                // check above already hid it.
                if (mUserPackage.IsExpired)
                {
                    btnBookService.Text = AppLocalization.Labels.package_expired;
                    btnBookService.DisableButton();

                    btnBookClass.Text = AppLocalization.Labels.package_expired;
                    btnBookClass.DisableButton();
                }
            }

            // From here on, the fields are shared by both modes.
            tvPrice.Text = StringFormatHelper.GetCurrency(mPackage.Price);

            // The chosen label is used as a format string with TotalServicesIncluded as its only
            // argument.
            var includedText = AppLocalization.Labels.package_servicesCount;
            if (mPackage.IsClassesPackage)
                includedText = AppLocalization.Labels.package_classesCount;

            btnIncludedItems.Text = String.Format(includedText, mPackage.TotalServicesIncluded);
            btnIncludedItems.SetTextColor(theme.ActionColor);
            tvPackageName.Type = LabelType.Subtitle;
            tvPackageName.Text = mPackage.Name;
            tvDescription.Text = mPackage.ShortDescription + "\n" + mPackage.Description;

            // The photo bytes are decoded here. If DecodeByteArray returns null for bytes it
            // cannot read, the image view is left as it was.
            if (mPackage.Photo != null)
            {
                Bitmap bmp = BitmapFactory.DecodeByteArray(mPackage.Photo, 0, mPackage.Photo.Length);
                RunOnUiThread(() =>
                {
                    if (bmp != null)
                        ivPhoto.SetImageBitmap(bmp);
                });
            }
            else
            {
                ivPhoto.Visibility = ViewStates.Gone;
            }

            // The company setting overrides everything above: with client booking off, none of the
            // three action buttons shows.
            if (!BookItApp.CurrentCompany.AllowClientBooking)
            {
                btnPurchase.Visibility = ViewStates.Gone;
                btnBookService.Visibility = ViewStates.Gone;
                btnBookClass.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// In buy mode this lists the package's own item summary. In purchased mode it lists the
        /// used/total lines from SetDetails, and it shows nothing if those lines are not built yet.
        /// </summary>
        private void ClickIncluded(object sender, EventArgs e)
        {
            if (!mShowingPurchasedPackage)
            {
                this.Alert(AppLocalization.Labels.package_packageIncludes, String.Join("\n", mPackage.ItemSummary.ToArray()), null);
            }
            else if (newItemSummary != null)
            {
                this.Alert(AppLocalization.Labels.package_redeemed, String.Join("\n", newItemSummary.ToArray()), null);
            }
        }

        /// <summary>
        /// The server creates a PayPal payment for the package and returns an approval URL. On
        /// success, the web view fragment replaces the container and goes on the back stack, so
        /// Back returns to the details. The payer and payment ids arrive later through Success,
        /// which completes the purchase at mPurchasedLocationId.
        /// </summary>
        void PayByPaypal()
        {
            PayPalApiClient client = new PayPalApiClient();

            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                WebHandler handler = new WebHandler();
                BIPayPalReturn ret = await handler.PPCreatePaymentPkg(BookItApp.Auth, mPackage.PackageId);

                RunOnUiThread(() =>
                {

                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            var paypalFragment = new PayPalWebView(ret.AuthUrl).CreateSupportFragment(this);

                            // Registers this activity as the result delegate, whose Success, Error
                            // and Cancelled methods end the flow.
                            client.ParentController = this;
                            client.ResultDelegate = this;

                            var transaction = SupportFragmentManager.BeginTransaction();
                            transaction.Replace(Resource.Id.controllerContainer, paypalFragment, "Paypal");
                            transaction.AddToBackStack("paypalFragment");
                            transaction.Commit();

                        }
                        else
                            this.Alert(AppLocalization.Labels.common_requestFailed, ret.Message, null);
                    }
                    else
                        this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater, null);
                });
            });

        }
        /// <summary>
        /// Buys the package at the given location. With no PayPal payment id and a Stripe method
        /// selected, the card id goes as the token. A PayPal purchase sends an empty token and the
        /// two PayPal ids.
        /// </summary>
        void PurchasePackage(long pLocationId, string pPaypalPaymentId = "", string pPaypalPayerId = "")
        {
            string stripeCardToken = "";
            // With a non-empty PayPal id the check stops at its first part, so the selected method
            // is not read on the PayPal path.
            if (string.IsNullOrWhiteSpace(pPaypalPaymentId) && mSelectedPaymentMethod.Type == PaymentType.Stripe)
            {
                stripeCardToken = mSelectedPaymentMethod.CardId;
            }

            // The spinner starts before the work is queued and stops on the UI thread whatever the
            // outcome.
            btnPurchase.ShowLoading();
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                WebHandler handler = new WebHandler();
                BIPackageReturn ret = await handler.BuyPackage(BookItApp.Auth, mPackage.PackageId, pLocationId, stripeCardToken, pPaypalPaymentId, pPaypalPayerId);

                APPUserPackagesService packageService = await APPUserPackagesService.NewService();

                // The user's packages are downloaded in the same pass, whether or not the purchase
                // worked, so the new purchase can be looked up without another round trip.
                List<APPUserPackages> myPackages = await DataHelper.DownloadMyPackages(BookItApp.Auth);

                this.RunOnUiThread(() =>
                {
                    btnPurchase.HideLoading();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            this.Alert(AppLocalization.Messages.package_purchaseSuccess, AppLocalization.Messages.package_purchase_success_book_instructions, () =>
                            {
                                this.ToastMessage(AppLocalization.Messages.package_purchaseSuccess, ToastMessageStatus.Success, ToastLength.Short);
                            });

                            mShowingPurchasedPackage = true;
                            // Matches the first purchase the server returned against the refreshed
                            // list. Setting the flag and calling SetDetails then redraws the
                            // screen in purchased mode.
                            mUserPackage = myPackages.Where(x => x.PackagePurchaseId == ret.Packages.First().PackagePurchaseId).First();
                            SetDetails();

                        }
                        else
                            this.Alert(AppLocalization.Labels.common_requestFailed, ret.Message, null);
                    }
                    else
                        this.Alert(AppLocalization.Labels.common_connectionError, AppLocalization.Messages.common_pleaseTryAgainLater, null);
                });
            });
        }

        /// <summary>
        /// Opens payment methods in selection mode; the chosen method comes back as JSON under
        /// "data" and is handled in OnActivityResult.
        /// </summary>
        public void ChoosePaymentCard()
        {
            Intent intent = new Intent(this, typeof(PaymentMethodsActivity));
            intent.PutExtra("isForSelection", true);
            StartActivityForResult(intent, RESULT_SELECT_PAYMENT);
        }

        /// <summary>
        /// With no method selected, the user is prompted and sent to the picker. Otherwise the user
        /// confirms the pricing total, which may differ from Price. After yes, a single location
        /// skips the picker and pays at once, while several locations open SelectListActivity and
        /// the flow continues in OnActivityResult.
        /// </summary>
        void TapPurchase(object sender, EventArgs e)
        {
            if (mSelectedPaymentMethod == null)
            {
                this.Alert(AppLocalization.Labels.common_paymentRequired, AppLocalization.Messages.common_paymentRequired_prompt, () =>
                {
                    ChoosePaymentCard();
                });
                return;
            }

            string msg = string.Format(AppLocalization.Messages.package_purchasePrompt, StringFormatHelper.GetCurrency(mPackage.PricingDetails.Total));
            this.Alert(AppLocalization.Labels.common_purchase, msg, AppLocalization.Labels.common_no, AppLocalization.Labels.common_yes, null, () =>
            {

                if (mPackage.AvailableLocations.Count == 1)
                {
                    mPurchasedLocationId = mPackage.AvailableLocations.First().LocationId;
                    if (mSelectedPaymentMethod.Type == PaymentType.PayPal)
                        PayByPaypal();
                    else
                        PurchasePackage(mPurchasedLocationId);

                    return;
                }

                Intent intent = new Intent(this, typeof(SelectListActivity));
                // Items are serialized to JSON because the extra carries a string; a location with
                // no address gets an empty subtitle.
                List<SelectListItem> items = mPackage.AvailableLocations.Select(x => new SelectListItem(x.LocationId, x.LocationName, x.Address != null ? new APPAddress(x.Address).ToString() : "")).ToList();
                intent.PutExtra("items", JsonConvert.SerializeObject(items));
                intent.PutExtra("instructions", AppLocalization.Messages.package_selectLocationPrompt);
                StartActivityForResult(intent, RESULT_SELECT_LOCATION);
            });
        }

        /// <summary>
        /// Packaged items may lack their service objects. If any Service is null, the company's
        /// services are loaded and linked by ServiceId before booking continues; otherwise booking
        /// continues at once.
        /// </summary>
        void BookAnAppointmentFromPackage(object sender, EventArgs e)
        {
            try
            {
                if (mUserPackage.PackagedServiceQuantity.Any(x => x.Service == null))
                {
                    btnBookService.ShowLoading();

                    ThreadPool.QueueUserWorkItem(async (state) =>
                   {
                       WebHandler handler = new WebHandler();
                       var cachedServices = await DataHelper.DownloadServices(BookItApp.Auth);
                       APPServiceService service = await APPServiceService.NewService();
                       // Services are fetched by the signed-in company's id. Each packaged item
                       // then gets the service with the same ServiceId, or null when none matches.
                       List<APPService> ret = await service.Get<APPService>(x => x.CompanyId == BookItApp.Auth.CompanyId);

                        RunOnUiThread(() =>
                        {
                            btnBookService.HideLoading();
                            foreach (var packageService in mUserPackage.PackagedServiceQuantity)
                            {
                                packageService.Service = ret.Where(x => x.ServiceId == packageService.ServiceId).FirstOrDefault();
                            }

                            ContinueBookApptFromPackage();
                        });
                    });

                    return;
                }

                ContinueBookApptFromPackage();
            }
            catch (Exception x)
            {
                MasterLogger.LogMsg(x);
            }
        }

        /// <summary>
        /// Only items with uses left and a linked service count. Several services open the wizard
        /// limited to them, skipping the category and location pages. Exactly one is fetched in
        /// full and preselected, also skipping the services page. None does nothing.
        /// </summary>
        void ContinueBookApptFromPackage()
        {
            List<APPService> services = mUserPackage.PackagedServiceQuantity.Where(x => x.NumberAvailable > 0).Select(x => x.Service).Where(x => x != null).ToList();

            if (services.Count > 1)
            {
                WizardBundle bundle = new WizardBundle();
                bundle.State = AWStates.CreateServiceAppointment;
                bundle.Services = services;
                bundle.RedeemFromPackage = mUserPackage;
                bundle.SkipPages = new List<Type>() { typeof(CategoriesFragment), typeof(AWLocationFragment) };
                AWHelper.OpenWizard(this, bundle);
            }
            else if (services.Count == 1) //skip the services page
            {
                btnBookService.ShowLoading();

                ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    WebHandler handler = new WebHandler();
                    BIServiceReturn ret = await handler.GetService(BookItApp.Auth, services.First().ServiceId);

                    RunOnUiThread(() =>
                    {
                        btnBookService.HideLoading();
                        // If the fetch fails, the spinner stops and no wizard opens.
                        if (ret != null && ret.Success)
                        {
                            WizardBundle bundle = new WizardBundle();
                            bundle.State = AWStates.CreateServiceAppointment;
                            bundle.PreSelectedService = ret.Services[0];
                            bundle.RedeemFromPackage = mUserPackage;
                            bundle.SkipPages = new List<Type>() { typeof(CategoriesFragment), typeof(ServicesFragment), typeof(AWLocationFragment) };
                            AWHelper.OpenWizard(this, bundle);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// The class picker gets, as JSON, the ids of services with uses left and the purchase
        /// record; the chosen schedule returns under RESULT_SELECT_CLASS.
        /// </summary>
        void SelectFromClasses(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ClassesContainerActivity));
            SelectRedeemableClassDelegate stuff = new SelectRedeemableClassDelegate()
            {
                RedeemableClassIds = mUserPackage.PackagedServiceQuantity.Where(x => x.NumberAvailable > 0).Select(x => x.ServiceId).ToList(),
                PurchasedPackage = mUserPackage
            };
            intent.PutExtra("classDelegate", JsonConvert.SerializeObject(stuff));
            StartActivityForResult(intent, RESULT_SELECT_CLASS);
        }

        /// <summary>
        /// Results other than Ok, such as the user backing out, are ignored. Each child returns its
        /// choice as a JSON string under "data".
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // After a location pick, this repeats the payment dispatch of TapPurchase's
                // single-location branch, checking again for a selected method.
                if (requestCode == RESULT_SELECT_LOCATION)
                {
                    SelectListItem item = JsonConvert.DeserializeObject<SelectListItem>(data.Extras.GetString("data"));
                    mPurchasedLocationId = item.Id;

                    if (mSelectedPaymentMethod == null)
                    {
                        this.Alert(AppLocalization.Labels.common_paymentRequired, AppLocalization.Messages.common_paymentRequired_prompt, () =>
                        {
                            ChoosePaymentCard();
                        });
                    }
                    else if (mSelectedPaymentMethod.Type == PaymentType.PayPal)
                    {
                        PayByPaypal();
                    }
                    else
                    {
                        PurchasePackage(mPurchasedLocationId);
                    }
                }
                // The request codes differ, so at most one of these branches runs for a given
                // result.
                if (requestCode == RESULT_SELECT_PAYMENT)
                {
                    APPPaymentMethod item = JsonConvert.DeserializeObject<APPPaymentMethod>(data.Extras.GetString("data"));
                    mSelectedPaymentMethod = item;

                    mAdapter.SelectPaymentMethod(item);
                    mAdapter.NotifyDataSetChanged();
                }
                else if (requestCode == RESULT_SELECT_CLASS)
                {
                    APPClassSchedule item = JsonConvert.DeserializeObject<APPClassSchedule>(data.Extras.GetString("data"));

                    btnBookClass.ShowLoading();
                    ThreadPool.QueueUserWorkItem(async (state) =>
                   {
                       WebHandler webHandler = new WebHandler();
                       BIClassReturn ret = null;

                       // A positive schedule master id identifies the class directly. Otherwise it
                       // is looked up by location, staff, date and start time.
                       if (item.ClassScheduleMasterId > 0)
                           ret = await webHandler.GetClass(BookItApp.Auth, item.ClassId, item.ClassScheduleMasterId);
                       else
                           ret = await webHandler.GetClass(BookItApp.Auth, item.ClassId, item.LocationId, item.StaffId, item.Date.Date, item.StartTime);

                       RunOnUiThread(() =>
                       {
                           btnBookClass.HideLoading();
                           if (ret != null)
                           {
                               if (ret.Success && ret.Classes.Count > 0)
                               {
                                   var theClass = ret.Classes.First();
                                   // The exact session must match the picked date, time of day and
                                   // staff; if none matches, no screen opens.
                                   BIClassSchedule schedule = theClass.Schedules.Where(x => x.StartTime.Date == item.Date.Date && x.StartTime.TimeOfDay == item.StartTime && x.StaffId == item.StaffId).FirstOrDefault();
                                   if (schedule != null)
                                       ClassDetailActivity.OpenActivity(this, theClass, new APPClassSchedule(theClass, schedule), mUserPackage);
                               }
                               else
                                   this.Alert(AppLocalization.Labels.common_requestFailed, ret.Message, null);
                           }
                           else
                               this.ToastMessage(AppLocalization.Messages.common_pleaseTryAgainLater, ToastMessageStatus.Error, ToastLength.Short);
                       });
                   });
                }
            }
        }

        #endregion

        #region Paypal delegate

        /// <summary>
        /// PayPal approval is done, so the purchase completes at the stored location. The callback
        /// gives payer then payment, while PurchasePackage takes payment then payer.
        /// </summary>
        public void Success(string pPayerId, string pPaymentId, object pSender)
        {
            PurchasePackage(mPurchasedLocationId, pPaymentId, pPayerId);
        }

        /// <summary>
        /// The error text is not shown; the user sees a fixed payment-failed message.
        /// </summary>
        public void Error(string pError)
        {
            this.Alert(AppLocalization.Labels.pay_paymentFailed, AppLocalization.Messages.pay_transactionCouldNotComplete, null);
        }

        /// <summary>
        /// Cancelling ends the PayPal flow with an alert and no purchase call.
        /// </summary>
        public void Cancelled()
        {
            this.Alert(AppLocalization.Labels.pay_paymentCancelled, AppLocalization.Messages.pay_transactionCouldNotComplete, null);
        }
        #endregion
    }
}
