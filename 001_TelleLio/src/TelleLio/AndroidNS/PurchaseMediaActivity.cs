/*
 * Shows the price of one post, lets the user pick a payment method, and pays for the post either
 * with a stored card or through a PayPal web page. OnCreate reads the post, title and description
 * from intent extras and builds a one-row pricing list. It then looks up the user's default card
 * in the background to preselect a method. The purchase button stays disabled until SelectMethod
 * runs; StartPurchase confirms the amount and branches on the method type. PayPal success feeds
 * the payer and payment ids back into Purchase, which returns the bought post through SetResult
 * and finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Fragments.ModalFragments;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using PayPalExpressCheckout;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Purchase Media", MainLauncher = false, Icon = "@drawable/ic_launcher", Theme = "@style/MyAppTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class PurchaseMediaActivity : BaseActivity, IPayPalResultDelegate
    {
        public static int RESULT_PURCHASED = 200;
        /// <summary>
        /// Request code for the payment-method picker; OnActivityResult matches on it to recognise
        /// the picked method.
        /// </summary>
        const int RESULT_SELECT_PAYMENT = 1;

        //Views
        Android.Widget.ListView lvPricing;
        LoadingButton btnPurchase;
        ThemeTextView tvTitle, tvDescription;

        //User Properties
        APPUser mUser;

        //Pricing Properties
        PricingAdapter mAdapter;
        /// <summary>
        /// Null until SelectMethod or OnActivityResult sets it; StartPurchase treats null as "no
        /// payment chosen yet".
        /// </summary>
        APPPaymentMethod mSelectedPaymentMethod;

        /// <summary>
        /// Filled in OnCreate from the "post" extra written by either OpenActivity method.
        /// </summary>
        public BIBasePost mPost;
        public string mTitle;
        public string mDesc;


        /// <summary>
        /// Serializes the whole post into the extra, unlike OpenActivityForResult.
        /// </summary>
        public static void OpenActivity(Context pCtx, BIBasePost pPost, string pTitle, string pDesc)
        {
            var intent = new Intent(pCtx, typeof(PurchaseMediaActivity));
            intent.PutExtra("post", JsonConvert.SerializeObject(pPost));
            intent.PutExtra("title", pTitle);
            intent.PutExtra("desc", pDesc);
            pCtx.StartActivity(intent);
        }

        /// <summary>
        /// Copies only PostId, PricingDetails and PostDate into a new BIBasePost, so every other
        /// field reaches this activity at its default. The result comes back to pFragment under
        /// pResultCode.
        /// </summary>
        public static void OpenActivityForResult(Context pCtx, Android.Support.V4.App.Fragment pFragment, int pResultCode, BIBasePost pPost, string pTitle, string pDesc)
        {
            var intent = new Intent(pCtx, typeof(PurchaseMediaActivity));
            BIBasePost post = new BIBasePost
            {
                PostId = pPost.PostId,
                PricingDetails = pPost.PricingDetails,
                PostDate = pPost.PostDate
            };
            intent.PutExtra("post", JsonConvert.SerializeObject(post));
            intent.PutExtra("title", pTitle);
            intent.PutExtra("desc", pDesc);
            pFragment.StartActivityForResult(intent, pResultCode);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);


            SetContentView(Resource.Layout.activity_purchase_media);

            //Get info passed from previous activity via jsonstring
            string strPost = Intent.GetStringExtra("post");

            // JsonConvert.SerializeObject(null) yields the text "null", so a null post passed to
            // OpenActivity arrives as that string and is skipped here.
            if (!String.IsNullOrEmpty(strPost) && strPost != "null")
            {
                mPost = JsonConvert.DeserializeObject<BIBasePost>(strPost);
            }


            mTitle = Intent.GetStringExtra("title");
            mDesc = Intent.GetStringExtra("desc");

            // Xamarin.Forms is set up here because PayPalByPayPal later calls the Forms
            // CreateFragment extension on a PayPalWebView.
            Xamarin.Forms.Forms.Init(this, null);

            ThemeHelper.ThemeSetting theme = TelleLioApp.Theme;

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // Clears the toolbar's own title so only the custom tvNavTitle text shows.
            toolbar.Title = "";

            ThemeTextView tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = TelleLioCore.AppLocalization.Labels.common_purchase;

            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);

            //Set Exit button            
            Android.Views.View exitWrap = FindViewById<ImageView>(Resource.Id.ivExit);
            exitWrap.Clickable = true;
            exitWrap.Enabled = true;
            exitWrap.Click += (s, e) =>
            {
                Finish();
            };

            tvTitle = FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvTitle.Type = LabelType.TitleText;

            tvDescription = FindViewById<ThemeTextView>(Resource.Id.tvDescription);
            tvDescription.Type = LabelType.Text;

            lvPricing = FindViewById<Android.Widget.ListView>(Resource.Id.lvPricing);
            lvPricing.ItemClick += ClickedPricingList;

            btnPurchase = FindViewById<LoadingButton>(Resource.Id.btnPurchase);
            btnPurchase.IsPrimary = true;
            btnPurchase.Text = TelleLioCore.AppLocalization.Labels.common_purchase;

            btnPurchase.Click += StartPurchase;


            // The list holds a single row built from the post's pricing details. The flag argument
            // is true only when that pricing's Total is above zero, for example false for a Total
            // of 0.
            mAdapter = new PricingAdapter(this, new List<APPPricingDetails>
            {
                mPost.PricingDetails
            }, mPost.PricingDetails.Total > 0, 0, null, null);


            lvPricing.Adapter = mAdapter;

            // Runs the lookups off the UI thread and posts the result back with RunOnUiThread.
            // Because OnCreate is itself on the UI thread, that posted block runs after
            // ConfigurePage has already disabled the button. A default card is preferred when the
            // company allows card payment. Otherwise a PayPal method with an empty CardId is made
            // when PayPal is enabled. If neither applies, nothing is selected and the button stays
            // disabled.
            ThreadPool.QueueUserWorkItem(async state =>
            {
                //Get user's default card if one exist, or
                //Select either card payment or PayPal
                APPPaymentMethodService methodProvider = await APPPaymentMethodService.NewService();
                APPPaymentMethod defaultCard = await methodProvider.TryGetDefaultCard(TelleLioApp.Auth);

                List<APPPaymentMethod> methods = await methodProvider.GetAllWithChildren(x => x.UserId == TelleLioApp.Auth.UserId);

                RunOnUiThread(() =>
                {                    
                    if (defaultCard != null && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
                    {
                        SelectMethod(defaultCard);                        
                    }
                    else if (TelleLioApp.CurrentCompany.IsPayPalEnabled)
                    {
                        SelectMethod(new APPPaymentMethod
                        {
                            Type = PaymentType.PayPal,
                            CardId = ""
                        });
                        
                    }
                });
            });



            ConfigurePage();
        }


        protected override void OnResume()
        {
            base.OnResume();

        }


        private void ClickedPricingList(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Reacts only to the payment row, identified by its item id, and only when card
            // payment is enabled. Other rows are ignored.
            if (e.Id == PricingAdapter.mPaymentCellIdentifier && TelleLioApp.CurrentCompany.IsCardPaymentEnabled)
            {
                e.View.ShowSelectedView();
                ChoosePaymentCard();
            }
        }

        /// <summary>
        /// Runs in two stages: with no method chosen it prompts and then opens the picker.
        /// Otherwise it asks for confirmation of the total before charging.
        /// </summary>
        private void StartPurchase(object sender, EventArgs e)
        {
            //Show alert if payment wasn't selected yet
            if (mSelectedPaymentMethod == null)
            {
                this.Alert(TelleLioCore.AppLocalization.Labels.common_paymentRequired, TelleLioCore.AppLocalization.Messages.common_paymentRequired_prompt, () => {
                    ChoosePaymentCard();
                });

                return;
            }


            // The amount comes from the adapter's total, formatted as currency and placed into the
            // localized confirmation message.
            string cost = StringFormatHelper.GetCurrency(mAdapter.GetTotal());
            string message = string.Format(TelleLioCore.AppLocalization.Messages.post_purchase_prompt, cost);

            this.Alert(TelleLioCore.AppLocalization.Labels.common_confirmPurchase, message,
                               TelleLioCore.AppLocalization.Labels.common_cancelBtn, TelleLioCore.AppLocalization.Labels.common_confirmBtn, null, () =>
                               {
                                   // Stripe calls Purchase with its default empty PayPal ids. Any
                                   // other type starts the PayPal flow, which only reaches
                                   // Purchase later through IPayPalResultDelegate.Success.
                                   if (mSelectedPaymentMethod.Type == PaymentType.Stripe)
                                   {
                                       Purchase();
                                   }
                                   else
                                   {
                                       PayByPayPal();
                                   }

                               });

        }


        /// <summary>
        /// Opens PaymentMethodsActivity in selection mode; the chosen method returns as JSON under
        /// "data" and is handled in OnActivityResult.
        /// </summary>
        public void ChoosePaymentCard()
        {
            var intent = new Intent(this, typeof(PaymentMethodsActivity));
            intent.PutExtra("isForSelection", true);
            StartActivityForResult(intent, RESULT_SELECT_PAYMENT);
        }

        /// <summary>
        /// The two ids stay empty for card payments and carry PayPal's values when called from the
        /// PayPal success callback. The button shows a spinner while PayForPost runs on the thread
        /// pool, and the spinner is hidden on the UI thread before any alert.
        /// </summary>
        void Purchase(string pPaymentId = "", string pPayerId = "")
        {
            btnPurchase.ShowLoading();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                WebHandler provider = new WebHandler();

                BIPostReturn ret = await provider.PayForPost(TelleLioApp.Auth, mPost.PostId, mSelectedPaymentMethod.Type, mSelectedPaymentMethod.CardId, pPaymentId, pPayerId);

                RunOnUiThread(() =>
                {
                    btnPurchase.HideLoading();

                    // A null reply is reported as a connection error, while a reply with Success
                    // false shows the server's own message.
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_Purchased + "!", TelleLioCore.AppLocalization.Messages.post_purchase_success, () =>
                            {
                                var intent = new Intent();

                                // Only the first returned post is sent back, with its Resources
                                // replaced by an empty list, so the caller gets no resources in
                                // the "data" extra.
                                BIPost post = ret.Posts[0];
                                post.Resources = new List<BIResource>();

                                intent.PutExtra("data", JsonConvert.SerializeObject(post));
                                SetResult(Result.Ok, intent);
                                Finish();

                            });

                        }
                        else
                        {
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_requestFailed, ret.Message, null);

                        }

                    }
                    else
                    {
                        this.Alert(TelleLioCore.AppLocalization.Labels.common_connectionError, TelleLioCore.AppLocalization.Messages.common_pleaseTryAgainLater, null);

                    }

                });

            });
        }


        /// <summary>
        /// Called at the end of OnCreate; at that point no method has been selected yet, so the
        /// button starts disabled.
        /// </summary>
        public void ConfigurePage()
        {
            tvTitle.Text = mTitle;
            tvDescription.Text = mDesc;

            if (mSelectedPaymentMethod == null)
            {
                btnPurchase.DisableButton();
            }

        }


        /// <summary>
        /// Keeps the field and the adapter's highlighted method in step, refreshes the list, and
        /// unlocks the purchase button.
        /// </summary>
        public void SelectMethod(APPPaymentMethod pItem)
        {
            mSelectedPaymentMethod = pItem;
            mAdapter.SelectPaymentMethod(pItem);
            mAdapter.NotifyDataSetChanged();

            btnPurchase.EnableButton();

        }

        /// <summary>
        /// Asks the server to create a PayPal payment for the post and gets back an AuthUrl. On
        /// success a web view for that URL replaces main_content and is pushed on the back stack,
        /// so Back returns to this screen. The activity is set as the client's ParentController and
        /// ResultDelegate, so the outcome arrives in the IPayPalResultDelegate methods below.
        /// </summary>
        public void PayByPayPal()
        {
            PayPalExpressCheckout.PayPalApiClient ppClient = new PayPalExpressCheckout.PayPalApiClient();


            ThreadPool.QueueUserWorkItem(async state =>
            {
                WebHandler provider = new WebHandler();

                BIPayPalReturn ret = await provider.PPCreatePaymentPost(TelleLioApp.Auth, mPost.PostId);

                RunOnUiThread(() =>
                {

                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            Android.Support.V4.App.Fragment currentFragment = new PayPalWebView(ret.AuthUrl).CreateFragment(this);

                            ppClient.ParentController = this;
                            ppClient.ResultDelegate = this;

                            Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                            transaction.Replace(Resource.Id.main_content, currentFragment, "Paypal");

                            transaction.AddToBackStack("paypalFragment");
                            transaction.Commit();

                        }
                        else
                        {
                            this.Alert(TelleLioCore.AppLocalization.Labels.common_requestFailed, ret.Message, null);

                        }

                    }
                    else
                    {
                        this.Alert(TelleLioCore.AppLocalization.Labels.common_connectionError, TelleLioCore.AppLocalization.Messages.common_pleaseTryAgainLater, null);

                    }

                });

            });
        }



        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }



        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only successful results from the payment picker are handled; any other request code
            // or a cancelled result leaves the selection unchanged.
            if ((int)resultCode == (int)Result.Ok)
            {
                if (requestCode == RESULT_SELECT_PAYMENT)
                {
                    // The picker's extra holds the method as JSON, which is parsed and applied to
                    // both the field and the adapter.
                    string method = data.Extras.GetString("data");
                    APPPaymentMethod pay = JsonConvert.DeserializeObject<APPPaymentMethod>(method);

                    mSelectedPaymentMethod = pay;
                    mAdapter.SelectPaymentMethod(pay);
                    mAdapter.NotifyDataSetChanged();

                }

            }

        }

        /// <summary>
        /// The delegate supplies payer id first, while Purchase takes the payment id first, so the
        /// arguments are swapped into Purchase's order here.
        /// </summary>
        void IPayPalResultDelegate.Success(string pPayerId, string pPaymentId, object pSender)
        {
            Purchase(pPaymentId, pPayerId);
        }

        /// <summary>
        /// A PayPal failure only shows an alert; no purchase request is sent and the current
        /// selection is kept.
        /// </summary>
        void IPayPalResultDelegate.Error(string pError)
        {
            this.Alert(TelleLioCore.AppLocalization.Labels.pay_paymentFailed, TelleLioCore.AppLocalization.Messages.pay_transactionCouldNotComplete);
        }

        /// <summary>
        /// A cancelled PayPal flow does nothing here, so no alert appears and no purchase is made.
        /// </summary>
        void IPayPalResultDelegate.Cancelled()
        {
        }
    }
}
